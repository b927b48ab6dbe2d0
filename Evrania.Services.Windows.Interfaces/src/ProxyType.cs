namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ProxyType
    {
        NoProxy,
        System,
        Custom,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        None = NoProxy,
        Direct = NoProxy,
        Default = System,
        Manual = Custom
    }
}
