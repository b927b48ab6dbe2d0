using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Encryption;

namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// The policies a user picks for one outgoing message (secure messaging, stationery, document conversion, strip
    /// and link), written as SMTP headers the gateway reads:
    /// <list type="bullet">
    /// <item>X-MC-Policy-Prolog: the message's symmetric key and IV, encrypted with the gateway's public key;</item>
    /// <item>X-MC-Policy-Header: the account code and sender mailbox, encrypted with the symmetric key;</item>
    /// <item>X-MC-Policy-KeyId: the alias of the gateway key used;</item>
    /// <item>X-MC-Policy-Directive-n: one per policy, "add:&lt;policy id&gt;:&lt;value&gt;" encrypted with the symmetric key.</item>
    /// </list>
    /// </summary>
    public class GatewayPolicies
    {
        public const string AccountCodeParamName = "accountCode";
        public const string GatewayPolicyParamName = "gatewayPolicies";

        public const string PrologHeaderName = "X-MC-Policy-Prolog";
        public const string HeaderHeaderName = "X-MC-Policy-Header";
        public const string KeyIdHeaderName = "X-MC-Policy-KeyId";
        public const string DirectiveHeaderNamePrefix = "X-MC-Policy-Directive-";

        private readonly IEncryptionManager _encryptionManager;

        /// <summary>
        /// Blank policy values, and the ribbon's "_default" entries, mean "not chosen". A blank account code is refused, since the gateway can't apply
        /// policies without one.
        /// </summary>
        public GatewayPolicies(string accountCode, string encryptionPolicyId, string stationeryTag, string documentsTag, string stripLinkTag, IEncryptionManager encryptionManager)
        {
            if (string.IsNullOrWhiteSpace(accountCode))
            {
                throw new ArgumentNullException(AccountCodeParamName, Resources.GatewayPoliciesNullAccountCodeErrorMessage);
            }

            AccountCode = accountCode;
            EncryptionId = Chosen(encryptionPolicyId);
            StationeryTag = ChosenFromTag(stationeryTag);
            DocumentsTag = ChosenFromTag(documentsTag);
            StripLinkTag = ChosenFromTag(stripLinkTag);
            _encryptionManager = encryptionManager;
        }

        public string AccountCode { get; private set; }

        public string EncryptionId { get; private set; }

        public string StationeryTag { get; private set; }

        public string DocumentsTag { get; private set; }

        public string StripLinkTag { get; private set; }

        /// <summary>
        /// The sender's mailbox, set once it is resolved.
        /// </summary>
        public string MailBoxAddress { get; set; }

        public bool HasSecureMessaging
        {
            get { return EncryptionId != null; }
        }

        public bool HasAnyPolicy
        {
            get { return GetDirectives().Any(); }
        }

        /// <summary>
        /// Builds the headers; each call makes them anew from the current values.
        /// </summary>
        public GatewayPolicyHeaders GetHeaders()
        {
            var headers = new GatewayPolicyHeaders
            {
                XProlog = new KeyValuePair<string, string>(PrologHeaderName, _encryptionManager.AsymmetricEncrypt(_encryptionManager.Info)),
                XHeader = new KeyValuePair<string, string>(HeaderHeaderName,
                    _encryptionManager.SymmetricEncrypt(string.Format(CultureInfo.InvariantCulture, "account={0};mailbox={1}", AccountCode, MailBoxAddress))),
                KeyId = new KeyValuePair<string, string>(KeyIdHeaderName, RsaEncryptionManager.PublicKeyAlias ?? string.Empty),
                XDirectiveNameValues = GetDirectives()
                    .Select((directive, index) => new KeyValuePair<string, string>(
                        DirectiveHeaderNamePrefix + (index + 1).ToString(CultureInfo.InvariantCulture),
                        _encryptionManager.SymmetricEncrypt(string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}",
                            PolicyDirectiveCommand.Add.ToString().ToLowerInvariant(), (int)directive.Key, directive.Value))))
                    .ToList()
            };

            return headers;
        }

        private IEnumerable<KeyValuePair<PolicyIdentifier, string>> GetDirectives()
        {
            if (EncryptionId != null)
                yield return new KeyValuePair<PolicyIdentifier, string>(PolicyIdentifier.SecureSend, EncryptionId);
            if (StationeryTag != null)
                yield return new KeyValuePair<PolicyIdentifier, string>(PolicyIdentifier.Stationary, StationeryTag);
            if (DocumentsTag != null)
                yield return new KeyValuePair<PolicyIdentifier, string>(PolicyIdentifier.Document, DocumentsTag);
            if (StripLinkTag != null)
                yield return new KeyValuePair<PolicyIdentifier, string>(PolicyIdentifier.StripAndLink, StripLinkTag);
        }

        private static string Chosen(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        /// <summary>
        /// The ribbon's tag is the pressed control's id: "…_default" (nothing chosen: the gateway's default applies),
        /// "…_policy&lt;id&gt;" (that policy), else the part after the last '_' ("none", or "striplink" for a pressed button).
        /// </summary>
        private static string ChosenFromTag(string tag)
        {
            tag = Chosen(tag);
            if (tag == null || tag.EndsWith("_default", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var policy = tag.LastIndexOf("_policy", StringComparison.OrdinalIgnoreCase);
            return policy >= 0 ? tag.Substring(policy + "_policy".Length) : tag.Substring(tag.LastIndexOf('_') + 1);
        }
    }

    /// <summary>
    /// The headers of <see cref="GatewayPolicies.GetHeaders"/>, in the order they are written.
    /// </summary>
    public class GatewayPolicyHeaders
    {
        public KeyValuePair<string, string> XProlog { get; set; }

        public KeyValuePair<string, string> XHeader { get; set; }

        public KeyValuePair<string, string> KeyId { get; set; }

        public IEnumerable<KeyValuePair<string, string>> XDirectiveNameValues { get; set; }
    }
}
