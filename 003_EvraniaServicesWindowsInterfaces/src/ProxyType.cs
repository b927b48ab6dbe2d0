namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ProxyType
    {
        NoProxy,
        System,
        Custom
    }
}
