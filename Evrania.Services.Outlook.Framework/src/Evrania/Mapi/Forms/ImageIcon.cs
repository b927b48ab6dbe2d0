namespace Evrania.Mapi.Forms
{
    /// <summary>
    /// The icon of a message the form server asks the add-in to show (the Windows message box icon values).
    /// </summary>
    public enum ImageIcon
    {
        None = 0x00,
        Error = 0x10,
        Question = 0x20,
        Warning = 0x30,
        Information = 0x40
    }
}
