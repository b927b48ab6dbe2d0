/*
 * Lists the category names that the policy settings are grouped under.
 */
namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum PolicyCategoryNames
    {
        Evrania,
        EvraniaForOutlook,
        Preferences,
        ProxySettings,
        Database,
        Service,
        Logging,
        Security,
        Discovery,
        General
    }
}
