/*
 * Describes one secure message: its token, which actions are allowed, its expiry limits, and
 * nested settings, user status, recipient statuses and policy tags. The Mark methods change this
 * state in place. Setting an expiry updates the nested settings and, for the string overload, may
 * end extension. Marking as recalled flags the user and every recipient as recalled and expired,
 * and turns off recall and extension. Nested objects that are null are skipped and never created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SecureMessageDetail
    {
        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public bool CanDownload { get; set; }

        [DataMember]
        public bool CanExtend { get; set; }

        [DataMember]
        public bool CanForward { get; set; }

        [DataMember]
        public bool CanPrint { get; set; }

        [DataMember]
        public bool CanRecall { get; set; }

        [DataMember]
        public bool CanReply { get; set; }

        [DataMember]
        public bool CanReplyAll { get; set; }

        [DataMember]
        public DateTime EarliestNewExpiryDatePossible { get; set; }

        [DataMember]
        public DateTime MaxExpiryDate { get; set; }

        [DataMember]
        public IEnumerable<SecureMessageRecipientsStatus> SecureMessageRecipientsStatus { get; set; }

        [DataMember]
        public SecureMessageUserStatus SecureMessageUserStatus { get; set; }

        [DataMember]
        public SecureMessageSettings SecureMessageSettings { get; set; }

        [DataMember]
        public IEnumerable<SecureMessageUserPolicyTags> SecureMessageUserPolicyTags { get; set; }

        public SecureMessageDetail() { }

        public SecureMessageDetail(string mToken, bool canDownload, bool canExtend, bool canForward, bool canPrint, bool canRecall, bool canReply, bool canReplyAll, DateTime earliestNewExpiryDatePossible, DateTime maxExpiryDate)
        {
            Token = mToken;
            CanDownload = canDownload;
            CanExtend = canExtend;
            CanForward = canForward;
            CanPrint = canPrint;
            CanRecall = canRecall;
            CanReply = canReply;
            CanReplyAll = canReplyAll;
            EarliestNewExpiryDatePossible = earliestNewExpiryDatePossible;
            MaxExpiryDate = maxExpiryDate;
        }

        /// <summary>
        /// Only the nested settings change; EarliestNewExpiryDatePossible and CanExtend keep their
        /// values, unlike in the string overload.
        /// </summary>
        public void MarkExpiryDate(DateTime dateTime)
        {
            if (SecureMessageSettings != null)
            {
                SecureMessageSettings.ExpiryDate = dateTime;
            }
        }

        public void MarkExpiryDate(string dateInIso8601)
        {
            if (SecureMessageSettings == null || string.IsNullOrWhiteSpace(dateInIso8601)) { return; }

            // The parse result is not checked, so a string that fails to parse leaves the out
            // value at DateTime.MinValue, which is then stored.
            DateTime.TryParse(dateInIso8601, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime expiryDateLocal);

            SecureMessageSettings.ExpiryDate = expiryDateLocal;

            EarliestNewExpiryDatePossible = expiryDateLocal.AddDays(1);

            // Keeps the next possible expiry within MaxExpiryDate. A new expiry one day before the
            // maximum gives exactly the maximum, and extension stays allowed. A new expiry on the
            // maximum overshoots by a day, so it is clamped and extension is turned off.
            if (EarliestNewExpiryDatePossible > MaxExpiryDate)
            {
                EarliestNewExpiryDatePossible = MaxExpiryDate;
                CanExtend = false;
            }
        }

        /// <summary>
        /// Change the values of the secure message detail to mark it as recalled
        /// </summary>
        public void MarkAsRecalled()
        {
            if (SecureMessageUserStatus != null)
            {
                SecureMessageUserStatus.IsExpired = true;
                SecureMessageUserStatus.IsRecalled = true;
            }

            if (SecureMessageSettings != null)
            {
                // Moves the expiry back to the Unix epoch, with unspecified DateTimeKind.
                SecureMessageSettings.ExpiryDate = new DateTime(1970, 1, 1);
            }

            if (SecureMessageRecipientsStatus != null)
            {
                // Select is lazy, so ToList is what actually runs the flag changes. The same
                // recipient objects are changed in place and gathered into a new list that
                // replaces the original sequence.
                SecureMessageRecipientsStatus = SecureMessageRecipientsStatus.Select(c =>
                {
                    c.IsRecalled = true;
                    c.IsExpired = true;
                    return c;
                }).ToList();
            }

            CanRecall = false;
            CanExtend = false;
        }
    }
}
