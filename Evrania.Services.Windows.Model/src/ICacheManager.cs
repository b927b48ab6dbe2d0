using System;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Interface implemented by various cache reader/writers.
    /// </summary>
    internal interface ICacheManager : IDisposable
    {
        /// <summary>
        /// Gets the mail message body cache.
        /// </summary>
        IMailMessageBodyCache MessageBodyCache { get; }

        /// <summary>
        /// Gets the mail attachment cache.
        /// </summary>
        IMailAttachmentCache AttachmentCache { get; }

        /// <summary>
        /// Gets the mail message cache.
        /// </summary>
        IMailMessageCache MailMessageCache { get; }

        /// <summary>
        /// Gets the serializable cache.
        /// </summary>
        ISerializableCache SerializableCache { get; }
    }
}
