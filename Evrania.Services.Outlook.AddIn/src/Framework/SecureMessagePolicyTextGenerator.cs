using System;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure.Converters;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// The tips of a secure message policy on the send secure menu: when a message sent with it expires, and
    /// whether the sender is told when it is read. No policy gives empty tips.
    /// </summary>
    internal static class SecureMessagePolicyTextGenerator
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SecureMessagePolicyTextGenerator));

        public static string GetSecureMessagePolicyExpiryText(SecureMessagePolicy policy)
        {
            if (policy == null)
            {
                return string.Empty;
            }

            // Zero days means the policy never expires.
            if (policy.ExpiryInDays == 0)
            {
                return Resources.SecureMessagePolicyView_NoExpiry;
            }

            try
            {
                var expiryDateString = new DateTimeToStringConverter().Convert(
                    DateTime.Now.AddDays(policy.ExpiryInDays),
                    typeof(string),
                    DateConversionStyle.ShortDateTime,
                    null);

                return string.Format(Resources.SecureMessagePolicyView_MessageExpiration_TextFormat, policy.ExpiryInDays, expiryDateString);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to build the secure message policy expiry text.", ex);
                }
            }

            return string.Empty;
        }

        public static string GetSecureMessagePolicyReadReceiptText(SecureMessagePolicy policy)
        {
            if (policy == null)
            {
                return string.Empty;
            }

            return policy.NotifyOnRead
                ? Resources.SecureMessagePolicyView_SenderOptions_WillNotifyOnRead
                : Resources.SecureMessagePolicyView_SenderOptions_WillNotNotifyOnRead;
        }
    }
}
