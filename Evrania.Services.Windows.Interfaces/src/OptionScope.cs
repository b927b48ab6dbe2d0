namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum OptionScope
    {
        Session,
        Padea,
        // Names the callers in the other parts use.
        User
    }
}
