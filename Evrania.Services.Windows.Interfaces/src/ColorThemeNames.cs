namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ColorThemeNames
    {
        Adcon,
        Default,
        Dark,
        Light,
        // Names the callers in the other parts use.
        None,
        Office2013LightGray
    }
}
