using System;

namespace Evrania.Mapi.Remote
{
    /// <summary>
    /// Fixed 12-byte frame header: uint sequence, ushort command, ushort error mark, uint body
    /// length, in BinaryWriter little-endian order.
    /// </summary>
    public class MessageHeader : ICloneable
    {
        #region Fields
        private const ushort TrueFlag = 1;
        private const ushort FalseFlag = 0;

        private uint _sequenceIndex;
        private ushort _command;
        private ushort _errorMark;
        private uint _messageLength;

        #endregion

        #region Constructors

        /// <summary>
        /// Used only by Receive, which fills the fields straight from the stream.
        /// </summary>
        private MessageHeader()
        {
        }

        /// <summary>
        /// Construct a custom MessageHeader instance
        /// </summary>
        /// <param name="sequenceIndex">Sequence index of the message</param>
        /// <param name="command">one of the <see cref="CommandConstants"/> constants</param>
        /// <param name="isError">if true, error flag will set, and description of the error is expected to be in message data</param>
        /// <param name="messageLength">length of the following data, if any</param>
        public MessageHeader(uint sequenceIndex, ushort command, bool isError, uint messageLength)
        {
            _sequenceIndex = sequenceIndex;
            _command = command;
            _errorMark = isError ? TrueFlag : FalseFlag;
            _messageLength = messageLength;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This value is expected to be the same for request and response message,
        /// most likely increment-able in a session context (from 1) 
        /// </summary>
        public uint SequenceIndex
        {
            get { return _sequenceIndex; }
        }

        /// <summary>
        /// one of the constants from <see cref="CommandConstants" />
        /// </summary>
        public ushort Command
        {
            get { return _command; }
        }

        /// <summary>
        /// if true, the error message data will follow (unless MessageLength is 0), description is expected to be 
        /// in the standard icca-exception-details format (with 'type_name' and 'message' fields)
        /// </summary>
        public bool IsError
        {
            // Any non-zero mark reads as an error, not only TrueFlag.
            get { return _errorMark != FalseFlag; }
        }

        /// <summary>
        /// Length of the message data, that should follow the header
        /// </summary>
        public uint MessageLength
        {
            get { return _messageLength; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Read and return a constructed MessageHeader instance from the specified reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static MessageHeader Receive(System.IO.BinaryReader reader)
        {
            // Field initializers run in written order, which must match Send exactly: 4+2+2+4
            // bytes.
            var header = new MessageHeader
                         {
                             _sequenceIndex = reader.ReadUInt32(),
                             _command = reader.ReadUInt16(),
                             _errorMark = reader.ReadUInt16(),
                             _messageLength = reader.ReadUInt32(),
                         };

            return header;
        }

        /// <summary>
        /// Send this header instance thru the specified writer
        /// </summary>
        /// <param name="writer"></param>
        public void Send(System.IO.BinaryWriter writer)
        {
            writer.Write(_sequenceIndex);
            writer.Write(_command);
            writer.Write(_errorMark);
            writer.Write(_messageLength);
        }

        /// <summary>
        /// Shallow copy is enough since every field is a value type.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }
}
