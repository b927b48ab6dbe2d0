namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// The edit an <see cref="ExtendedPasswordBox"/> applies to its secure password in SetText.
    /// </summary>
    public enum ExtendedPasswordBoxEditModeNames
    {
        Append,

        Insert,

        Replace,

        Back,

        Delete,

        Clear,

        Sync
    }
}
