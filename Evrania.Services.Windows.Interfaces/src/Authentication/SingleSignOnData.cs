using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// Single Sign On Data
    /// </summary>
    [DataContract]
    public class SingleSignOnData
    {
        /// <summary>
        /// Construct a single sign on data instance.
        /// </summary>
        /// <param name="idpUrl"></param>
        /// <param name="expectedRedirect"></param>
        public SingleSignOnData(string idpUrl, string expectedRedirect)
        {
            // Whitespace-only counts as blank, and null also raises ArgumentException rather than
            // ArgumentNullException. idpUrl is checked first, so when both are blank only it is
            // reported.
            if (string.IsNullOrWhiteSpace(idpUrl))
            {
                throw new ArgumentException("IDP Url cannot be null or empty", "idpUrl");
            }

            if (string.IsNullOrWhiteSpace(expectedRedirect))
            {
                throw new ArgumentException("Expected redirect cannot be null or empty", "expectedRedirect");
            }

            // DataContractSerializer does not run this constructor, so a received instance skips
            // both checks.
            IdpUrl = idpUrl;
            ExpectedRedirect = expectedRedirect;
        }

        /// <summary>
        /// The IDP URL for this device's logon
        /// </summary>
        [DataMember]
        public string IdpUrl { get; private set; }

        /// <summary>
        /// This is a static string that the client MUST redirect to after SSO.  Don't trust any query string
        /// variables that are reported, those are from a prior gow release and frankly, are now considered
        /// to be not trusted at all.
        /// </summary>
        [DataMember]
        public string ExpectedRedirect { get; private set; }

        /// <summary>
        /// Used mostly for debugging
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Both URLs are printed in full.
            return string.Format("IdpUrl: {0}, Expected Redirect: {1}", IdpUrl, ExpectedRedirect);
        }
    }
}
