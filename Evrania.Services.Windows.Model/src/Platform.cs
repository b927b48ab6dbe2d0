using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Model {
    /// <summary>
    /// Wire names are lower-case contract names, so renaming the C# properties does not change the
    /// serialized form.
    /// </summary>
    [DataContract(Name = "platform")]
    public class Platform : System.IEquatable<Platform> {

        public Platform() { } // Serialization

        public Platform(string osVersion, string outlookVersion, bool isShared = false) {
            OsVersion = osVersion;
            OutlookVersion = outlookVersion;
            // IsShared takes no part in equality or hashing. Two platforms that differ only here
            // compare equal.
            IsShared = isShared;
        }

        [DataMember(Name = "shared")]
        public bool IsShared { get; set; }

        [DataMember(Name = "outlook")]
        public string OutlookVersion { get; set; }

        [DataMember(Name = "windows")]
        public string OsVersion { get; set; }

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
            // The runtime type check above guarantees this cast is not null.
            return Equals(right as Platform);
        }
        /// <summary>
        /// Hash code implementation that handles nulls.
        /// </summary>
        public override int GetHashCode() {
            // Null fields count as 1 in the product, keeping the hash consistent with Equals,
            // which treats two null versions as equal.
            return (this.OsVersion == null ? 1 : this.OsVersion.GetHashCode()) *
                (this.OutlookVersion == null ? 1 : this.OutlookVersion.GetHashCode());
        }

        public bool Equals(Platform other) {
            // If parameter is null return false.
            if (other == null) {
                return false;
            }

            // Return true if significant fields are equal.
            return this.OutlookVersion == other.OutlookVersion && this.OsVersion == other.OsVersion;
        }
    }
}
