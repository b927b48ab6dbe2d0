using Evrania.Services.Windows.Interfaces.Data;
using System.IO;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.Framework.OOM
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Wraps an Outlook attachment and lazily caches its SHA-256 hash and size, which are filled
    /// the first time the content is read.
    /// </summary>
    public class SafeAttachment : SafeVstoObject
    {
        private readonly string _name;
        private readonly string _contentType;
        private string _sha256;
        private long _size;

        public SafeAttachment(Outlook.Attachment obj, bool suppressRelease = false) : base(obj, suppressRelease)
        {
            if (obj != null)
            {
                _name = obj.FileName;
            }

            // The content type comes from the file name alone and is computed once.
            // SetInnerContentType changes only the stored property and leaves this value as it is.
            _contentType = MimeType.GetMimeType(_name);
        }

        /// <summary>
        /// Return the name of the attachment file
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Get the file extension of the attachment
        /// </summary>
        public string Extension
        {
            get { return Path.GetExtension(Name); }
        }

        /// <summary>
        /// Update the content type property within the attachment.
        /// This is for use when dealing with Sent calendar items so that the associated attachment
        /// content type remains in line with the header, i.e.
        /// application/ics; method="REQUEST";name="Meeting.ics"
        /// </summary>
        /// <param name="type"></param>
        public void SetInnerContentType(string type)
        {
            using (SafeAttachmentProperties p = new SafeAttachmentProperties(UnsafeItem))
            {
                p.ContentType = type ?? string.Empty;
            }
        }

        /// <summary>
        /// Calculated content type of the attachment if not preset to a custom provided type
        /// </summary>
        public string ContentType
        {
            get { return _contentType; }
        }

        /// <summary>
        /// Gets or sets the content-id of the attachment.
        /// </summary>
        public string ContentId
        {
            get
            {
                using (SafeAttachmentProperties p = new SafeAttachmentProperties(UnsafeItem))
                {
                    return p.ContentId;
                }
            }
            set
            {
                using (SafeAttachmentProperties p = new SafeAttachmentProperties(UnsafeItem))
                {
                    p.ContentId = value ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Attachment as seen in outlook 
        /// </summary>
        private Outlook.Attachment UnsafeAttachment
        {
            get
            {
                return UnsafeItem as Outlook.Attachment;
            }
        }

        /// <summary>
        /// Check whether attachment is inline in the body text
        /// </summary>
        public bool IsEmbedded
        {
            get
            {
                return IsValid && (UnsafeAttachment.Type == Outlook.OlAttachmentType.olEmbeddeditem);
            }
        }

        /// <summary>
        /// Return the SHA256 value for the attachment
        /// </summary>
        public string Sha256
        {
            get
            {
                if (_sha256 == null)
                {
                    GetContentVariables(ContentMemoryStream);
                }

                return _sha256;
            }
        }

        /// <summary>
        /// Return the size of attachment in bytes
        /// </summary>
        public long Size
        {
            get
            {
                // A size of zero is treated as not yet loaded, so an empty attachment reloads its
                // content on every read.
                if (_size == 0)
                {
                    GetContentVariables(ContentMemoryStream);
                }

                return _size;
            }
        }

        public Outlook.OlAttachmentType Type
        {
            get
            {
                return UnsafeAttachment.Type;
            }
        }

        /// <summary>
        /// Set private variables used internally and is meant to be used to set lazy load properties for the object
        /// </summary>
        /// <param name="s"></param>
        private void GetContentVariables(Stream s)
        {
            if (_sha256 == null)
            {
                // The position is reset before hashing and again afterwards so that the caller's
                // stream is left at its start.
                s.Position = 0;
                _sha256 = HashUtils.CalculateStreamSha256(s);
                s.Position = 0;
            }

            // The size is refreshed on every call, even when the hash is already cached.
            _size = s.Length;
        }

        /// <summary>
        /// Return a MemoryStream containing the attachment data
        /// </summary>
        public MemoryStream ContentMemoryStream
        {
            get
            {
                // A GUID name keeps temporary files unique, and the extension is kept with the
                // file.
                string tempFilename = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + Extension);
                MemoryStream memStream = new MemoryStream();
                try
                {
                    UnsafeAttachment.SaveAsFile(tempFilename);

                    using (Stream file = File.OpenRead(tempFilename))
                    {
                        file.CopyTo(memStream);
                    }
                }
                finally
                {
                    // Deleting attachments from temp location
                    if (File.Exists(tempFilename))
                    {
                        try
                        {
                            File.Delete(tempFilename);
                        }
                        catch
                        {
                        }
                    }
                }

                GetContentVariables(memStream);

                // GetContentVariables already rewinds only when it hashes, so the stream is
                // rewound here in all cases before it is returned.
                memStream.Position = 0;

                return memStream;
            }
        }

        /// <summary>
        /// Creates an instance of MailAttachment from this object.
        /// </summary>
        public MailAttachment ToMailAttachment(bool includeContentVariables = false)
        {
            // Content id is read from the attachment properties; hash and size are added only on
            // request, because reading them loads the full content.
            MailAttachment attachment = new MailAttachment(
                                                            null,
                                                            Name,
                                                            ContentType,
                                                            ContentId,
                                                            null,
                                                            0);
            
            if (includeContentVariables)
            {
                attachment.Sha256 = Sha256;
                // The size is cast to int, so an attachment larger than int.MaxValue bytes would
                // not fit in that value.
                attachment.Size = (int)Size;
            }

            return attachment;
        }
        
        /// <summary>
        /// Save the attachment as a file.
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveAsFile(string fileName)
        {
            UnsafeAttachment.SaveAsFile(fileName);
        }

        public void Delete()
        {
            UnsafeAttachment.Delete();
        }
    }
}
