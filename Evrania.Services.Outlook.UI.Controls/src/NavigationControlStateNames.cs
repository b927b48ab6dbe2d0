namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// State of a <see cref="NavigationControl"/>; the values match the infrastructure's NavigationContainerStateNames,
    /// which converts to this type by value.
    /// </summary>
    public enum NavigationControlStateNames
    {
        Expanded,

        Compacted
    }
}
