namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Place of a <see cref="NavigationControlItem"/> among its siblings.
    /// </summary>
    public enum NavigationControlItemPositionNames
    {
        First,

        Other,

        Last,

        Single
    }
}
