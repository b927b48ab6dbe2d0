namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum TrustedSenderResult
    {
        Ok,
        AddTrustedSenderBlocked,
        AddTrustedInvalidParameter
    }

}
