using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Account environment held by the client. Equality covers identity and address fields only.
    /// </summary>
    [DataContract]
    public class UserEnvironment : IEquatable<UserEnvironment>, IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the name of the company that owns the cloud services account
        /// </summary>
        [DataMember]
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the unique account id that identifies the cloud services account
        /// </summary>
        [DataMember]
        public string AccountCode { get; set; }

        /// <summary>
        /// Gets or sets the alias email addresses contained in the cloud services account
        /// </summary>
        [DataMember]
        public string[] AliasAddresses { get; set; }

        /// <summary>
        /// Gets or sets the alternate email addresses contained in the cloud services account
        /// </summary>
        [DataMember]
        public string[] AlternateAddresses { get; set; }

        /// <summary>
        /// Gets or sets the alternate user profiles contained in the cloud services account
        /// </summary>
        [DataMember]
        public UserProfile[] AlternateUserProfiles { get; set; }

        /// <summary>
        /// Gets or sets the alternate host names of the customers mail servers contained in the cloud services account.
        /// </summary>
        [DataMember]
        public string[] AlternateHostNames { get; set; }

        /// <summary>
        /// Gets or sets the internal domains contained in the cloud services account.
        /// </summary>
        [DataMember]
        public string[] InternalDomains;

        /// <summary>
        /// Gets or sets the client capabilities contained in the cloud services account
        /// </summary>
        [DataMember]
        public ClientCapability[] Capabilities { get; set; }

        /// <summary>
        /// Gets or sets the raw options returned from the environment discovery service
        /// </summary>
        [DataMember]
        public StringMap RawOptions { get; set; }

        /// <summary>
        /// Gets or sets the URI to use for the cloud services account
        /// </summary>
        [DataMember]
        public string ServiceUri { get; set; }

        /// <summary>
        /// Gets or sets the region name
        /// </summary>
        [DataMember]
        public string RegionName { get; set; }

        /// <summary>
        /// Gets or sets the date the user environment was last updated.
        /// </summary>
        [DataMember]
        public long LastUpdatedDateUtc { get; set; }

        /// <summary>
        /// Gets or sets the public key used for e2e encryption
        /// </summary>
        [DataMember]
        public string PublicKeyPem { get; set; }

        /// <summary>
        /// Gets or sets the alias used to identifies the public key
        /// </summary>
        [DataMember]
        public string PublicKeyAlias { get; set; }

        /// <summary>
        /// Gets or sets the user profile
        /// </summary>
        [DataMember]
        public UserProfile UserProfile { get; set; }

        /// <summary>
        /// Gets or sets the extension data
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public UserEnvironment() { }

        /// <summary>
        /// Constructor for UserEnvironment
        /// </summary>
        /// <param name="internalDomains">The internal domains contained in the cloud services account.</param>
        public UserEnvironment(string[] internalDomains)
        {
            InternalDomains = internalDomains;
        }

        /// <summary>
        /// Used to determine if the User Environment has expired or not given an expiry time.
        /// </summary>
        /// <param name="lifetime">The expiry time period</param>
        /// <returns>True if the user environment has expired otherwise false if its still alive.</returns>
        public bool IsOld(TimeSpan lifetime)
        {
            // LastUpdatedDateUtc holds the ticks of a UTC time, so it is compared with UtcNow
            // ticks. Updated 2 hours ago with a lifetime of 1 hour gives 72,000,000,000 >
            // 36,000,000,000 ticks, so it is old. An elapsed time exactly equal to the lifetime is
            // not old.
            var start = DateTime.UtcNow.Ticks;
            var elapsed = start - LastUpdatedDateUtc;

            return elapsed > lifetime.Ticks;
        }

        /// <summary>
        /// Used to determine if this instance is equal to another object
        /// For polymorphic comparison.
        /// </summary>
        /// <param name="right">The other object</param>
        /// <returns>True if this instance equals the other, false otherwise</returns>
        public override bool Equals(object right)
        {
            // If parameter is null, return false.
            if (ReferenceEquals(right, null))
            {
                return false;
            }

            // Optimization for a common success case.
            if (ReferenceEquals(this, right))
            {
                return true;
            }

            // if not a user environment then return
            if (GetType() != right.GetType())
            {
                // The exact type test keeps a base instance and a derived instance from comparing
                // equal in one direction only.
                return false;
            }

            return Equals(right as UserEnvironment);
        }

        /// <summary>
        /// Creates hash code for this instance
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 31 + (CompanyName == null ? 0 : CompanyName.GetHashCode());
                hash = hash * 31 + (AccountCode == null ? 0 : AccountCode.GetHashCode());
                hash = hash * 31 + (ServiceUri == null ? 0 : ServiceUri.GetHashCode());
                hash = hash * 31 + (RegionName == null ? 0 : RegionName.GetHashCode());
                return hash * 12;
            }
        }

        /// <summary>
        /// Used to determine if this instance equals another one
        /// For strongly typed comparison.
        /// </summary>
        /// <param name="other">The instance to compare with</param>
        /// <returns>True if equal, false otherwise</returns>
        public bool Equals(UserEnvironment other)
        {
            if (other == null)
            {
                return false;
            }

            // The arrays are compared with ==, which is reference equality. Two environments
            // holding separate arrays with the same contents are therefore not equal. UserProfile,
            // AlternateUserProfiles, RawOptions, LastUpdatedDateUtc and the public key fields are
            // not compared.
            return CompanyName == other.CompanyName &&
                   AccountCode == other.AccountCode &&
                   AliasAddresses == other.AliasAddresses &&
                   AlternateAddresses == other.AlternateAddresses &&
                   AlternateHostNames == other.AlternateHostNames &&
                   InternalDomains == other.InternalDomains &&
                   Capabilities == other.Capabilities &&
                   ServiceUri == other.ServiceUri &&
                   RegionName == other.RegionName;
        }

        /// <summary>
        /// Converts a string array to a string.
        /// </summary>
        /// <param name="ar">String to convert</param>
        /// <returns>String conversion of string array</returns>
        private static string ArrayToString(string[] ar)
        {
            // Null and empty arrays both print as nothing. The format in ToString adds its own
            // brackets, so an empty array shows "[]" and {"a","b"} shows "[[a;b]]".
            if (ar == null || ar.Length == 0)
            {
                return string.Empty;
            }

            return "[" + string.Join(";", ar) + "]";
        }

        /// <summary>
        /// Converts this object to a user friendly string
        /// </summary>
        /// <returns>User friendly string</returns>
        public override string ToString()
        {
            // Capabilities and RawOptions are printed through their own ToString, not joined like
            // the string arrays.
            return string.Format(
                "Using {0} grid at [{1}], company: [{2}], account: [{3}], aliases: [{4}], alternates: [{5}], alternate hosts: [{6}], internal domains: [{7}], caps: [{8}], raw options: [{9}]",
                RegionName,
                ServiceUri,
                CompanyName,
                AccountCode,
                ArrayToString(AliasAddresses),
                ArrayToString(AlternateAddresses),
                ArrayToString(AlternateHostNames),
                ArrayToString(InternalDomains),
                Capabilities,
                RawOptions);
        }
    }
}
