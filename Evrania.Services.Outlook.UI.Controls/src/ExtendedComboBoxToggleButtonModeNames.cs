namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Role of an <see cref="ExtendedComboBoxToggleButton"/>.
    /// </summary>
    public enum ExtendedComboBoxToggleButtonModeNames
    {
        ComboBox
    }
}
