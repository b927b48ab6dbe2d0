/*
 * Picks the account kind: Network_Service, which is value 0, or Custom.
 */
namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum AccountType
    {
        Network_Service, Custom
    }
}
