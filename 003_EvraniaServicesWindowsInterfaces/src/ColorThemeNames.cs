namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ColorThemeNames
    {
        Adcon,
        Default,
        Dark,
        Light
    }
}
