/*
 * Sends a feedback email built from a user comment, a list of installed Outlook add-ins and an
 * HTML block of system and version details, optionally with the latest logs uploaded as an
 * attachment. Submit is the entry point: it reads recipients from configuration, gathers
 * attachments, resolves the sender, extends the comment and hands everything to the mail
 * repository. The version text comes from GetInstalledVersion, which may also store a linker
 * timestamp in the shared static compile date that AppendProductVersion reads next, so the version
 * must be resolved before the date is appended. The compile and file dates are static fields
 * cached once a value is found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Update;
using Evrania.Services.Windows.Model.Utils;
using OfficeHelper = Evrania.Services.Windows.Common.OfficeHelper;

namespace Evrania.Services.Windows.Core.Application {
    internal class FeedbackSubmitter {

        readonly IMailRepository _mail;
        readonly ConfigMgr _config;

        private readonly ILog _log = LogFactory.GetLogger<FeedbackSubmitter>();
        /// <summary>
        /// Number of days of logs requested from LogController for the attachment.
        /// </summary>
        private const int MaximumLogDays = 3;
        /// <summary>
        /// Shared across instances; set either by GetInstalledVersion from the version file or
        /// lazily by CompileDate from the executing assembly, and left null when reading fails.
        /// </summary>
        private static DateTime? _compileDate;
        private static DateTime? _fileDate;

        public FeedbackSubmitter(IMailRepository mail, ConfigMgr config) {
            if (mail == null) {
                throw new ArgumentNullException("mail");
            }
            if (config == null) {
                throw new ArgumentNullException("config");
            }
            _mail = mail;
            _config = config;
        }

        /// <summary>
        /// Uploads the newest logs, up to three days' worth, through the mail repository and wraps
        /// the returned token in a zip attachment; returns null when LogController yields no
        /// stream.
        /// </summary>
        private MailAttachment AttachLatestLog() {
            MailAttachment result = null;
            if (_log.IsDebugEnabled) {
                _log.Debug("uploading log as attachment...");
            }
            string name;
            long size;
            Stream attachment = LogController.GetLatestLogAsStream(MaximumLogDays, out name, out size);
            if (attachment != null) {
                string token = _mail.UploadMessageAttachment(name, size, attachment);
                // The display name is always logs.zip, while the original log name and size are
                // kept alongside the upload token.
                result = new MailAttachment(token, "logs.zip", "application/zip", null, name, (int)size);
                if (_log.IsDebugEnabled) {
                    _log.Debug("log uploaded, token: {0}", token);
                }
            }
            else {
                _log.Warn("no logs found");
            }
            return result;
        }

        /// <summary>
        /// Reads system uptime from the System performance counter; the first NextValue call only
        /// primes the counter, and the second returns the seconds since boot.
        /// </summary>
        public TimeSpan UpTime {
            get {
                using (var counter = new PerformanceCounter("System", "System Up Time")) {
                    counter.NextValue();
                    return TimeSpan.FromSeconds(counter.NextValue());
                }
            }
        }

        /// <summary>
        /// Builds an HTML fragment with OS name and bitness, product version and release date,
        /// Outlook info, the executing assembly's file version, service and system uptime and
        /// working set, ending in a horizontal rule.
        /// </summary>
        private string GetSysInfoText() {
            StringBuilder sb = new StringBuilder();

            sb.Append("i'm running <b>");
            sb.Append(WindowsUtils.GetOsName());
            sb.Append(Environment.Is64BitOperatingSystem ? " 64 bit" : " 32 bit");
            sb.Append("</b><br/>");

            sb.Append("<font color='red'>M</font><font color='green'>S</font>" + "<font color='blue'>O</font>" + " is ");
            var productKeyDetails = AutoUpdate.InstalledProductKey;
            var hasProductVersion = productKeyDetails != null && productKeyDetails.ProductVersion != null;
            // Must run before AppendProductVersion, because it may set the cached compile date
            // from the version file.
            var executingVersion = GetInstalledVersion();

            // The registry product key version is only compared for debug logging; the text always
            // shows the version returned by GetInstalledVersion.
            if (hasProductVersion)
            {
                if(_log.IsDebugEnabled && productKeyDetails.ProductVersion != executingVersion)
                {
                    _log.Debug("The installed registry product key version is different from the executing assembly version. " +
                                        "Executing Assembly Version: {0} - Registry Product Version: {1}",
                                        executingVersion == null ? String.Empty : executingVersion.ToString(),
                                        productKeyDetails.ProductVersion.ToString());
                }
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Unable to detect version from installed registry product key.");
                }
            }

            if (executingVersion == null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Unable to get version from the executing assembly.");
                }
                sb.Append("Unable to detect MFO version");
            }
            else
            {
                AppendProductVersion(sb, executingVersion);
            }

            sb.Append(" running on <b>");
            sb.Append(OfficeHelper.GetOutlookInfo().ToString());
            sb.Append("</b><br/>");

            sb.Append("MSD <b>v");
            sb.Append(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            sb.Append("</b>, service uptime: <strong>");
            sb.Append(StandaloneHost.Uptime);
            sb.Append("</strong> system uptime: <strong>");
            // System uptime here comes from Environment.TickCount, the milliseconds since the
            // system started.
            sb.Append(TimeSpan.FromMilliseconds(Environment.TickCount));
            sb.Append("</strong>, working set: <strong>");
            sb.Append(ByteFormat.ToString((ulong)Environment.WorkingSet));
            sb.Append("</strong>");

            sb.Append("<hr/>");
            return sb.ToString();
        }

        /// <summary>
        /// Prefers the four-part file version of msodbinit.exe next to the executing assembly and
        /// records that file's linker timestamp as the compile date; without the file it falls back
        /// to the assembly's own version, and for an empty directory or any exception it returns
        /// null.
        /// </summary>
        private Version GetInstalledVersion()
        {
            try
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                var executingAssemblyDir = Path.GetDirectoryName(executingAssembly.Location);
                if (!String.IsNullOrEmpty(executingAssemblyDir))
                {
                    const string versionFile = "msodbinit.exe";
                    var versionFilePath = Path.Combine(executingAssemblyDir, versionFile);
                    if (File.Exists(versionFilePath))
                    {
                        _compileDate = RetrieveLinkerTimestamp(versionFilePath);
                        var fileVersion = FileVersionInfo.GetVersionInfo(versionFilePath);
                        return new Version(fileVersion.FileMajorPart, fileVersion.FileMinorPart,
                            fileVersion.FileBuildPart, fileVersion.FilePrivatePart);
                    }
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to detect MFO version because the version file {0} does not exist", versionFile);
                    }
                    return executingAssembly.GetName().Version;
                }
            }
            catch (Exception err)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to detect MFO version from executing assembly", err);
                }
            }

            return null;
        }

        private void AppendProductVersion(StringBuilder sb, Version productVersion)
        {
            if(sb == null || productVersion == null) {
                return;
            }
            sb.Append(productVersion.ToString());
            sb.Append(" (");
            if (CompileDate.HasValue) {
                sb.Append(CompileDate.Value.ToString(@"MMMM dd, yyyy"));
            }
            else if (FileDate.HasValue) {
                sb.Append(FileDate.Value.ToString(@"MMMM dd, yyyy"));
            }
            else
            {
                sb.Append("Unable to detect");
            }
            sb.Append(" release)");
        }

        /// <summary>
        /// Sends the feedback as a low-importance HTML message to every configured recipient and
        /// logs the returned message id; throws ApplicationException before any upload when no
        /// recipients are configured.
        /// </summary>
        public void Submit(MailAddress from, string caseReference, string comment, bool includeLatestLogs, IEnumerable<MailAttachment> extraAttachments) {
            if (_log.IsDebugEnabled) {
                _log.Debug("{0}: Sending feedback, intent: [{1}], comment: [{2}], include logs: [{3}]",
                    "FBACK", caseReference, comment, includeLatestLogs);
            }

            string[] feedbackRecipients = _config.Read<string[]>(KnownSetting.FeedbackRecipients);
            if (feedbackRecipients == null || feedbackRecipients.Length == 0) {
                throw new ApplicationException("no feedback recipients configured");
            }

            List<MailAttachment> attachments = new List<MailAttachment>();
            if (includeLatestLogs) {
                // The log is uploaded before the message is sent, so its token already exists when
                // SendMessage references the attachment.
                attachments.Add(AttachLatestLog());
            }
            if (extraAttachments != null) {
                attachments.AddRange(extraAttachments);
            }

            if (from == null) {
                // With no sender given, the address is taken from the Padea value of the current
                // TlsContext<MswContext> session.
                from = MailAddress.FromAddress(TlsContext<MswContext>.Current.SessionId.Padea);
            }

            if (comment == null) {
                comment = String.Empty;
            }

            // let's extend comment body with env. info:
            comment = comment + Environment.NewLine + Environment.NewLine;

            // installed add-ins
            var addIns = OfficeHelper.GetOutlookPlugins();
            // Each add-in goes on its own line; when the lookup returns null the whole section is
            // left out.
            if (addIns != null) {
                comment += " <b>Installed Outlook Add-Ins:</b>";
                comment += Environment.NewLine + Environment.NewLine;
                var sb = new StringBuilder();
                foreach (var plugin in addIns) {
                    sb.Append(plugin);
                    sb.Append(Environment.NewLine);
                }
                comment += sb.ToString();
                comment += Environment.NewLine + Environment.NewLine;
            }

            comment += "P.S. I forgot to mention that ";
            // The system-info block is already HTML; after it is appended, every \n in the whole
            // body, including those inside Environment.NewLine, becomes <br/>, so a Windows line
            // break \r\n ends up as \r<br/>.
            comment += GetSysInfoText();

            // replace new lines \n with html's <br/>
            comment = comment.Replace("\n", "<br/>");

            if (_log.IsDebugEnabled) {
                _log.Debug("{0}: Sending feedback message...", "FBACK");
            }

            // The body is passed as BodyType.HTML so the markup built above is rendered, and each
            // recipient string is converted with MailAddress.FromAddress.
            string feedbackMessageId = _mail.SendMessage(from, caseReference, feedbackRecipients.Select(MailAddress.FromAddress), null, null, null, comment, BodyType.HTML, attachments, importance: MessageImportance.Low);

            if (_log.IsDebugEnabled) {
                _log.Debug("{0}: Message sent, id: {1}", "FBACK", feedbackMessageId);
            }
        }

        /// <summary>
        /// Lazily reads the linker timestamp of the executing assembly when nothing is cached; a
        /// null result is not cached, so the read is retried on the next access.
        /// </summary>
        private static DateTime? CompileDate {
            get {
                if (!_compileDate.HasValue) {
                    _compileDate = RetrieveLinkerTimestamp();
                }
                return _compileDate;
            }
        }

        /// <summary>
        /// Caches the creation time of the executing assembly file; if reading it throws, the value
        /// stays null and the next access tries again.
        /// </summary>
        private static DateTime? FileDate
        {
            get
            {
                if (_fileDate.HasValue) {
                    return _fileDate;
                }
                try
                {
                    _fileDate = File.GetCreationTime(Assembly.GetExecutingAssembly().Location);
                    return _fileDate;
                }
                catch (Exception)
                {
                    _fileDate = null;
                }
                return _fileDate;
            }
        }

        /// <summary>
        /// Reads the first 2048 bytes of a PE file, the executing assembly by default. In the PE
        /// format the 32-bit value at offset 60 is the position of the PE header, and 8 bytes past
        /// it lies the linker timestamp in seconds since 1970 UTC.
        /// </summary>
        private static DateTime? RetrieveLinkerTimestamp(string filePath = null) {
            const int HeaderOffsetPosition = 60;
            const int LinkerDateOffset = 8;
            byte[] data = new byte[2048];

            FileStream fs = null;
            try {
                if (filePath == null)
                {
                    filePath = Assembly.GetExecutingAssembly().Location;
                }
                using (fs = new FileStream(filePath,
                                       FileMode.Open,
                                       FileAccess.Read)) {
                    fs.Read(data, 0, 2048);
                    fs.Close();
                }


                var epoch = new DateTime(1970, 1, 1, 0, 0, 0);

                // For example, if offset 60 holds 128, the timestamp is read from bytes 136 to
                // 139; a header position that puts those bytes beyond the buffer throws and ends
                // in null.
                var utcSinceEpoch = epoch.AddSeconds(BitConverter.ToInt32(data,
                                BitConverter.ToInt32(data, HeaderOffsetPosition) + LinkerDateOffset));

                // Only the Hours part of the local UTC offset is added, so a +05:30 zone shifts
                // the time by five hours.
                var currentOffSet = TimeZone.CurrentTimeZone.GetUtcOffset(utcSinceEpoch);

                return utcSinceEpoch.AddHours(currentOffSet.Hours);
            }
            catch(Exception) {
                // Any failure, such as a missing file or an unreadable header, ends in null rather
                // than an exception.
                if (fs != null) {
                    fs.Close();
                }
            }
            return null;
        }
    }
}
