namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum OptionScope
    {
        Session,
        Padea
    }
}
