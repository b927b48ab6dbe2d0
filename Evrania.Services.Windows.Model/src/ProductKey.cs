using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Model {
    /// <summary>
    /// The contract name "productkey" and the member names are what goes on the wire. CultureCode
    /// is serialized as "language" and MailClientShortName as "pcode".
    /// </summary>
    [DataContract(Name = "productkey")]
    public class ProductKey : System.IEquatable<ProductKey> {
        public ProductKey() { } // Serialization

        public ProductKey(string bitness, string language, string mailClientShortName, string version) {
            Bitness = bitness;
            // The language argument fills CultureCode.
            CultureCode = language;
            MailClientShortName = mailClientShortName;
            Version = version;
        }

        /// <summary>
        /// Gets or sets the bitness.
        /// </summary>
        /// <value>
        /// The bitness.
        /// </value>
        [DataMember(Name = "bitness")]
        public string Bitness { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        [DataMember(Name = "language")]
        public string CultureCode { get; set; }

        /// <summary>
        /// Gets or sets the name of the mail client short.
        /// </summary>
        /// <value>
        /// The name of the mail client short.
        /// </value>
        [DataMember(Name = "pcode")]
        public string MailClientShortName { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        [DataMember(Name = "version")]
        public string Version { get; set; }

        /// <summary>
        /// Overridden Object Equals method
        /// </summary>
        /// <param name="right">The right side object to test</param>
        /// <returns>bool value whether object instance has equal state as right side object</returns>
        public override bool Equals(object right) {
            // If parameter is null return false.
            if (right == null) {
                return false;
            }

            // Optimization for a common success case.
            if (this == right) {
                return true;
            }

            // If run-time types are not exactly the same, return false.
            if (GetType() != right.GetType()) {
                return false;
            }
            // The exact-type check above keeps a subclass from comparing equal to a base instance.
            return Equals(right as ProductKey);
        }
        /// <summary>
        /// Hash code implementation that handles nulls.
        /// </summary>
        public override int GetHashCode() {
            // This is a product of the four field hashes, with nulls counting as 1. If any field
            // hash is 0, the whole hash is 0.
            return (this.Bitness == null ? 1 : this.Bitness.GetHashCode()) *
                (this.CultureCode == null ? 1 : this.CultureCode.GetHashCode()) *
                (this.MailClientShortName == null ? 1 : this.MailClientShortName.GetHashCode()) *
                (this.Version == null ? 1 : this.Version.GetHashCode());
        }
        /// <summary>
        /// Derived type implementation of <see cref="System.IEquatable" />
        /// </summary>
        /// <param name="other">The other object compared with</param>
        /// <returns>
        ///   <c>true</c> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(ProductKey other) {
            // If parameter is null return false.
            if (other == null) {
                return false;
            }

            // Return true if significant fields are equal.
            return this.Bitness == other.Bitness && this.CultureCode == other.CultureCode && this.MailClientShortName == other.MailClientShortName && this.Version == other.Version;
        }
    }
}
