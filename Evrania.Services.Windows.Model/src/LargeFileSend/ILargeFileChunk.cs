/*
 * Describes one byte range of a large file, with its own SHA256, start and end positions and size.
 */
using System;
using System.IO;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    public interface ILargeFileChunk
    {
        string Sha256 { get; }

        long StartPosition { get; }

        long EndPosition { get; }

        long Size { get; }

        TimeSpan? UploadDuration { get; set; }

        /// <summary>
        /// Takes the whole file's hash with a stream holding this chunk's content.
        /// </summary>
        void Upload(IMsoService msoService, string fileHash, Stream chunkContent);
    }
}
