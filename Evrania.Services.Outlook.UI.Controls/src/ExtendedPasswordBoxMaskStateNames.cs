namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Whether an <see cref="ExtendedPasswordBox"/> shows its password masked or in clear.
    /// </summary>
    public enum ExtendedPasswordBoxMaskStateNames
    {
        Masked,

        Unmasked
    }
}
