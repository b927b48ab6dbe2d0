using Evrania.Services.Outlook.Extension;

namespace Evrania.Services.Outlook.AddIn.Common
{
    /// <summary>
    /// Office releases under the names the work-offline handler compares the mail client's version with.
    /// </summary>
    internal static class OfficeVersion
    {
        public const OutlookVersion OlOffice2013 = OutlookVersion.Outlook2013;
    }
}
