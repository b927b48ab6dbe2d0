using System.Xml.Serialization;

namespace Evrania.Services.Windows.Model.Update {
    /// <summary>
    /// Product key element identifying the product, its version, bitness and language.
    /// </summary>
    [XmlRoot("product-key")]
    public class ProductKeyDetails {
        public ProductKeyDetails() { } // Serialization

        public ProductKeyDetails(string productCode, System.Version version, Bitness bitness, string language) {
            ProductCode = productCode;
            ProductVersion = version;
            ProductBitness = bitness;
            Language = language;
        }

        /// <summary>
        /// Gets or sets the product code.
        /// </summary>
        /// <value>
        /// The product code.
        /// </value>
        [XmlAttribute("product-code")]
        public string ProductCode { get; set; }

        /// <summary>
        /// Gets or sets the product version as string.
        /// </summary>
        /// <value>
        /// The product version as string.
        /// </value>
        [XmlAttribute("version")]
        public string ProductVersionAsString { get; set; }

        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        /// <value>
        /// The product version.
        /// </value>
        [XmlIgnore]
        public System.Version ProductVersion {
            // Any value that fails to parse, including null or an empty attribute, gives 0.0
            // instead of throwing.
            get {
                try {
                    return new System.Version(ProductVersionAsString);
                }
                catch {
                    // Callers cannot tell a missing or malformed version apart from a real "0.0".
                    return new System.Version();
                }
            }
            set {
                // Setting null removes the version attribute, which the getter then reads back as
                // 0.0.
                ProductVersionAsString = (value == null) ? null : value.ToString();
            }
        }

        [XmlAttribute("bitness")]
        public Bitness ProductBitness { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        [XmlAttribute("language")]
        public string Language { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString() {
            return string.Format("Product code: {0}, version: {1}, bitness: {2}, language: {3}", ProductCode, ProductVersion, ProductBitness, Language);
        }

        /// <summary>
        /// Enum value for specifying the bits with which the install exe operates
        /// </summary>
        public enum Bitness {
            /// <summary>
            /// Unknown has no XML name, so it is written as "Unknown". Only "ANY", "X32" and "X64"
            /// are accepted on input besides that.
            /// </summary>
            Unknown = 0,

            [XmlEnum("ANY")]
            Any,

            [XmlEnum("X32")]
            X32,

            [XmlEnum("X64")]
            X64
        }
    }
}
