/*
 * Lists impersonation-protection match kinds with explicit values; Unsupported is 0, so an unset
 * value defaults to it.
 */
namespace Evrania.Services.Outlook.Ttp.Model
{
    public enum ImpersonationProtectMatchType
    {
        Unsupported = 0,
        SimilarDomain = 1,
        InternalUserName = 2,
        NewlyObservedDomain = 3,
        EvraniaThreatDictionary = 4,
        CustomThreatDictionary = 5,
        External = 6
    }
}
