/*
 * Represents one mail address with a display name, serialized under the names "name" and
 * "address". Both setters strip single and double quotes from the ends of the value, and setting
 * DisplayName also fills Address while Address is still null. Equality and hash codes depend on
 * Address alone, so two instances with different display names count as equal. ToString goes
 * through a supplied custom formatter if there is one, and otherwise through a short format code.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class MailAddress : IEquatable<MailAddress>, IFormattable, ICloneable
    {
        /// <summary>
        /// Trim removes these characters only from the two ends, in any mix. For example, "\"Bob\""
        /// becomes Bob, while a quote inside the text stays.
        /// </summary>
        private static readonly char[] TrimAddressChars = new char[] { '\'', '\"' };

        private string _address;
        private string _displayName;

        /// <summary>
        /// Display name
        /// </summary>
        [DataMember(Name = "name")]
        public string DisplayName {
            get
            {
                return _displayName;
            }

            set
            {
                _displayName = TrimAddress(value);
                // Address is filled only when it is still null, and the Address setter then trims
                // the raw value as well.
                if (Address == null) Address = value;
            }
        }

        /// <summary>
        /// Address property
        /// </summary>
        [DataMember(Name = "address")]
        public string Address {
            get
            {
                return _address;
            }

            set
            {
                _address = TrimAddress(value);
            }
        }

        private string TrimAddress(string address)
        {
            if (address == null)
            {
                return null;
            }

            return address.Trim(TrimAddressChars);
        }

        /// <summary>
        /// The address as provided by Exchange.
        /// </summary>
        [DataMember]
        public string ExchangeAddress { get; set; }

        /// <summary>
        /// Is this a distribution list?
        /// </summary>
        [DataMember]
        public bool IsDistributionList { get; set; }

        [DataMember]
        public MailAddress[] DistributionListMembers { get; set; }

        public MailAddress()
        {
            // empty constructor is needed for serialization
        }

        public MailAddress(string name, string address)
        {
            DisplayName = (string.IsNullOrEmpty(name)) ? address : name;
            Address = address;
        }

        public static MailAddress FromAddress(string address)
        {
            return new MailAddress(null, address);
        }

        public override bool Equals(object right)
        {
            if (right == null)
                return false;

            if (object.ReferenceEquals(this, right))
                return true;

            // An exact type match is required, so an instance of a derived class never equals a
            // plain MailAddress here.
            if (this.GetType() != right.GetType())
                return false;

            return Equals(right as MailAddress);
        }

        /// <summary>
        /// Kept in line with Equals(MailAddress), which compares only Address using case-sensitive
        /// string equality.
        /// </summary>
        public override int GetHashCode()
        {
            if (Address != null)
                return Address.GetHashCode();

            return base.GetHashCode();
        }

        public object Clone()
        {
            // This is a shallow copy: DistributionListMembers is the same array in both instances.
            return MemberwiseClone();
        }

        private string ToSmtpAddress()
        {
            string smtpAddress = string.Empty;
            if (!string.IsNullOrEmpty(DisplayName) && (DisplayName != Address))
            {
                smtpAddress = smtpAddress + "\"" + DisplayName + "\"";
            }

            if (!string.IsNullOrEmpty(Address))
            {
                bool hasDisplayName = smtpAddress.Length > 0;
                if (hasDisplayName)
                {
                    smtpAddress += " <";
                }
                smtpAddress += Address;
                if (hasDisplayName)
                {
                    smtpAddress += ">";
                }
            }

            return smtpAddress;
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (formatProvider != null)
            {
                ICustomFormatter formatter = formatProvider.GetFormat(GetType()) as ICustomFormatter;
                if (formatter != null)
                {
                    return formatter.Format(format, this, formatProvider);
                }
            }

            // "a" gives the bare address, "n" the display name or else the address, "ex" the SMTP
            // form plus the Exchange address in parentheses, and "f" a labelled dump of both
            // fields. Any other code, including "s" and null, gives the SMTP form.
            switch (format)
            {
                case "a":
                    return Address;
                case "n":
                    break;

                case "ex":
                    return ToSmtpAddress() + " (" + ExchangeAddress + ")";

                case "f":
                    return string.Format("address: [{0}], name: [{1}]", Address, DisplayName);

                default:
                    return ToSmtpAddress();
            }

            return ((DisplayName != null) ? DisplayName : Address);
        }

        public bool Equals(MailAddress other)
        {
            return other != null && Address == other.Address;
        }

        public override string ToString()
        {
            // "s" has no case of its own, so it yields the SMTP form through the default branch.
            return this.ToString("s", null);
        }

        public bool IsAddressLedn => IsLedn(Address);

        /// <summary>
        /// An empty or null address never matches. In header mode "/o=" may appear anywhere and is
        /// found case-insensitively. Otherwise the address must start with it, so "/O=Org/..."
        /// matches.
        /// </summary>
        public static bool IsLedn(string address, bool isHeader = false)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            if (isHeader)
            {
                return address.IndexOf("/o=", StringComparison.InvariantCultureIgnoreCase) != -1;
            }

            return address.StartsWith("/o=", StringComparison.OrdinalIgnoreCase);
        }
    }
}
