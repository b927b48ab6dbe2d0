using Evrania.Services.Outlook.Framework;

namespace Evrania.Services.Outlook.Ttp
{
    /// <summary>
    /// The profile whose default store holds the rules.
    /// </summary>
    public sealed partial class SafeTtpRules
    {
        private readonly OutlookProfile _outlookProfile;
    }
}
