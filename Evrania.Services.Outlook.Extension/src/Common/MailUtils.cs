namespace Evrania.Services.Outlook.Extension.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Collection of helper methods for dealing with the mail.
    /// </summary>
    public class MailUtils
    {
        /// <summary>
        /// E-mail pattern.
        /// </summary>
        private const string EmailPattern = @"(([a-zA-Z0-9!#$%&'\*\+\-/=\?\^_`\{\|\}\~])+\.)*([a-zA-Z0-9!#$%&'\*\+\-/=\?\^_`\{\|\}\~])+@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9_\-]+\.)+))([a-zA-Z]{2,8}|[0-9]{1,3})(\]?)";

        /// <summary>
        /// Subject prefixes.
        /// </summary>
        private static readonly string[] Prefixes = new[]
        {
            "RE",
            "FW",
            "FYI",
            "SV",
            "VS",
            "VL",
            "TR",
            "AW",
            "WG",
            "R",
            "RIF",
            "I",
            "FS",
            "VB",
            "RV",
            "RES",
            "ENC"
        };

        /// <summary>
        /// Is e-mail regex.
        /// </summary>
        private static readonly Regex IsEmailRegex = new Regex(@"^(([a-zA-Z0-9!#$%&'\*\+\-/=\?\^_`\{\|\}\~])+\.)*([a-zA-Z0-9!#$%&'\*\+\-/=\?\^_`\{\|\}\~])+@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9_\-]+\.)+))([a-zA-Z]{2,8}|[0-9]{1,3})(\]?)$");

        /// <summary>
        /// Determines if the specified text is an e-mail or LEDN address.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns><c>True</c> if the specified sender is address; otherwise, <c>false</c>.</returns>
        public static bool IsAddress(string sender)
        {
            // A LEDN match is enough. Otherwise the first "@" must be past position 0, at least
            // two characters must follow it, and the part after it must pass IsDomain.
            return !string.IsNullOrWhiteSpace(sender) &&
                   (MailAddress.IsLedn(sender, false) ||
                    (sender.IndexOf('@') is int address && address > 0 && address < sender.Length - 2 && IsDomain(sender.Substring(address + 1))));
        }

        /// <summary>
        /// Determines if the specified text is domain.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns><c>True</c> if the specified sender is domain; otherwise, <c>false</c>.</returns>
        public static bool IsDomain(string sender)
        {
            // A domain here is only non-blank text with a dot and no "@". For example, "a.b"
            // passes and "localhost" fails.
            return !string.IsNullOrWhiteSpace(sender) && sender.IndexOf('@') == -1 && sender.IndexOf('.') > -1; // maybe more
        }

        /// <summary>
        /// Gets the domain part of a given address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="fallback">The fallback value given a missing domain.</param>
        /// <returns>The specified address domain.</returns>
        public static string GetAddressDomain(string address, string fallback = null)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                // Blank input returns an empty string, not the fallback.
                return string.Empty;
            }

            var index = address.IndexOf('@');

            if (index > 0 && index < address.Length - 2)
            {
                string result = address.Substring(index + 1);
                if (IsDomain(result))
                {
                    return result;
                }
            }

            return fallback ?? string.Empty;
        }

        /// <summary>
        /// Determines if the specified address is part of the specified domain.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="domain">The domain?</param>
        /// <returns><c>True</c> if the specified address is in domain; otherwise, <c>false</c>.</returns>
        public static bool IsAddressInDomain(string address, string domain)
        {
            if (string.IsNullOrWhiteSpace(address) || string.IsNullOrWhiteSpace(domain))
            {
                return false;
            }

            string trimmedAddress = address.Trim();
            string trimmedDomain = domain.Trim();

            if (!trimmedAddress.EndsWith(trimmedDomain, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            int boundary = trimmedAddress.Length - trimmedDomain.Length - 1;
            return boundary < 0 || trimmedDomain[0] == '@' || trimmedDomain[0] == '.' || trimmedAddress[boundary] == '@' || trimmedAddress[boundary] == '.';
        }

        /// <summary>
        /// Determines if the specified address is part of one off  the specified domains.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="domains">The domains.</param>
        /// <returns><c>True</c> if the specified address is in domain; otherwise, <c>false</c>.</returns>
        public static bool IsAddressInDomain(string address, IEnumerable<string> domains)
        {
            if (string.IsNullOrWhiteSpace(address) || domains == null)
            {
                return false;
            }

            foreach (string domain in domains)
            {
                if (IsAddressInDomain(address, domain))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the sender is in given domain list.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="domains">The domains.</param>
        /// <returns><c>True</c> if the specified sender is in domains; otherwise, <c>false</c>.</returns>
        public static bool IsInDomains(string sender, IEnumerable<string> domains)
        {
            if (string.IsNullOrWhiteSpace(sender) || domains == null)
            {
                return false;
            }

            if (IsAddress(sender))
            {
                return IsAddressInDomain(sender, domains);
            }

            foreach (string domain in domains)
            {
                // For input that is not an address, the domain suffix is compared without trimming
                // either value.
                if (sender.EndsWith(domain, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Cleans from subject prefixes.
        /// </summary>
        /// <param name="subject">The subject.</param>
        /// <returns>The subject containing no prefixes.</returns>
        public static string CleanSubject(string subject)
        {
            if (string.IsNullOrWhiteSpace(subject))
            {
                return string.Empty;
            }

            // Empty pieces are dropped, so "RE::x" splits the same way as "RE:x".
            var splitted = subject.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

            if (splitted.Length <= 1)
            {
                // no prefix
                return subject;
            }

            int index = 0;
            for (; index < splitted.Length; index++)
            {
                // The loop stops at the first piece that is not a prefix. For example, "RE: FW:
                // Hello" keeps only " Hello".
                if (!Prefixes.Contains(splitted[index].Trim(), StringComparer.InvariantCultureIgnoreCase))
                {
                    break;
                }
            }

            string result = string.Empty;

            for (; index < splitted.Length; index++)
            {
                // Each remaining piece gets back a colon, which also restores colons inside the
                // subject body.
                result += splitted[index] + ":";
            }

            // not using splitted.Trim, because we could trim subject without any prefix wrongly
            result = result.Trim();

            // could remove this if the last char is a colon
            if (!subject.EndsWith(':'.ToString(CultureInfo.InvariantCulture)))
            {
                // If the original subject ended in ":" the trailing colon is kept; otherwise the
                // colon added last is removed. For example, "RE: Time: 10" becomes "Time: 10".
                result = result.TrimEnd(':');
            }

            return result;
        }

        /// <summary>
        /// Gets the subject prefix.
        /// </summary>
        /// <param name="subject">The subject.</param>
        /// <param name="fallback">The fallback value.</param>
        /// <returns>The subject prefix.</returns>
        public static string GetSubjectPrefix(string subject, string fallback = null)
        {
            // Unlike CleanSubject, only the first piece is checked, and it is returned untrimmed.
            if (string.IsNullOrWhiteSpace(subject))
            {
                return fallback ?? string.Empty;
            }

            var splitted = subject.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

            if (splitted.Length == 1)
            {
                return fallback ?? string.Empty;
            }

            if (splitted.Length > 1 && Prefixes.Contains(splitted[0].Trim(), StringComparer.InvariantCultureIgnoreCase))
            {
                return splitted[0];
            }

            return fallback ?? string.Empty;
        }

        /// <summary>
        /// Creates a ZalnoVo MailAttachment based on a file path.
        /// </summary>
        /// <param name="filepath">The path to the file.</param>
        /// <param name="name">The name that should be used, if not provided, will be taken from path.</param>
        /// <returns>The mail attachment.</returns>
        public static MailAttachment MailAttachmentFactory(string filepath, string name = null)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                throw new ArgumentNullException(nameof(filepath));
            }

            if (!File.Exists(filepath))
            {
                throw new FileNotFoundException(filepath);
            }

            MailAttachment attachment = new MailAttachment();
            FileInfo fi = new FileInfo(filepath);

            attachment.Name = name ?? fi.Name;
            // Size is first set from FileInfo and then overwritten with the length of the opened
            // stream.
            attachment.Size = fi.Length;

            // FileShare.ReadWrite lets the file be hashed while another process has it open for
            // writing.
            using (Stream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                attachment.Sha256 = HashUtils.CalculateStreamSha256(fs);
                attachment.Size = fs.Length;
                fs.Close();
            }

            return attachment;
        }

        /// <summary>
        /// Check if an provided address is an email.
        /// </summary>
        /// <param name="address">Email string.</param>
        /// <returns><c>True</c> if an email; otherwise <c>False</c>.</returns>
        public static bool IsEmail(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            // The regex is anchored, so surrounding text or whitespace fails the match.
            return IsEmailRegex.IsMatch(address);
        }
    }
}
