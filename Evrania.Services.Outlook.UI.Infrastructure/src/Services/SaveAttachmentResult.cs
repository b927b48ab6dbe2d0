/*
 * Immutable result of saving attachments, carrying whether it succeeded, any error, how many
 * messages and attachments were handled, and the saved files; each value is set once in the
 * constructor and exposed through a get-only property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public class SaveAttachmentResult : ISaveAttachmentResult
    {
        public SaveAttachmentResult(bool success, Exception error, int messageCount, int attachmentCount, IEnumerable<FileInfo> result)
        {
            Success = success;
            Error = error;
            MessageCount = messageCount;
            AttachmentCount = attachmentCount;
            Result = result;
        }

        public bool Success { get; }
        public Exception Error { get; }
        public int MessageCount { get; }
        public int AttachmentCount { get; }
        public IEnumerable<FileInfo> Result { get; }
    }
}
