using System;
using System.Collections.Generic;
using Evrania.Logging;
using Evrania.Mse.External.Model;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Framework.OOM
{
    public class SafeMailItemProperties : IDisposable
    {
        /// <summary>
        /// A single static logger shared by all instances. Debug messages are built only when debug
        /// logging is enabled.
        /// </summary>
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SafeMailItemProperties));


        #region Fields

        private SafePropertyAccessor _safePropertyAccessor;
        /// <summary>
        /// Keyed by property tag. Holds the values the client refused in SetProperty or
        /// SetProperties. Values written straight through the accessor, such as named, identified
        /// or policy properties, are never recorded here.
        /// </summary>
        private readonly Dictionary<long, object> _failedProperties;
        private bool _isDisposed;

        #endregion

        public SafeMailItemProperties(object unsafeItem)
        {
            // A null profile is passed through; how the accessor uses it is left to the accessor.
            _safePropertyAccessor = new SafePropertyAccessor(unsafeItem, null);
            _failedProperties = new Dictionary<long, object>();
        }

        public SafeMailItemProperties(object unsafeItem, OutlookProfile outlookProfile)
        {
            _safePropertyAccessor = new SafePropertyAccessor(unsafeItem, outlookProfile);
            _failedProperties = new Dictionary<long, object>();
        }

        #region Methods

        /// <summary>
        /// Sets an SMTP spooler header.
        /// </summary>
        /// <param name="headerName">Name of the header.</param>
        /// <param name="headerValue">The header value.</param>
        public bool SetSmtpSpoolerHeader(string headerName, string headerValue)
        {
            // A blank header name is rejected before reaching MAPI: set and remove return false,
            // and get returns an empty string.
            if (string.IsNullOrWhiteSpace(headerName))
            {
                return false;
            }

            return _safePropertyAccessor.SetNamedProperty(
                MapiTags.SmtpHeaderNamespaceId,
                headerName,
                headerValue);
        }

        /// <summary>
        /// Gets an SMTP spooler header.
        /// </summary>
        /// <param name="headerName">Name of the header.</param>
        public string GetSmtpSpoolerHeader(string headerName)
        {
            if (string.IsNullOrWhiteSpace(headerName))
            {
                return string.Empty;
            }

            return _safePropertyAccessor.GetNamedProperty<string>(
                MapiTags.SmtpHeaderNamespaceId,
                headerName,
                true);
        }

        /// <summary>
        /// Removes the SMTP spooler header.
        /// </summary>
        /// <param name="headerName">Name of the header.</param>
        public bool RemoveSmtpSpoolerHeader(string headerName)
        {
            if (string.IsNullOrWhiteSpace(headerName))
            {
                return false;
            }

            return _safePropertyAccessor.DeleteNamedProperty(MapiTags.SmtpHeaderNamespaceId, headerName);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Transport message headers of the item.
        /// </summary>
        public string TransportMessageHeaders
        {
            get { return _safePropertyAccessor.GetProperty<string>(MapiTags.PR_TRANSPORT_MESSAGE_HEADERS_A); }
        }

        /// <summary>
        /// Overrides the readonly headers - e.g. Message-Id.
        /// </summary>
        /// <param name="rawString">The raw string.</param>
        public void OverrideReadonlyHeaders(string rawString)
        {
            // This is not supported for Outlook
        }


        /// <summary>
        /// Internet Message Id passed by the sender. If requested a new email address the sender must set it by itself.
        /// </summary>
        public string InternetMessageId
        {
            get { return _safePropertyAccessor.GetProperty<string>(MapiTags.PR_INTERNET_MESSAGE_ID_A); }
            set { SetProperty(MapiTags.PR_INTERNET_MESSAGE_ID_A, value); }
        }

        public byte[] SearchKey
        {
            get { return _safePropertyAccessor.GetProperty<byte[]>(MapiTags.PR_SEARCH_KEY); }
        }

        /// <summary>
        /// Internet message conversation index. This is mostly maintained by Outlook's ExchangeITEM implementation.
        /// Changing the message subject forces Outlook ExchangeItem to set a new conversation index as well.
        /// Modifying this property outside Outlook's ExchangeITEM implementation may have unepxected results.
        /// </summary>
        public byte[] ConversationIndex
        {
            get { return _safePropertyAccessor.GetProperty<byte[]>(MapiTags.PR_CONVERSATION_INDEX); }
            set { this.SetProperty(MapiTags.PR_CONVERSATION_INDEX, value); }
        }

        /// <summary>
        /// Message subject passed by sender - and modified by the internet in SMTP MSA penultimate handling stage.
        /// </summary>
        public string Subject
        {
            // Outlook allows modification of subject only in draft emails.
            // https://msdn.microsoft.com/en-us/library/office/aa493712.aspx
            set
            {
                // Subject, conversation topic and display name are written as one batch so they
                // stay the same. If the client refuses the batch, all three are recorded as
                // failed.
                var properties = new Dictionary<long, object>(3)
                {
                    { MapiTags.PR_SUBJECT_W, value },
                    { MapiTags.PR_CONVERSATION_TOPIC_W, value },
                    { MapiTags.PR_DISPLAY_NAME, value }
                };
                this.SetProperties(properties);
            }
        }

        /// <summary>
        /// Message sender address passed by sender - and possibly modified by the internet in SMTP MSA penultimate handling stage.
        /// </summary>
        public MailAddress Sender
        {
            get
            {
                var names = new List<long>(2) { MapiTags.PR_SENDER_NAME, MapiTags.PR_SENDER_EMAIL_ADDRESS };
                var props = _safePropertyAccessor.GetProperties(names);
                if (props == null)
                {
                    return null;
                }

                string displayName = props[0] as string;
                string address = props[1] as string;

                // A display name with no address gives null. A missing display name falls back to
                // the address, so both arguments are never null.
                if (string.IsNullOrEmpty(address))
                {
                    return null;
                }

                return new MailAddress(displayName ?? address, address);
            }
            set
            {
                // A null value is ignored rather than clearing the sender. Existing sender
                // properties stay unchanged.
                if (value == null)
                {
                    return;
                }

                // The sender and the sent-representing sides are both set to the same SMTP
                // address, so the item shows no separate on-behalf sender. The display name falls
                // back to the address when it is null.
                var properties = new Dictionary<long, object>(8)
                {
                    { MapiTags.PR_SENDER_EMAIL_ADDRESS, value.Address },
                    { MapiTags.PR_SENDER_NAME, value.DisplayName ?? value.Address },
                    { MapiTags.PR_SENDER_ADDRTYPE, "SMTP" },
                    { MapiTags.PR_SENT_REPRESENTING_EMAIL_ADDRESS, value.Address },
                    { MapiTags.PR_SENT_REPRESENTING_NAME, value.DisplayName ?? value.Address },
                    { MapiTags.PR_SENT_REPRESENTING_ADDRTYPE, "SMTP" }
                };

                MapiUtils mapiUtils = new MapiUtils();
                var oneOffAddress = mapiUtils.CreateOneOffAddress(value);
                // The entry ids are added only when a non-empty one-off address was built.
                // Otherwise only the name, address and address type are written, and any existing
                // entry ids stay.
                if (oneOffAddress != null && oneOffAddress.Length > 0)
                {
                    properties.Add(MapiTags.PR_SENDER_ENTRYID, oneOffAddress);
                    properties.Add(MapiTags.PR_SENT_REPRESENTING_ENTRYID, oneOffAddress);
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"Unable to create one-off address for {value.Address}");
                    }
                }

                this.SetProperties(properties);
            }
        }

        /// <summary>
        /// This MailAddress is used for PR_SENT_REPRESENTING_ADDRTYPE and PR_SENT_REPRESENTING_EMAIL_ADDRESS only
        /// </summary>
        public MailAddress RepresentingSender
        {
            get
            {
                var names = new List<long>(2) { MapiTags.PR_SENT_REPRESENTING_NAME, MapiTags.PR_SENT_REPRESENTING_EMAIL_ADDRESS };
                var props = _safePropertyAccessor.GetProperties(names);
                if (props == null)
                {
                    return null;
                }

                string displayName = props[0] as string;
                string address = props[1] as string;

                if (!string.IsNullOrEmpty(address))
                {
                    return new MailAddress(displayName ?? address, address);
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                MapiUtils mapiUtils = new MapiUtils();
                var oneOffAddress = mapiUtils.CreateOneOffAddress(value);

                var properties = new Dictionary<long, object>(3)
                {
                    { MapiTags.PR_SENT_REPRESENTING_ADDRTYPE, "SMTP" },
                    { MapiTags.PR_SENT_REPRESENTING_EMAIL_ADDRESS, value.Address },
                    { MapiTags.PR_SENT_REPRESENTING_NAME, value.DisplayName ?? value.Address },
                };
                // Unlike Sender, an empty (zero-length) one-off address is still written here;
                // only null is skipped.
                if (oneOffAddress != null)
                {
                    properties.Add(MapiTags.PR_SENT_REPRESENTING_ENTRYID, oneOffAddress);
                }

                this.SetProperties(properties);
            }
        }

        /// <summary>
        /// Session time when sender submitted this email.
        /// </summary>
        public DateTime SubmitTime
        {
            get
            {
                // The getter converts the stored value to local time and the setter converts back
                // to UTC. A value whose Kind is Unspecified is treated as local by
                // ToUniversalTime.
                DateTime dt = _safePropertyAccessor.GetProperty<DateTime>(MapiTags.PR_CLIENT_SUBMIT_TIME);
                return dt.ToLocalTime();
            }
            set
            {
                // Mapi accepts universal time and stores it as is.
                var localTime = value.ToUniversalTime();
                this.SetProperty(MapiTags.PR_CLIENT_SUBMIT_TIME, localTime);
            }
        }

        /// <summary>
        /// Internal Exchange Store's delivery time.
        /// </summary>
        public DateTime DeliveryTime
        {
            get
            {
                // Same UTC-storage and local-read conversion as SubmitTime.
                DateTime dt = _safePropertyAccessor.GetProperty<DateTime>(MapiTags.PR_MESSAGE_DELIVERY_TIME);
                return dt.ToLocalTime();
            }
            set
            {
                // Mapi accepts universal time and stores it as is.
                var localTime = value.ToUniversalTime();
                this.SetProperty(MapiTags.PR_MESSAGE_DELIVERY_TIME, localTime);
            }
        }

        /// <summary>
        /// SMTP message sender.
        /// </summary>
        public string SmtpSender
        {
            get { return _safePropertyAccessor.GetProperty<string>(MapiTags.PR_SENDER_SMTP_ADDRESS_W); }
        }

        /// <summary>
        /// Email item Flags.
        /// </summary>
        public SafeMailItem.MessageFlags Flags
        {
            get
            {
                int val = _safePropertyAccessor.GetProperty<int>(MapiTags.PR_MESSAGE_FLAGS);
                return (SafeMailItem.MessageFlags)val;
            }
            set
            {
                this.SetProperty(MapiTags.PR_MESSAGE_FLAGS, (int)value);
            }
        }

        /// <summary>
        /// Email item icon index.
        /// </summary>
        public int IconIndex
        {
            get
            {
                return _safePropertyAccessor.GetProperty<int>(MapiTags.PR_ICON_INDEX);
            }
            set
            {
                this.SetProperty(MapiTags.PR_ICON_INDEX, value);
            }
        }

        public bool HideAttachmentClipIcon
        {
            get
            {
                // A missing or unreadable property reads as false.
                return _safePropertyAccessor.GetIdentifiedProperty<bool>(MapiTags.MapiNamespaceId, MapiTags.PR_HIDE_ATTACH, true);
            }
            set
            {
                _safePropertyAccessor.SetIdentifiedProperty(MapiTags.MapiNamespaceId, MapiTags.PR_HIDE_ATTACH, value);
            }
        }

        /// <summary>
        /// Removes explicit message icon. By default, PR_ICON_INDEX is 261 if the sent email has no attachment - otherwise -1.
        /// </summary>
        public void RemoveIcon()
        {
            // -1 removes the explicit icon; see the summary for the default values.
            this.IconIndex = -1;
        }

        /// <summary>
        /// Removes SearchKey to ensure this message will not be filtered with Outlook rules looking for this property.
        /// </summary>
        public void RemoveSearchKey()
        {
            var nuller = new Dictionary<long, object>(2);
            // Empty arrays are written instead of deleting the properties, because this class
            // removes values only by overwriting them.
            nuller.Add(MapiTags.PR_SENT_REPRESENTING_SEARCH_KEY, new byte[0]);
            nuller.Add(MapiTags.PR_SENDER_SEARCH_KEY, new byte[0]);
            this.SetProperties(nuller);
        }

        public bool IsStubbed()
        {
            // Only the presence of this named property is checked; its value is never read.
            var stubProp = _safePropertyAccessor.GetNamedProperty("{00020329-0000-0000-C000-000000000046}", "MC_STUB_SMASH", false);
            return stubProp != null;
        }

        /// <summary>
        /// Marks the item for stubbing.
        /// </summary>
        public void MarkForStubbing()
        {
            AddMsePolicy(new UserInitiatedStubbingPolicy());
        }

        /// <summary>
        /// Unmarks the item for stubbing.
        /// </summary>
        public void UnmarkForStubbing()
        {
            RemoveMsePolicy(PolicyType.UserInitiatedStubbing);
        }

        /// <summary>
        /// Checks if the item is marked for stubbing.
        /// </summary>
        public bool IsMarkedForStubbing()
        {
            return HasMsePolicy(PolicyType.UserInitiatedStubbing);
        }

        /// <summary>
        /// Gets the Evrania Security Enhancement policy.
        /// </summary>
        private PolicyProperty GetMsePolicy()
        {
            var data = GetMsePolicyPropertyData();

            return data != null ? PolicyProperty.FromByteArray(data) : null;
        }

        /// <summary>
        /// Determines if the item contains the policy type.
        /// </summary>
        private bool HasMsePolicy(PolicyType policyType)
        {
            var data = GetMsePolicyPropertyData();

            // A missing property is treated as an empty policy set, so the answer is false rather
            // than an exception.
            var policyProperty = data != null ? PolicyProperty.FromByteArray(data) : new PolicyProperty();

            return policyProperty.HasPolicy(policyType);
        }

        /// <summary>
        /// Adds a policy.
        /// </summary>
        private bool AddMsePolicy(AbstractPolicy newPolicy)
        {
            var data = GetMsePolicyPropertyData();
            // Read, modify, write: the stored policies are parsed, the new one is added, and the
            // whole blob is written back, so existing policies are kept. Two wrappers on the same
            // item that interleave this sequence can lose one another's change.
            var policyProperty = data != null ? PolicyProperty.FromByteArray(data) : new PolicyProperty();
            policyProperty.Add(newPolicy);
            data = policyProperty.ToByteArray();

            if (_log.IsDebugEnabled)
            {
                _log.Debug("AddMsePolicy: Adding policy {0}", newPolicy.PolicyType.ToString());
            }

            return _safePropertyAccessor.SetIdentifiedProperty(
                MapiTags.MsePolicyNamespace,
                MapiTags.MSE_POLICY_TAG,
                data);
        }

        /// <summary>
        /// Removes a policy.
        /// </summary>
        private bool RemoveMsePolicy(PolicyType policyType)
        {
            var data = GetMsePolicyPropertyData();
            // With no policy property there is nothing to remove, and the call counts as success
            // without writing anything.
            if (data == null)
            {
                return true;
            }

            var policyProperty = PolicyProperty.FromByteArray(data);
            policyProperty.RemovePolicy(policyType);
            data = policyProperty.ToByteArray();

            // A null result from ToByteArray means no policies remain. Any non-null result, even
            // an empty one, is written back as it is.
            if (data != null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("RemoveMsePolicy: Removing policy {0}", policyType.ToString());
                }

                return _safePropertyAccessor.SetIdentifiedProperty(
                    MapiTags.MsePolicyNamespace,
                    MapiTags.MSE_POLICY_TAG,
                    data);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("RemoveMsePolicy: No active policies.  The property tag will be deleted.");
            }

            //Outlook cannot delete outlook properties - only update values. 
            bool isDeleted = _safePropertyAccessor.DeleteIdentifiedProperty(
                MapiTags.MsePolicyNamespace,
                MapiTags.MSE_POLICY_TAG);

            if (isDeleted)
            {
                return true;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("RemoveMsePolicy: Unable to delete the property. Value will be set to empty byte array.");
            }

            return _safePropertyAccessor.SetIdentifiedProperty(
                MapiTags.MsePolicyNamespace,
                MapiTags.MSE_POLICY_TAG,
                new byte[0]);
        }

        private byte[] GetMsePolicyPropertyData()
        {
            return _safePropertyAccessor.GetIdentifiedProperty<byte[]>(MapiTags.MsePolicyNamespace, MapiTags.MSE_POLICY_TAG, false);
        }

        /// <summary>
        /// Sets the FBR grace period export date.
        /// </summary>
        public bool SetFbrGracePeriodExportDate()
        {
            return AddMsePolicy(new MessageExportPolicy(DateTime.UtcNow));
        }

        /// <summary>
        /// Gets the FBR grace period export date.
        /// </summary>
        public DateTime? GetFbrGracePeriodExportDate()
        {
            var policyProperty = GetMsePolicy();

            if (policyProperty == null)
            {
                return null;
            }

            // Null if there is no policy property, if it holds no MessageExport policy, or if the
            // stored policy is not a MessageExportPolicy.
            return (policyProperty.GetPolicy(PolicyType.MessageExport) as MessageExportPolicy)?.ExportDate;
        }

        /// <summary>
        /// Determines whether to encrypt this E-Mail.
        /// </summary>
        public bool Encrypt
        {
            get
            {
                int val = this.GetSecurityFlag();
                // Only the Encrypted bit is kept by the mask, so the EncryptedSigned comparison
                // matters only if that constant equals the Encrypted bit alone. The setter changes
                // just this bit and keeps every other flag bit as it was.
                int valMasked = val & (int)SecurityFlags.Encrypted;
                return (valMasked == (int)SecurityFlags.Encrypted || valMasked == (int)SecurityFlags.EncryptedSigned);
            }
            set
            {
                int val = this.GetSecurityFlag();
                int valNew;

                if (value)
                {
                    valNew = val | (int)SecurityFlags.Encrypted;
                }
                else
                {
                    valNew = val & ~(int)SecurityFlags.Encrypted;
                }

                this.SetProperty(MapiTags.PR_SECURITY_FLAGS, valNew);
            }
        }

        /// <summary>
        /// Determines whether to digitally sign this E-Mail.
        /// </summary>
        public bool Sign
        {
            get
            {
                int val = this.GetSecurityFlag();
                // Same masking as Encrypt, applied to the Signed bit. Other bits, including
                // Encrypted, are carried over unchanged by the setter.
                int valMasked = val & (int)SecurityFlags.Signed;
                return (valMasked == (int)SecurityFlags.Signed || valMasked == (int)SecurityFlags.EncryptedSigned);
            }
            set
            {
                int val = this.GetSecurityFlag();
                int valNew;

                if (value)
                {
                    valNew = val | (int)SecurityFlags.Signed;
                }
                else
                {
                    valNew = val & ~(int)SecurityFlags.Signed;
                }

                this.SetProperty(MapiTags.PR_SECURITY_FLAGS, valNew);
            }
        }

        private int GetSecurityFlag()
        {
            // A missing PR_SECURITY_FLAGS reads as 0, so setting one flag on an item without the
            // property writes only that bit.
            int val = 0;
            var obj = _safePropertyAccessor[MapiTags.PR_SECURITY_FLAGS];
            if (obj != null)
            {
                val = obj.ToInt();
            }

            return val;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets property.
        /// </summary>
        /// <param name="propertyTag">The property tag.</param>
        /// <param name="value">The value.</param>
        private void SetProperty(long propertyTag, object value)
        {
            if (_safePropertyAccessor.SetProperty(propertyTag, value))
            {
                return;
            }

            // A rejected tag replaces any earlier rejected value for it, so FailedProperties holds
            // only the last value the client refused for each tag. Remove then Add is used because
            // Add throws on a duplicate key.
            if (this._failedProperties.ContainsKey(propertyTag))
            {
                this._failedProperties.Remove(propertyTag);
            }
            this._failedProperties.Add(propertyTag, value);
        }

        private void SetProperties(Dictionary<long, object> properties)
        {
            if (_safePropertyAccessor.SetProperties(properties))
            {
                return;
            }

            // A failed batch is recorded in full: every tag in the batch goes into
            // FailedProperties, including the ones that may have been written, because the
            // accessor only reports success or failure for the whole batch.
            foreach (var pair in properties)
            {
                if (this._failedProperties.ContainsKey(pair.Key))
                {
                    this._failedProperties.Remove(pair.Key);
                }
                this._failedProperties.Add(pair.Key, pair.Value);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Properties which could not be set due to Outlook not allowing them.
        /// </summary>
        public Dictionary<long, object> FailedProperties
        {
            get { return this._failedProperties; }
        }
        public bool IsDisposed => this._isDisposed;

        #endregion

        /// <summary>
        /// Disposes SafeMailItemProperties - disposes the underlying property accessor and nullifies it so any subsequent call will result
        /// in NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            // After disposal the accessor is null, so every property or method except IsDisposed,
            // FailedProperties and Dispose throws NullReferenceException. A second Dispose does
            // nothing.
            _safePropertyAccessor.Dispose();
            _safePropertyAccessor = null;

            _isDisposed = true;
        }
    }
}
