/*
 * Builds the warning text shown when new recipients are added, and defines a comparer that treats
 * two mail addresses as equal when both the address and the display name match, ignoring case.
 * GetNewRecipientWarning reads only counts from a validation result and turns them into a
 * localized message from resources.
 */
using System;
using System.Text;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Ttp
{
    internal class RecipientValidatorMailAddressEqualityComparer : System.Collections.Generic.IEqualityComparer<MailAddress>
    {
        /// <summary>
        /// Null on either side, even both, returns false. The address is compared first with
        /// ordinal case-insensitive rules, a missing part counting as empty, and the display name
        /// is checked only when the addresses agree.
        /// </summary>
        public bool Equals(MailAddress x, MailAddress y)
        {
            if (x == null || y == null)
            {
                return false;
            }

            var matchCount = string.Compare(x.Address ?? string.Empty, y.Address ?? string.Empty, StringComparison.OrdinalIgnoreCase);

            if (matchCount != 0)
            {
                return false;
            }

            matchCount = string.Compare(x.DisplayName ?? string.Empty, y.DisplayName ?? string.Empty, StringComparison.OrdinalIgnoreCase);

            return matchCount == 0;
        }

        public int GetHashCode(MailAddress obj)
        {
            return obj.GetHashCode();
        }
    }

    public class TtpTextBuilder
    {
        /// <summary>
        /// A formatted headline using the total count comes first, followed by optional internal
        /// and external count lines. For example, internal 2 and external 1 append two newlines,
        /// the internal text, " 2", a newline, the external text and " 1". With both counts zero
        /// the tail is empty.
        /// </summary>
        public static string GetNewRecipientWarning(TtpRecipientValidationResult result)
        {
            var sb = new StringBuilder();

            if (result.NewRecipientInternalMatchCount > 0)
            {
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
                sb.Append(Resources.Ttp_New_Recipient_NewInternalRecipientsText);
                sb.Append(" ");
                sb.Append(result.NewRecipientInternalMatchCount);
                sb.Append(Environment.NewLine);
            }

            if (result.NewRecipientExternalMatchCount > 0)
            {
                if (result.NewRecipientInternalMatchCount == 0)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(Environment.NewLine);
                }

                sb.Append(Resources.Ttp_New_Recipient_NewExternalRecipientsText);
                sb.Append(" ");
                sb.Append(result.NewRecipientExternalMatchCount);
            }

            // A total of exactly one picks the singular phrase; zero or more picks the plural, and
            // the phrase fills both the second and third format slots.
            var recipientText = result.NewRecipientMatchCount == 1
                ? Resources.Ttp_New_Recipient_One_Recipient_Text
                : Resources.Ttp_New_Recipient_Many_Recipients;

            return string.Format(
                "{0}{1}",
                string.Format(Resources.Ttp_New_Recipient_Warning, result.NewRecipientMatchCount, recipientText, recipientText),
                sb);
        }
    }
}
