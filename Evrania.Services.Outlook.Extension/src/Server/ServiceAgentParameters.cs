/*
 * Groups the workspace id, mail address, continuity flag, default account type name and Office
 * culture into one mutable object.
 */
using System.Globalization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.Server
{
    public class ServiceAgentParameters
    {
        public string WorkspaceId { get; set; }

        public MailAddress MailAddress { get; set; }

        public bool IsContinuitySupported { get; set; }

        public string DefaultAccountTypeName { get; set; }

        public CultureInfo OfficeCultureInfo { get; set; }

        /// <summary>
        /// Copies each argument unchanged into its property with no null checks, and all setters
        /// stay public so callers can change values afterwards.
        /// </summary>
        public ServiceAgentParameters(string workspaceId, MailAddress mailAddress, bool isContinuitySupported, string defaultAccountTypeName, CultureInfo officeCultureInfo)
        {
            WorkspaceId = workspaceId;
            MailAddress = mailAddress;
            IsContinuitySupported = isContinuitySupported;
            DefaultAccountTypeName = defaultAccountTypeName;
            OfficeCultureInfo = officeCultureInfo;
        }
    }
}
