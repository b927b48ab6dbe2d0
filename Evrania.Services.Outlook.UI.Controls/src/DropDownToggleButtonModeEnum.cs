namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// How the drop-down toggle of an <see cref="ExtendedComboBox"/> acts; in Full mode Enter opens the list.
    /// </summary>
    public enum DropDownToggleButtonModeEnum
    {
        Full
    }
}
