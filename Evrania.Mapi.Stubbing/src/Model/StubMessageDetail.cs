namespace Evrania.Mapi.Stubbing.Model
{
    /// <summary>
    /// Per-attachment data returned by a stub session; EvraniaId is the token later passed to
    /// ReadAttachment.
    /// </summary>
    public class StubAttachmentDetail
    {
        /// <summary>
        /// Attachment md5 checksum
        /// </summary>
        public string Md5;

        /// <summary>
        /// Attachment token.
        /// </summary>
        /// <remarks>
        /// This is consumed by calls to ReadAttachment to identify the attachment stream to read.
        /// </remarks>
        public string EvraniaId;

        /// <summary>
        /// Attachment ContentId.
        /// </summary>
        /// <remarks>
        /// This is used to look up attachment metadata in the MessageAttachment parsed from the message body and
        /// contains the content identifer for the attachment embedded in the body of the message.
        /// </remarks>
        public string ContentId;

        /// <summary>
        /// Attachment Name.
        /// </summary>
        public string Name;

        /// <summary>
        /// Attachment size.
        /// </summary>
        public int Size;
    }

    /// <summary>
    /// Message data returned by a stub session; Attachments may be null, which is sent as an empty
    /// list.
    /// </summary>
    public class StubMessageDetail
    {
        /// <summary>
        /// Evrania message identifier.
        /// </summary>
        public string EvraniaId;

        /// <summary>
        /// Message attachments.
        /// </summary>
        public StubAttachmentDetail[] Attachments;

        /// <summary>
        /// Message body formats present in this message
        /// </summary>
        public MessageBodyFormat BodyFormats;
    }
}
