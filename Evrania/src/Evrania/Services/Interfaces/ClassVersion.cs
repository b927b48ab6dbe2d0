/*
 * Pairs a System.Version with a text moniker and exposes the version parts, two display strings
 * and comparison operators. The strings and the ==, >= and <= operators use only Major, Minor and
 * Revision, so two instances that differ only in Build compare equal. Both values are set in the
 * constructor and have no setters.
 */
using System;
using System.Xml.Serialization;

namespace Evrania.Services.Interfaces
{
    [Serializable]
    public class ClassVersion
    {
        private Version _ver;
        private string c_moniker = string.Empty;

        /// <summary>
        /// The version is stored without a null check, so if ver is null every version property
        /// throws NullReferenceException.
        /// </summary>
        public ClassVersion(Version ver, string moniker)
        {
            _ver = ver;
            c_moniker = moniker;
        }

        public int Major
        {
            get { return _ver.Major; }
        }
        public int Minor
        {
            get { return _ver.Minor; }
        }
        public int Build
        {
            get { return _ver.Build; }
        }
        public int Revision
        {
            get { return _ver.Revision; }
        }

        public Version Version
        {
            get { return _ver; }
        }

        public string Moniker
        {
            get { return c_moniker; }
        }
        
        public string FullVersion {
            get
            {
                return "v" + Major.ToString() + "."
                      + Minor.ToString() + "."
                      + Revision.ToString()
                      + " [" + Moniker + "]";
            }
        }

        public string TerseVersion
        {
            get
            {
                // Same as FullVersion without the bracketed moniker; for example, "v1.2.4".
                return "v" + Major.ToString() + "."
                      + Minor.ToString() + "."
                      + Revision.ToString();
            }
        }

        public override string ToString()
        {
            return FullVersion;
        }

        public static bool operator ==(ClassVersion lhs, ClassVersion rhs)
        {
            // The same reference, including two nulls, counts as equal before the null check runs.
            if (object.ReferenceEquals(lhs, rhs))
                return true;

            // if either are null, then not equal
            if (null == (object)lhs || null == (object)rhs)
                return false;
            
            return (lhs.Major == rhs.Major) && (lhs.Minor == rhs.Minor) && (lhs.Revision == rhs.Revision);
        }
        public static bool operator !=(ClassVersion lhs, ClassVersion rhs)
        {
            return !(lhs == rhs);
        }
        public static bool operator >=(ClassVersion lhs, ClassVersion rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
                return true;

            // if either are null, then not equal
            if (null == (object)lhs || null == (object)rhs)
                return false;

            // Compares Major, then Minor, and reaches Revision only if both match. For example,
            // 2.0.0 >= 1.9.9 is true at the Major step.
            if (lhs.Major != rhs.Major) return lhs.Major > rhs.Major;
            if (lhs.Minor != rhs.Minor) return lhs.Minor > rhs.Minor;
            // An equal Revision falls through to true, so identical triples satisfy >=.
            if (lhs.Revision < rhs.Revision) return false;

            return true; 
        }
        public static bool operator <=(ClassVersion lhs, ClassVersion rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
                return true;

            // if either are null, then not equal
            if (null == (object)lhs || null == (object)rhs)
                return false;
            
            // Mirrors >=. A null operand against a non-null one makes both <= and >= false.
            if (lhs.Major != rhs.Major) return lhs.Major < rhs.Major;
            if (lhs.Minor != rhs.Minor) return lhs.Minor < rhs.Minor;
            if (lhs.Revision > rhs.Revision) return false;

            return true;
        }
        public override bool Equals(object obj)
        {
            // Equals and GetHashCode use the base object behaviour, so they do not look at the
            // version numbers that == compares.
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
