namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Section of a <see cref="NavigationControl"/>; the values match the infrastructure's MenuSectionNames,
    /// which converts to this type by value.
    /// </summary>
    public enum NavigationControlSectionNames
    {
        Primary,

        Secondary
    }
}
