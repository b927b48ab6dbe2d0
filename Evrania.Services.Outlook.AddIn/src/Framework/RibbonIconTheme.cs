namespace Evrania.Services.Outlook.AddIn.Framework
{
    /// <summary>
    /// The mail client's Office theme (its "UI Theme" setting), which picks the ribbon icon set.
    /// </summary>
    public enum RibbonIconTheme
    {
        Colorful = 0,
        DarkGray = 3,
        Black = 4,
        White = 5
    }
}
