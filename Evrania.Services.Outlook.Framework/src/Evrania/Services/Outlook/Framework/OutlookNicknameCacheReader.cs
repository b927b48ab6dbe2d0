/*
 * Parses a binary autocomplete cache stream into contact entries and looks up email addresses by
 * display name, by legacyDn, or by both. Read must run first: it clears the shared contact list,
 * reads a header, a row count and the property records of each row, and sets the parsed flag only
 * after every row is read. ParseRow passes each record to ParseProperty, which keeps only Unicode
 * string values, and MapToContact files those into a ContactInfo by property tag. The lookup
 * methods throw until parsing has finished, then filter the list and choose each hit's address
 * through GetEmailAddress, which prefers the SMTP address.
 */
namespace Evrania.Services.Outlook.Framework
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Logging;
    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Windows.Interfaces.Data;

    #endregion

    public sealed class OutlookNicknameCacheReader
    {
        #region READ ONLY PROPERTIES

        /// <summary>
        /// Used only when an entry yields no usable address.
        /// </summary>
        private static readonly ILog Logger = Log.Default.GetLogger<OutlookNicknameCacheReader>();

        /// <summary>
        /// Full property tags: the low 16 bits hold the value type and the high 16 bits the
        /// property id, so 0x3001001F carries type 0x001F, which is PT_UNICODE. MapToContact
        /// compares these against the whole tag stored in PropertyValue.Id.
        /// </summary>
        private const uint PR_DISPLAY_NAME_W = 0x3001001F;
        private const uint PR_EMAIL_ADDRESS_W = 0x3003001F;
        private const uint PR_ADDRTYPE_W = 0x3002001F;
        private const uint PR_SMTP_ADDRESS_W = 0x39FE001F;
        private const uint PR_OBJECT_TYPE = 0x0FFE0003;

        #endregion

        #region FIELDS

        /// <summary>
        /// Holds one entry per parsed row that kept at least one property. Read clears it and
        /// refills it, and every lookup queries it.
        /// </summary>
        private readonly List<OutlookNicknameCacheReader.ContactInfo> contactInfoList;
        /// <summary>
        /// Stays false while Read runs and is set to true only when it finishes. If parsing throws,
        /// the lookups keep refusing to run even though the list may hold rows read before the
        /// failure.
        /// </summary>
        private bool isParsed;

        #endregion

        #region CONSTRUCTORS

        public OutlookNicknameCacheReader()
        {
            this.contactInfoList = new List<OutlookNicknameCacheReader.ContactInfo>();
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Uses every parsed entry without checking IsParsed. An entry whose SmtpAddress is null
        /// falls back to EmailAddress, but an SMTP value that was read wins even when it is empty,
        /// because ?? only tests for null.
        /// </summary>
        public IEnumerable<MailAddress> GetCachedContactsList()
        {
            var list = new List<MailAddress>(this.contactInfoList.Count);
            list.AddRange(from item in this.contactInfoList
                          select new MailAddress(item.DisplayName, item.SmtpAddress ?? item.EmailAddress));
            return list;
        }

        public bool HasResults
        {
            get { return this.contactInfoList != null && this.contactInfoList.Count > 0; }
        }

        public bool IsParsed
        {
            get { return this.isParsed; }
        }

        /// <summary>
        /// Matches only entries whose address type is "SMTP", comparing the display name ordinally
        /// and ignoring case after the input is trimmed. An entry with no usable address adds an
        /// empty string to the result.
        /// </summary>
        public List<string> GetEmailAddressFromNickname(string nickname)
        {
            #region VALIDATIONS

            if (!this.isParsed)
            {
                throw new InvalidOperationException("Not parsed.");
            }

            if (string.IsNullOrWhiteSpace(nickname))
            {
                return new List<string>();
            }

            #endregion

            nickname = nickname.Trim();
            var queryResult = from c in this.contactInfoList
                              where string.Equals(c.AddressType, "SMTP", StringComparison.OrdinalIgnoreCase) &&
                                    string.Equals(c.DisplayName, nickname, StringComparison.OrdinalIgnoreCase)
                              select GetEmailAddress(c);

            return queryResult.ToList();
        }

        /// <summary>
        /// Same flow as the nickname lookup, but it matches entries of address type "EX" whose
        /// EmailAddress equals the trimmed legacyDn.
        /// </summary>
        public List<string> GetEmailAddressFromLegacyDn(string legacyDn)
        {
            #region VALIDATIONS

            if (!this.isParsed)
            {
                throw new InvalidOperationException("Not parsed.");
            }

            if (string.IsNullOrWhiteSpace(legacyDn))
            {
                return new List<string>();
            }

            #endregion

            legacyDn = legacyDn.Trim();

            var queryResult = from c in this.contactInfoList
                              where string.Equals(c.AddressType, "EX", StringComparison.OrdinalIgnoreCase) &&
                                    string.Equals(c.EmailAddress, legacyDn, StringComparison.OrdinalIgnoreCase)
                              select GetEmailAddress(c);

            return queryResult.ToList();
        }

        /// <summary>
        /// Hands off to a single-key lookup when only one argument is non-blank. When both are
        /// given, one entry has to match both of them.
        /// </summary>
        public List<string> GetEmailAddress(string nickname, string legacyDn)
        {
            #region VALIDATIONS

            if (!this.isParsed)
            {
                throw new InvalidOperationException("Not parsed.");
            }

            // When all parameters are empty
            if (string.IsNullOrWhiteSpace(nickname) && string.IsNullOrWhiteSpace(legacyDn))
            {
                return new List<string>();
            }

            // Only Nickanme set
            if (!string.IsNullOrWhiteSpace(nickname) && string.IsNullOrWhiteSpace(legacyDn))
            {
                return this.GetEmailAddressFromNickname(nickname);
            }

            // Only LegacyDn set
            if (string.IsNullOrWhiteSpace(nickname) && !string.IsNullOrWhiteSpace(legacyDn))
            {
                return this.GetEmailAddressFromLegacyDn(legacyDn);
            }

            #endregion

            nickname = nickname.Trim();
            legacyDn = legacyDn.Trim();

            // Unlike the single-key lookups, this filter does not check the address type, so an
            // entry matches whatever its type.
            var queryResult = from c in this.contactInfoList
                              where IsMatch(c, ref nickname, ref legacyDn)
                              select GetEmailAddress(c);

            return queryResult.ToList();
        }

        /// <summary>
        /// Rebuilds the contact list from the stream. Disposing the BinaryReader at the end also
        /// closes the caller's stream.
        /// </summary>
        public void Read(Stream autoCompleteStream)
        {
            #region VALIDATIONS

            Validate(ref autoCompleteStream);

            #endregion

            // Clean up.
            this.ClearCache();
            this.isParsed = false;

            using (var br = new BinaryReader(autoCompleteStream))
            {
                // Reading the header block 
                // 4 Bytes - Fill Size, 8 bytes - Latest modified time (FILETIME format)
                byte[] header = br.ReadBytes(12);
                // ReadBytes returns fewer bytes when the stream ends early, so a stream shorter
                // than 12 bytes is rejected before anything else is read.
                if (header.Length != 12)
                {
                    throw new ArgumentException("Empty stream.");
                }

                // Reading the number of rows
                byte[] bNoRows = br.ReadBytes(4);
                // BitConverter decodes in the machine's byte order. A count of zero or less reads
                // no rows and leaves the list empty, but still marks the reader as parsed.
                int noRows = BitConverter.ToInt32(bNoRows, 0);

                for (int i = 0; i < noRows; i++)
                {
                    this.ParseRow(br);
                }
            }

            // Done
            this.isParsed = true;
        }

        /// <summary>
        /// Prints one multi-line block per entry, or "Empty" when nothing was parsed.
        /// </summary>
        public override string ToString()
        {
            if (this.contactInfoList == null || this.contactInfoList.Count == 0)
            {
                return "Empty";
            }

            var result = new StringBuilder();
            foreach (var item in this.contactInfoList)
            {
                result.AppendLine(item.ToString());
            }

            return result.ToString();
        }

        #endregion

        #region PRIVATE STATIC METHODS

        /// <summary>
        /// Each row starts with a 4-byte property count followed by that many property records. A
        /// row in which every property is skipped creates no ContactInfo, so the list can end up
        /// shorter than the row count.
        /// </summary>
        private void ParseRow(BinaryReader br)
        {
            OutlookNicknameCacheReader.ContactInfo cInfo = null;

            // Reading the number of properties.
            byte[] bNoCols = br.ReadBytes(4);
            int noCols = BitConverter.ToInt32(bNoCols, 0);

            for (int i = 0; i < noCols; i++)
            {
                PropertyValue property = ParseProperty(br);
                if (property != null)
                {
                    if (cInfo == null)
                    {
                        cInfo = new ContactInfo();
                    }

                    OutlookNicknameCacheReader.MapToContact(cInfo, property);
                }
            }

            if (cInfo != null)
            {
                this.contactInfoList.Add(cInfo);
            }
        }

        /// <summary>
        /// Dispatches on the full tag, type bits included. A property with the same id but a
        /// different type goes to the unknown list instead.
        /// </summary>
        private static void MapToContact(ContactInfo cInfo, PropertyValue pv)
        {
            switch (pv.Id)
            {
                case PR_DISPLAY_NAME_W:
                    cInfo.DisplayName = pv.Value;
                    break;
                case PR_EMAIL_ADDRESS_W:
                    cInfo.EmailAddress = pv.Value;
                    break;
                case PR_ADDRTYPE_W:
                    cInfo.AddressType = pv.Value;
                    break;
                case PR_SMTP_ADDRESS_W:
                    cInfo.SmtpAddress = pv.Value;
                    break;
                case PR_OBJECT_TYPE:
                    cInfo.ObjectType = pv.Value;
                    break;
                default:
                    cInfo.AddUnknownProperty(pv);
                    break;
            }
        }

        /// <summary>
        /// Only the low 16 bits of a tag are cast to this enum. The MV_ values set bit 0x1000 on
        /// top of the base type.
        /// </summary>
        private enum PropertyType : uint
        {
            PT_UNSPECIFIED = 0x00000000, 	// (only useful in data requests and saves) "anything goes" (Save will never return this value for a set property value).
            PT_NULL = 0x00000001,		    // NULL (no valid data)
            PT_I2 = 0x00000002,				// Signed 2-byte integer
            PT_LONG = 0x00000003,			// Signed 4-byte integer
            PT_R4 = 0x00000004,				// 4-byte floating point
            PT_DOUBLE = 0x00000005,			// Floating point double
            PT_CURRENCY = 0x00000006,		// Signed 8-byte integer (decimal 15 digits long with fixed point 4 digits to the right of center).
            PT_APPTIME = 0x00000007,		// Application time
            PT_ERROR = 0x0000000A,			// 32-bit error value
            PT_BOOLEAN = 0x0000000B,		// 16-bit boolean (non-zero true)
            PT_BOOLEAN_DESKTOP = PT_BOOLEAN,
            PT_OBJECT = 0x0000000D,			// Embedded object in a property
            PT_I8 = 0x00000014,				// 8-byte signed integer
            PT_STRING8 = 0x0000001E,		// Null terminated 8-bit character string 
            PT_UNICODE = 0x0000001F,		// Null terminated Unicode string
            PT_SYSTIME = 0x00000040,		// FILETIME 64-bit int w/ number of 100ns periods since Jan 1,1601
            PT_TSTRING = PT_UNICODE,
            PT_CLSID = 0x00000048,			// OLE GUID
            PT_BINARY = 0x00000102,		    // Uninterpreted (counted byte array)
            PT_MV_STRING8 = PT_STRING8 | 0x00001000, // Multi-value variant of PT_STRING8.
            PT_MV_UNICODE = PT_UNICODE | 0x00001000,	// Multi-value variant of PT_UNICODE
            PT_MV_BINARY = PT_BINARY | 0x00001000,		// Multi-value variant of PT_BINARY
        }

        /// <summary>
        /// Holds one kept string property. Id is the full 32-bit tag, not only the id half.
        /// </summary>
        private class PropertyValue
        {
            public PropertyValue(uint id, string value)
            {
                this.Id = id;
                this.Value = value;
            }

            public uint Id { get; private set; }

            public string Value { get; private set; }

            public override string ToString()
            {
                // {0} prints the Id in decimal, so the tag 0x3001001F shows up as 805371935.
                return string.Format("Property: {0}, Value: {1}", this.Id, string.IsNullOrWhiteSpace(this.Value) ? "Empty" : this.Value);
            }
        }

        /// <summary>
        /// Each record starts with 16 fixed bytes: the tag, 4 further bytes and 8 bytes that are
        /// not used. Only a Unicode string returns a value. Every other type returns null after its
        /// bytes are consumed, so the next record starts in the right place.
        /// </summary>
        private static PropertyValue ParseProperty(BinaryReader br)
        {
            // Each property is defined by a PropType, a property Id and the actual value (the value size is derived from the property type).

            // Part A. Parse prop tag, type and id
            byte[] bPropTag = br.ReadBytes(4);
            uint propTag = BitConverter.ToUInt32(bPropTag, 0);
            PropertyType propType = (PropertyType)(propTag & 0xFFFF);

            // Part B. Parse the prop Id.
            byte[] bPropId = br.ReadBytes(4);

            // The next 8 bytes are read and not used.
            byte[] unk = br.ReadBytes(8);

            // Part C. Go over each property type and parse the real value.
            if (propType == PropertyType.PT_I2 ||
                propType == PropertyType.PT_LONG ||
                propType == PropertyType.PT_R4 ||
                propType == PropertyType.PT_DOUBLE ||
                propType == PropertyType.PT_BOOLEAN ||
                propType == PropertyType.PT_SYSTIME ||
                propType == PropertyType.PT_I8)
            {
                // Single value property (numbers, date) so we ignore it.
                return null;
            }

            // A binary value is a 4-byte length followed by that many bytes, which are skipped.
            if (propType == PropertyType.PT_BINARY)
            {
                // Just get the bytes to advance the stream.
                byte[] valueSize = br.ReadBytes(4);
                int len = BitConverter.ToInt32(valueSize, 0);
                br.ReadBytes(len);
                return null;
            }

            if (propType == PropertyType.PT_CLSID)
            {
                // A GUID value always takes 16 bytes.
                br.ReadBytes(16);
                return null;
            }

            if (propType == PropertyType.PT_STRING8 ||
                propType == PropertyType.PT_UNICODE)
            {
                // Reading property value.
                byte[] valueSize = br.ReadBytes(4);
                int len = BitConverter.ToInt32(valueSize, 0);

                // Length includes the zero terminator.
                if (propType == PropertyType.PT_UNICODE)
                {
                    // Decoded as UTF-16 little-endian. The length counts the terminator, so "Ann"
                    // is stored as 8 bytes: 6 for the letters and 2 for the terminating NUL, which
                    // TrimEnd then removes.
                    string value = Encoding.Unicode.GetString(br.ReadBytes(len)).TrimEnd('\0');
                    return new PropertyValue(propTag, value);
                }

                // Just get the bytes to advance the stream.
                br.ReadBytes(len);
            }

            // Not supported property.
            return null;
        }

        /// <summary>
        /// Accumulates the mapped string properties of one row. Any property missing from the row
        /// stays null.
        /// </summary>
        private class ContactInfo
        {
            /// <summary>
            /// Created lazily on the first unknown property, so it stays null when a row has only
            /// mapped properties.
            /// </summary>
            private List<PropertyValue> unknownPropertyList;

            public string DisplayName { get; set; }

            public string EmailAddress { get; set; }

            public string AddressType { get; set; }

            public string SmtpAddress { get; set; }

            public string ObjectType { get; set; }

            /// <summary>
            /// Exposes the list itself, which is null when nothing was added.
            /// </summary>
            public List<PropertyValue> UnknownProperties
            {
                get { return this.unknownPropertyList; }
            }

            public void AddUnknownProperty(PropertyValue propertyValue)
            {
                if (this.unknownPropertyList == null)
                {
                    this.unknownPropertyList = new List<PropertyValue>();
                }

                this.unknownPropertyList.Add(propertyValue);
            }

            public override string ToString()
            {
                // {0} is the newline between fields. Blank fields show as "Empty", and unknown
                // properties are joined with commas through PropertyValue.ToString.
                return string.Format("Name: {1}{0}Email: {2}{0}Type: {3}{0}SMTP: {4}{0}ObjectType: {5}{0}Other: {6}{0}",
                                                                    Environment.NewLine,
                                                                    string.IsNullOrWhiteSpace(this.DisplayName) ? "Empty" : this.DisplayName,
                                                                    string.IsNullOrWhiteSpace(this.EmailAddress) ? "Empty" : this.EmailAddress,
                                                                    string.IsNullOrWhiteSpace(this.AddressType) ? "Empty" : this.AddressType,
                                                                    string.IsNullOrWhiteSpace(this.SmtpAddress) ? "Empty" : this.SmtpAddress,
                                                                    string.IsNullOrWhiteSpace(this.ObjectType) ? "Empty" : this.ObjectType,
                                                                    this.unknownPropertyList == null ? "Empty" : string.Join(",", this.unknownPropertyList));
            }
        }

        #endregion

        #region PRIVATE STATIC METHODS

        /// <summary>
        /// Throws only for a null or unreadable stream. An empty stream gets past this check and is
        /// rejected by the header length test in Read.
        /// </summary>
        private static void Validate(ref Stream autoCompleteStream)
        {
            if (autoCompleteStream == null)
            {
                throw new ArgumentNullException("autoCompleteStream");
            }

            if (!autoCompleteStream.CanRead)
            {
                throw new ArgumentException("Cannot read from stream.");
            }
        }

        #endregion

        #region PRIVATE METHODS

        private void ClearCache()
        {
            this.contactInfoList.Clear();
        }

        /// <summary>
        /// Both values must already be trimmed and non-blank. A match requires the legacyDn to
        /// equal EmailAddress and the nickname to equal DisplayName, both compared ordinally while
        /// ignoring case.
        /// </summary>
        private static bool IsMatch(ContactInfo cInfo, ref string nickname, ref string legacyDn)
        {
            if (string.IsNullOrWhiteSpace(nickname) || string.IsNullOrEmpty(legacyDn))
            {
                throw new Exception("Nickname and LegacyDN must be available.");
            }

            if (string.Equals(legacyDn, cInfo.EmailAddress, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(nickname, cInfo.DisplayName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns SmtpAddress if MailUtils.IsEmail accepts it, otherwise EmailAddress if accepted,
        /// and otherwise logs the entry and returns an empty string. Callers can therefore receive
        /// empty strings in their result lists.
        /// </summary>
        private static string GetEmailAddress(ContactInfo cInfo)
        {
            if (MailUtils.IsEmail(cInfo.SmtpAddress))
            {
                return cInfo.SmtpAddress;
            }

            if (MailUtils.IsEmail(cInfo.EmailAddress))
            {
                return cInfo.EmailAddress;
            }

            Logger.Debug("Failed to find a valid email address in {0}.", cInfo);
            return string.Empty;
        }

        #endregion
    }
}
