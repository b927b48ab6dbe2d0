/*
 * Describes one finding from scanning an email, such as an attachment, link or sender domain, and
 * scores it. RiskFlag drives a display label and a rating. For links and sender domains, other
 * properties refine that rating. AssessmentResult sums these ratings and ORs the flags. Delete
 * removes the file at Path from disk.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Ttp.Extensions;
using System;
using System.ComponentModel;
using System.IO;

namespace Evrania.Services.Outlook.Ttp.Security.Scanner
{
    public class ScanResultDetail
    {
        private readonly ILog _log = Log.Default.GetLogger<ScanResultDetail>();

        /// <summary>
        /// AssessmentRisk is a separate display value and is never derived from Rating.
        /// </summary>
        public ScanResultDetail()
        {
            AssessmentRisk = AssessmentRisk.Low;
        }

        public string Title { get; set; }

        public string LinkTitle { get; set; }

        public bool HasVbProject { get; set; }

        public bool IsVbaProjectSigned { get; set; }

        public string TitleSecondary { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public long Size { get; set; }

        public string Filename { get; set; }

        public string ExtensionName { get; set; }

        public string Path { get; set; }

        public int Position { get; set; }

        public bool SubDocLink { get; set; }

        public bool MailToLink { get; set; }

        /// <summary>
        /// This is a percentage of this item's rating alone, without the 0.05 base that
        /// AssessmentResult adds.
        /// </summary>
        public int Possibility => (int)(Rating.LimitTo(1) * 100);

        public bool IsDangerousExtension { get; set; }

        public AssessmentRisk AssessmentRisk { get; set; }

        /// <summary>
        /// It is read only when RiskFlag is EmailSenderDomain; see CalculateEmailSenderDomainRisk.
        /// </summary>
        public int LevenshteinDistance { get; set; }

        public string AssessmentRiskText
        {
            get
            {
                switch (AssessmentRisk)
                {
                    case AssessmentRisk.Medium:
                        return "Medium";
                    case AssessmentRisk.High:
                        return "High";
                    default:
                        return "Low";
                }
            }
        }

        public RiskFlags RiskFlag { get; set; }

        public string RiskFlagText
        {
            get
            {
                // The value is matched exactly, so a combined flag value with no case of its own
                // reads Unspecified.
                switch (RiskFlag)
                {
                    case RiskFlags.CryptoMining:
                        return "CryptoMining";
                    case RiskFlags.Embedded:
                        return "Embedded";
                    case RiskFlags.Executable:
                        return "Executable";
                    case RiskFlags.FileSystemAccess:
                        return "FileSystemAccess";
                    case RiskFlags.Image:
                        return "Image";
                    case RiskFlags.Javascript:
                        return "Javascript";
                    case RiskFlags.Vbscript:
                        return "VBScript";
                    case RiskFlags.Macro:
                        return "Macro";
                    case RiskFlags.RegistryAccess:
                        return "RegistryAccess";
                    case RiskFlags.Links:
                        return "Hyperlink";
                    case RiskFlags.EmailSenderDomain:
                        return "EmailSenderDomain";
                    case RiskFlags.File:
                        return "Attachment";
                    case RiskFlags.Subdoc:
                        return "Subdoc";
                    case RiskFlags.Phishing:
                        return "Phishing";
                    default:
                        return "Unspecified";
                }
            }
        }

        public double Rating
        {
            get
            {
                // Unmatched values, including combinations, rate 0.01. AssessmentResult adds these
                // ratings together, so a few high ratings can push its total above 1.
                switch (RiskFlag)
                {
                    case RiskFlags.CryptoMining:
                        return 0.5;
                    case RiskFlags.Embedded:
                        return 0.11;
                    case RiskFlags.Executable:
                        return 0.75;
                    case RiskFlags.FileSystemAccess:
                        return 0.85;
                    case RiskFlags.Image:
                        return 0.001;
                    case RiskFlags.Vbscript:
                    case RiskFlags.Javascript:
                        return 0.8;
                    case RiskFlags.Macro:
                        return 0.75;
                    case RiskFlags.RegistryAccess:
                        return 0.8;
                    case RiskFlags.Links:

                        // This is a network path such as "\\server\share"
                        if (TitleSecondary != null && TitleSecondary.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                        {
                            return 0.15;
                        }

                        // This is reached only when the secondary title is not a network path. A
                        // subdoc link outranks mailto, and any other link rates 0.002.
                        if (SubDocLink)
                        {
                            return 0.12;
                        }

                        if (MailToLink)
                        {
                            return 0.001;
                        }

                        return 0.002;
                    case RiskFlags.EmailSenderDomain:
                        return CalculateEmailSenderDomainRisk();
                    case RiskFlags.File:
                        return 0.004;
                    case RiskFlags.Subdoc:
                        return 0.45;
                    case RiskFlags.Phishing:
                        return 0.8;
                    default:
                        return 0.01;
                }
            }
        }

        private double CalculateEmailSenderDomainRisk()
        {
            // Closer domains score higher: a distance of 1 gives 0.9 and 4 gives 0.6. Zero,
            // negative values and anything from 5 up give 0.001, so an identical domain counts as
            // no risk.
            switch (LevenshteinDistance)
            {
                case 1:
                    return 0.9;
                case 2:
                    return 0.8;
                case 3:
                    return 0.7;
                case 4:
                    return 0.6;
                default:
                    return 0.001;
            }
        }

        public void Delete()
        {
            // A blank path or a file that is already gone returns early, so repeated calls do
            // nothing.
            if (string.IsNullOrWhiteSpace(Path) || !File.Exists(Path))
            {
                return;
            }

            try
            {
                File.Delete(Path);
                // Path is cleared only after a successful delete. On failure it is kept and the
                // error is only logged, so a later call can try again.
                Path = null;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("AttachmentScanDetails: Failed to delete attachment.", ex);
                }
            }
        }
    }
}
