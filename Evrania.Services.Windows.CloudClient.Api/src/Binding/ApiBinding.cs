/*
 * Holds the credentials and settings of one client binding to the cloud service, and turns them
 * into XML text and back. XmlSerializer builds the object through the constructor and then fills
 * in values, so the constructor's defaults (active, single-step) remain for any element missing
 * from the XML. Equals compares identity, credential and delivery fields. Clone copies every
 * settable property, so a clone always equals its source. Serialize and Deserialize both log
 * failures and return null rather than throw.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
	using System;
	using System.IO;
	using System.Xml.Serialization;
	using Common;
	using Logging;
	
	[Serializable]
	public class ApiBinding 
	    : IEquatable<ApiBinding>
	{
		private static readonly ILog _log = LogFactory.GetLogger(typeof(ApiBinding));

	    public string GridUrl { get; set; }
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }
        public string AuthorizationHeader { get; set; }
        public string Email { get; set; }
        public string ApplicationId { get; set; }

        public bool IsActive { get; set; }
        public string RegistrationUrl { get; set; }
        public string OtpToken { get; set; }

        public int AuthenticationCodeDeliveryMethod { get; set; }
        public string AuthenticationCodeDeliveryAddress { get; set; }
        public DateTime? TimestampOfLastExtension { get; set; }
        public long? BindingDuration { get; set; }
        
        public BindingType BindingType { get; set; }
        public bool IsTwoStep => BindingType == BindingType.SecondStep;
        /// <summary>
        /// A header counts as single sign-on only when it begins with the case-sensitive text SAML;
        /// a null, empty or blank header never does.
        /// </summary>
        public bool IsSingleSignOn => !string.IsNullOrWhiteSpace(AuthorizationHeader) && AuthorizationHeader.StartsWith("SAML");
        public bool ExtendOnValidate { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. IsActive stays true and
        /// BindingType stays SingleStep whenever the XML omits them.
        /// </summary>
        public ApiBinding()
        {
            IsActive = true;
            BindingType = BindingType.SingleStep;
        }

		public bool Equals(ApiBinding other)
		{
			// IsActive, RegistrationUrl, OtpToken and BindingDuration are left out, so two
			// bindings that differ only in these compare equal.
			return (Email == other.Email && GridUrl == other.GridUrl && ApplicationId == other.ApplicationId &&
                AuthorizationHeader == other.AuthorizationHeader && AccessKey == other.AccessKey && SecretKey == other.SecretKey &&
                TimestampOfLastExtension == other.TimestampOfLastExtension && AuthenticationCodeDeliveryMethod == other.AuthenticationCodeDeliveryMethod &&
                AuthenticationCodeDeliveryAddress == other.AuthenticationCodeDeliveryAddress && BindingType == other.BindingType && ExtendOnValidate == other.ExtendOnValidate);
		}

        /// <summary>
        /// Serialize this instance of ApiBinding into an XML string.
        /// </summary>
        public string Serialize()
        {
            try
            {
                var serializer = new XmlSerializer(GetType());
                using (var sw = new StringWriter())
                {
                    serializer.Serialize(sw, this);
                    return sw.ToString();
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Failed to serialize binding. {1}", "AUTH", ex.Message);
                }
            }
            // Reached only after a logged failure, so callers must treat null as "not serialized".
            return null;
        }

        /// <summary>
        /// Deserialize a serialized instances of ApiBinding.
        /// </summary>
        public static ApiBinding Deserialize(string serializedBinding)
        {
            // Null, empty or whitespace input returns null without logging anything.
            if (string.IsNullOrWhiteSpace(serializedBinding))
                return null;

            try
            {
                var serializer = new XmlSerializer(typeof(ApiBinding));
                using (var sr = new StringReader(serializedBinding))
                {
                    var obj = serializer.Deserialize(sr);
                    return obj as ApiBinding;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Deserialize failed for binding. ", "AUTH", ex);
                }
            }
            // A parse failure also returns null, after logging, so callers cannot tell bad XML
            // from empty input by the result alone.
            return null;
        }

        /// <summary>
        /// Clone the ApiBinding.
        /// </summary>
        public ApiBinding Clone()
        {
            // All fifteen settable properties are copied, including those Equals ignores. They are
            // strings or value types, so the copy does not change when the source is later
            // modified.
            return new ApiBinding
            {
                AccessKey = AccessKey,
                SecretKey = SecretKey,
                AuthenticationCodeDeliveryAddress = AuthenticationCodeDeliveryAddress,
                AuthenticationCodeDeliveryMethod = AuthenticationCodeDeliveryMethod,
                ApplicationId = ApplicationId,
                AuthorizationHeader = AuthorizationHeader,
                BindingDuration = BindingDuration,
                BindingType = BindingType,
                Email = Email,
                GridUrl = GridUrl,
                IsActive = IsActive,
                ExtendOnValidate = ExtendOnValidate,
                TimestampOfLastExtension = TimestampOfLastExtension,
                RegistrationUrl = RegistrationUrl,
                OtpToken = OtpToken
            };
        }
	}

}
