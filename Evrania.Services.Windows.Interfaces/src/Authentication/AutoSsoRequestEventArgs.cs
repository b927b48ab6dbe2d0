using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// Auto Single Sign On Request Event
    /// </summary>
    [DataContract]
    public class AutoSsoRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Construct an auto sso request event args instance with the sso data
        /// </summary>
        /// <param name="ssoData"></param>
        public AutoSsoRequestEventArgs(SingleSignOnData ssoData)
        {
            // ssoData is not checked for null. A SingleSignOnData built through its constructor
            // already holds non-blank IdpUrl and ExpectedRedirect. SsoData is fixed here; only
            // SamlKey is set later.
            SsoData = ssoData;
        }

        /// <summary>
        /// The Single Sign On Data -- The Idp -- we want the UI to launch this in case we can auto sso it.
        /// </summary>
        [DataMember]
        public SingleSignOnData SsoData { get; private set; }

        /// <summary>
        /// The optional reply value from the trigger site on what we should send back.  If this value
        /// is null on reply, no action should be taken at the trigger site.  This value will replace
        /// the cookie value for SVCSAMLKEY.
        /// </summary>
        [DataMember]
        public string SamlKey { get; set; }
    }
}
