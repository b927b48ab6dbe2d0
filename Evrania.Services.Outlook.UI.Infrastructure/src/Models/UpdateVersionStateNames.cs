namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The first member, Unknown, is the default value, so an unset field reads as Unknown.
    /// </summary>
    public enum UpdateVersionStateNames
    {
        Unknown,
        UpToDate,
        NewVersionAvailable,
        // The names 026's about view model uses.
        NotAvailable = Unknown,
        NoUpdate = UpToDate,
        NewerVersionAvailable = NewVersionAvailable
    }
}
