/*
 * Builds one SecureMessageDetail from up to five separately fetched raw parts plus a message
 * token. Each part is optional, so a null argument just skips its block. The allowed-actions part
 * must come first, because it replaces the whole result object, and any property set before it
 * would be lost. Date strings are parsed as UTC. Number and date text that does not parse falls
 * back to default values instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    public class SecureMessageDetailRaw
    {
        /// <summary>
        /// mToken reaches the result only when secureMessageAllowedActionsRaw is non-null, because
        /// it is passed only to the full constructor.
        /// </summary>
        public static SecureMessageDetail GenerateSecureMessageDetails(
            SecureMessageAllowedActionsRaw secureMessageAllowedActionsRaw,
            SecureMessageSettingsRaw secureMessageSettingsRaw,
            IEnumerable<SecureMessageRecipientsStatusRaw> secureMessageRecipientsStatusRaw,
            IEnumerable<SecureMessageUserPolicyTagsRaw> secureMessageUserPolicyTagsRaw,
            SecureMessageUserStatusRaw secureMessageUserStatusRaw,
            string mToken
            )
        {
            // Starts from the parameterless constructor, so with every argument null the caller
            // gets this bare object back.
            SecureMessageDetail returnSecureMessageDetail = new SecureMessageDetail();

            if (secureMessageAllowedActionsRaw != null)
            {
                DateTimeOffset maxExpiringDateResult;
                // With a null provider the current culture is used. AssumeUniversal reads text
                // without an offset as UTC, so "2024-05-01 10:00" gives 10:00 UTC. A failed parse
                // leaves the default value, whose UtcDateTime is DateTime.MinValue.
                DateTimeOffset.TryParse(secureMessageAllowedActionsRaw.MaxExpiryDate, null, DateTimeStyles.AssumeUniversal, out maxExpiringDateResult);
                DateTime maxExpiringDate = maxExpiringDateResult.UtcDateTime;
                // Blank text falls back to the current time. Text that is present but unparsable
                // gives DateTime.MinValue instead, because of the TryParse default below.
                DateTime earliestNewExpiry = DateTime.UtcNow;
                if (!string.IsNullOrWhiteSpace(secureMessageAllowedActionsRaw.EarliestNewExpiryDatePossible))
                {
                    DateTimeOffset earliestNewExpiryResult;
                    DateTimeOffset.TryParse(secureMessageAllowedActionsRaw.EarliestNewExpiryDatePossible, null, DateTimeStyles.AssumeUniversal, out earliestNewExpiryResult);
                    earliestNewExpiry = earliestNewExpiryResult.UtcDateTime;
                }

                // Replaces the object made above. This is why the blocks that set
                // SecureMessageUserStatus, SecureMessageSettings and the two lists come after it.
                returnSecureMessageDetail = new SecureMessageDetail(
                mToken,
                secureMessageAllowedActionsRaw.CanDownload,
                secureMessageAllowedActionsRaw.CanExtend,
                secureMessageAllowedActionsRaw.CanForward,
                secureMessageAllowedActionsRaw.CanPrint,
                secureMessageAllowedActionsRaw.CanRecall,
                secureMessageAllowedActionsRaw.CanReply,
                secureMessageAllowedActionsRaw.CanReplyAll,
                earliestNewExpiry,
                maxExpiringDate
            );
            }

            if (secureMessageUserStatusRaw != null)
            {
                returnSecureMessageDetail.SecureMessageUserStatus = new SecureMessageUserStatus(
                    secureMessageUserStatusRaw.DisplayName,
                    secureMessageUserStatusRaw.EmailAddress,
                    secureMessageUserStatusRaw.IsExpired,
                    secureMessageUserStatusRaw.IsReadNotificationSent,
                    secureMessageUserStatusRaw.IsRecalled,
                    secureMessageUserStatusRaw.IsUnread
                    );
            }

            if (secureMessageSettingsRaw != null)
            {
                DateTimeOffset expiryDateResult;
                // Parsed the same way as the expiry limits above. An unparsable or null ExpiryDate
                // gives DateTime.MinValue.
                DateTimeOffset.TryParse(secureMessageSettingsRaw.ExpiryDate, null, DateTimeStyles.AssumeUniversal, out expiryDateResult);
                DateTime expiryDate = expiryDateResult.UtcDateTime;

                int extendByDaysResult;
                // A failed parse, for example of null or "seven", leaves 0. So "7" gives 7 days,
                // and anything non-numeric gives no extension.
                int.TryParse(secureMessageSettingsRaw.ExtendByDays, out extendByDaysResult);
                returnSecureMessageDetail.SecureMessageSettings = new SecureMessageSettings(
                                    secureMessageSettingsRaw.CanDownload,
                                    secureMessageSettingsRaw.CanForward,
                                    secureMessageSettingsRaw.CanPrint,
                                    secureMessageSettingsRaw.CanReply,
                                    secureMessageSettingsRaw.CanReplyAll,
                                    expiryDate,
                                    extendByDaysResult,
                                    secureMessageSettingsRaw.NotifyOnRead
                                );
            }

            if (secureMessageUserPolicyTagsRaw != null)
            {
                List<SecureMessageUserPolicyTags> secureMessageUserPolicyTagsList = new List<SecureMessageUserPolicyTags>();
                // Each element is read by member access, so a null element inside the sequence
                // throws NullReferenceException.
                foreach (var secureMessageUserPolicyTag in secureMessageUserPolicyTagsRaw)
                {
                    secureMessageUserPolicyTagsList.Add(new SecureMessageUserPolicyTags(
                                                                secureMessageUserPolicyTag.CanBeExtended,
                                                                secureMessageUserPolicyTag.CanDownload,
                                                                secureMessageUserPolicyTag.CanPrint,
                                                                secureMessageUserPolicyTag.CanReply,
                                                                secureMessageUserPolicyTag.CanReplyAll,
                                                                secureMessageUserPolicyTag.EmailAddress,
                                                                secureMessageUserPolicyTag.SendReadNotification
                                                            )
                                            );
                }
                // An empty but non-null sequence still sets an empty list, unlike a null one,
                // which leaves the property untouched.
                returnSecureMessageDetail.SecureMessageUserPolicyTags = secureMessageUserPolicyTagsList;
            }

            if (secureMessageRecipientsStatusRaw != null)
            {
                List<SecureMessageRecipientsStatus> secureMessageRecipientsStatusList = new List<SecureMessageRecipientsStatus>();
                // Elements are copied in input order, and a null element throws
                // NullReferenceException.
                foreach (var secureMessageRecipientStatus in secureMessageRecipientsStatusRaw)
                {
                    secureMessageRecipientsStatusList.Add(new SecureMessageRecipientsStatus(
                                                            secureMessageRecipientStatus.DisplayName,
                                                            secureMessageRecipientStatus.EmailAddress,
                                                            secureMessageRecipientStatus.IsExpired,
                                                            secureMessageRecipientStatus.IsReadNotificationSent,
                                                            secureMessageRecipientStatus.IsRecalled,
                                                            secureMessageRecipientStatus.IsUnread
                                                        )
                                            );
                }
                // A list is set even when the input is empty. Only a null argument leaves the
                // property as the parameterless constructor made it.
                returnSecureMessageDetail.SecureMessageRecipientsStatus = secureMessageRecipientsStatusList;
            }

            return returnSecureMessageDetail;
        }
    }
}
