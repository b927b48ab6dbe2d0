using System.Collections.Generic;
using System.IO;

namespace Evrania.Services.Windows.Interfaces
{
    /// <summary>
    /// Zip method
    /// </summary>
    public enum ZipperCompressionMethod
    {
        /// <summary>
        /// Store only - no compression
        /// </summary>
        Stored = 0,
        /// <summary>
        /// Deflated is the usual Zip
        /// </summary>
        Deflated = 1,
        /// <summary>
        /// Zip method type
        /// </summary>
        Zip = 2,
        /// <summary>
        /// 7-Zip LZMA
        /// </summary>
        LZMA = 3,
        /// <summary>
        /// Burrows-Wheeler Transform (BWT)
        /// </summary>
        BWT = 4,
        /// <summary>
        /// Prediction by Partial Match
        /// </summary>
        PPM = 5,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        bzip2 = 6,
        Deflate = Deflated,
        lzma = LZMA,
        PPMd = PPM,
        None = Stored
    }

    /// <summary>
    /// Compression level for Deflated
    /// </summary>
    public enum ZipperCompressionLevel
    {
        /// <summary>
        /// compression level none
        /// </summary>
        None = 0, 
        /// <summary>
        /// compression level for lowest compression
        /// </summary>
        Lowest = 1, 
        /// <summary>
        /// compression level normal
        /// </summary>
        Normal = 2, 
        /// <summary>
        /// compression level highest
        /// </summary>
        Highest = 3, 
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Best = Highest,
        Fast = Lowest
    }

    /// <summary>
    /// Wraps one zip archive that is read from or written to either a file (ZipFile) or a stream
    /// (ZipStream).
    /// </summary>
    public interface IZipper
    {
        /// <summary>
        /// Gets or sets the zip password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the compression method.
        /// </summary>
        /// <value>
        /// The compression method.
        /// </value>
        ZipperCompressionMethod CompressionMethod { get; set; }

        /// <summary>
        /// Gets or sets the compression level.
        /// </summary>
        /// <value>
        /// The compression level.
        /// </value>
        ZipperCompressionLevel CompressionLevel { get; set; }

        /// <summary>
        /// Adds the entry.
        /// </summary>
        /// <param name="contentFile">The content file.</param>
        /// <returns></returns>
        bool AddEntry(string contentFile);

        /// <summary>
        /// Adds the entry.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="content">The content.</param>
        /// <returns></returns>
        bool AddEntry(string entryId, string content);

        /// <summary>
        /// Adds the entry.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <param name="content">The content.</param>
        /// <returns></returns>
        bool AddEntry(string entryId, Stream content);

        /// <summary>
        /// Gets the entry.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <returns></returns>
        Stream GetEntry(string entryId);

        /// <summary>
        /// Gets the entry ids.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetEntryIds();

        /// <summary>
        /// Gets the entry count.
        /// </summary>
        /// <value>
        /// The entry count.
        /// </value>
        long EntryCount { get; }

        /// <summary>
        /// Zip file path.
        /// </summary>
        string ZipFile { get; }

        /// <summary>
        /// Zip stream.
        /// </summary>
        Stream ZipStream { get; }
    }
}
