/*
 * Names policy kinds; the plural members are aliases sharing the singular members' values.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum PoliciesTypeNames
    {
        DocumentPolicy,
        StationaryPolicy,
        SecurityPolicy,
        DocumentPolicies = DocumentPolicy,
        StationaryPolicies = StationaryPolicy
    }
}
