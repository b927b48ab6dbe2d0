/*
 * Represents one feature flag whose dotted name is also stored split into parts, giving its place
 * in a tree of capabilities. Only the two-argument constructor fills NameParts; the parameterless
 * constructor and direct property sets leave it null unless deserialization supplies it. Equality
 * compares Name and Enabled, while the hash uses Name only.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Client Capability is an object representing a single feature.
    /// Dot separated names like Outlook.Cosend.Assignclassify represent a tree, so:
    /// Outlook
    ///  Cosend
    ///   Assignclassify enabled(yes|no|0|1) default(true)
    ///   Resubmit        enabled(yes|no|0|1) default(true)
    ///   [...]
    ///  [...]
    /// </summary>
    [DataContract]
    public class ClientCapability : IEquatable<ClientCapability>
    {
        private static char[] SplitChar = new[] { '.' };

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public string[] NameParts { get; set; }

        public ClientCapability()
        {
        }

        public ClientCapability(string name, bool enabled)
        {
            Name = name;
            Enabled = enabled;

            FillNameParts(name);
        }

        /// <summary>
        /// Trim drops leading and trailing dots and RemoveEmptyEntries drops the empties left by
        /// doubled dots, e.g. ".Outlook..Cosend." gives ["Outlook", "Cosend"]. A null name leaves
        /// NameParts unchanged.
        /// </summary>
        private void FillNameParts(string name)
        {
            if (name == null)
            {
                return;
            }
            //Strip trailing period, split, remove empty
            NameParts = name.Trim(SplitChar).Split(SplitChar, StringSplitOptions.RemoveEmptyEntries).ToArray();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (object.ReferenceEquals(obj, this))
            {
                return true;
            }

            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            return Equals((ClientCapability)obj);
        }

        public override int GetHashCode()
        {
            // Hashes Name alone, so two capabilities that differ only in Enabled share a hash but
            // are unequal. A null Name makes this call throw.
            return this.Name.GetHashCode();
        }

        public bool Equals(ClientCapability right)
        {
            if (right == null)
            {
                return false;
            }

            return Name == right.Name && Enabled == right.Enabled;
        }

        public override string ToString()
        {
            return Name + "(" + (Enabled ? "Enabled" : "Disabled") + ")";
        }
    }
}
