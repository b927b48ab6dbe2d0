namespace Evrania.Services.Outlook.Framework.Mapi {
    /// <summary>
    /// This structure is available to IMAPIProp.SetProps to encapsulate a single property to be set 
    /// with a single call to IMAPIProp.SetProps.
    /// <see href="http://msdn.microsoft.com/en-us/library/cc842232.aspx"/>
    /// </summary>
    /// <remarks></remarks>
    internal class PropTag {
        /// <summary>
        /// The tag portion of the full property tag.
        /// </summary>
        private readonly long _tag;

        /// <summary>
        /// The type portion of the full property tag.
        /// <see href="http://msdn.microsoft.com/en-us/library/cc815908.aspx"/>
        /// </summary>
        private readonly MapiType _type;

        public PropTag(MapiType type, long tag) {
            _tag = tag;
            _type = type;
        }

        /// <summary>
        /// Splits a full tag: 0x3001001F gives tag 0x3001 and type 0x001F.
        /// </summary>
        public PropTag(long fullTag) {
            _tag = fullTag >> 16;
            _type = PropType(fullTag);
        }

        /// <summary>
        /// Rebuilds the full tag with the tag in the high bits and the type in the low 16 bits.
        /// </summary>
        public static implicit operator long(PropTag tag) {
            return (tag._tag << 16) | (long)tag._type;
        }

        public static MapiType PropType(long tag) {
            return (MapiType)(tag & 0xFFFF);
        }
    }
}
