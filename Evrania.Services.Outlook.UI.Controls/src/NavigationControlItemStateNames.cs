namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Expansion state of a <see cref="NavigationControlItem"/>.
    /// </summary>
    public enum NavigationControlItemStateNames
    {
        Collapsed,

        Expanded,

        Compacted
    }
}
