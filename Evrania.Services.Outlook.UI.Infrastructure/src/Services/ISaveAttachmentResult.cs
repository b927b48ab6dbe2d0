/*
 * Reports the outcome of an attachment save: a success flag, an error, message and attachment
 * counts, and the saved files as FileInfo.
 */
using System.Collections.Generic;
using System.IO;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface ISaveAttachmentResult
    {
        bool Success { get; }
        System.Exception Error { get; }
        int MessageCount { get; }
        int AttachmentCount { get; }
        IEnumerable<FileInfo> Result { get; }
    }
}
