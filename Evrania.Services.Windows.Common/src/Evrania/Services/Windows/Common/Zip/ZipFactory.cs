/*
 * Provides three interchangeable IZipper implementations over different zip libraries, and static
 * factory methods that pick one by ZipType for an archive on disk or in a stream. Every
 * implementation names entries by file name only, stripping any directory part of the id passed
 * in. XceedPack keeps one ZipArchive open for its lifetime, wraps each add in BeginUpdate and
 * EndUpdate, and is handed out only when its static license setup succeeded. The other two keep
 * just the path or stream and open and close the archive inside each call, so entries written by
 * one call are visible to the next. Failures mostly come back as false or null, with ZipPack and
 * SharpZipPack logging them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Windows.Interfaces;
using Xceed.Compression;
using Xceed.FileSystem;
using Xceed.Zip;

namespace Evrania.Services.Windows.Common.Zip
{
    /// <summary>
    /// Chooses between the zip back ends behind IZipper; callers pick a ZipType and get a zipper
    /// for a file path or a stream.
    /// </summary>
    public class ZipFactory
    {
        /// <summary>
        /// The aliases share ZipPack's underlying value, so switches on ZipType reach the ZipPack
        /// case for them and can't list them as separate cases.
        /// </summary>
        public enum ZipType
        {
            ZipPack,
            Xceed,
            SharpZip,
            // The callers' names for the packaging back end
            Default = ZipPack,
            MemoryStream = ZipPack,
            Native = ZipPack
        }

        /// <summary>
        /// Returns null for Xceed when its license setup failed, so callers must check the result
        /// or IsLicensed first. With overwrite set, ZipPack and SharpZipPack delete an existing
        /// file at the path.
        /// </summary>
        public static IZipper CreateZipper(ZipType zipType, string zipFilename, bool overwrite = true)
        {
            switch (zipType)
            {
                case ZipType.ZipPack:
                    return ZipPack.OpenArchive(zipFilename, overwrite);
                case ZipType.Xceed:
                    return XceedPack.OpenArchive(zipFilename, overwrite);
                case ZipType.SharpZip:
                    return SharpZipPack.OpenArchive(zipFilename, overwrite);
                default:
                    throw new System.ArgumentException("Unknown ZipType: " + zipType);
            }
        }

        /// <summary>
        /// A null stream makes ZipPack and SharpZipPack write to a new MemoryStream, which is
        /// exposed through ZipStream.
        /// </summary>
        public static IZipper CreateZipper(ZipType zipType, System.IO.Stream zipStream = null)
        {
            switch (zipType)
            {
                case ZipType.ZipPack:
                    return ZipPack.OpenArchive(zipStream);
                case ZipType.Xceed:
                    return XceedPack.OpenArchive(zipStream);
                case ZipType.SharpZip:
                    return SharpZipPack.OpenArchive(zipStream);
                default:
                    throw new System.ArgumentException("Unknown ZipType: " + zipType);
            }
        }

        /// <summary>
        /// ZipPack uses the built-in packaging API and SharpZip an open library, so they need no
        /// license and are always reported as licensed.
        /// </summary>
        public static bool IsLicensed(ZipType zipType)
        {
            switch (zipType)
            {
                case ZipType.ZipPack:
                case ZipType.SharpZip:
                    return true;
                case ZipType.Xceed:
                    return XceedPack.IsLicensed;
                default:
                    throw new System.ArgumentException("Unknown ZipType: " + zipType);
            }
        }

        /// <summary>
        /// Zipper over Xceed Zip that holds a ZipArchive on a disk file or stream for its whole
        /// life; each instance starts with stored, uncompressed entries.
        /// </summary>
        private class XceedPack : IZipper
        {
            #region xceed license constants

            private const string XceedZipLicense_5_8 = "XXXXX-XXXXX-XXXXX-XXXX";

            #endregion

            /// <summary>
            /// Set once by the static constructor, and read by IsLicensed and both OpenArchive
            /// methods.
            /// </summary>
            private static readonly bool _licensed; 

            private readonly DiskFile _diskFile;
            private readonly ZipArchive _zipArchive;
            private CompressionMethod _compressionMethod;
            private CompressionLevel _compressionLevel;

            /// <summary>
            /// Only LicenseException is caught, leaving _licensed false. Any other exception fails
            /// the type initializer, so every later use of XceedPack throws
            /// TypeInitializationException.
            /// </summary>
            static XceedPack()
            {
                try
                {
                    Licenser.LicenseKey = XceedZipLicense_5_8;
                    _licensed = true;
                }
                catch (LicenseException e)
                {
                    // swallow licensing exceptions.  Let the caller check the licensing status
                }
            }

            private XceedPack()
            {
                _compressionMethod = Xceed.Compression.CompressionMethod.Stored;
                _compressionLevel = Xceed.Compression.CompressionLevel.None;
            }

            private XceedPack(string filename, bool overwrite)
                : this()
            {
                _diskFile = new DiskFile(filename);
                _zipArchive = new ZipArchive(_diskFile);
            }

            /// <summary>
            /// No disk file is kept for a stream archive, so ZipFile returns null.
            /// </summary>
            private XceedPack(System.IO.Stream zipStream)
                : this()
            {
                var sfile = new StreamFile(zipStream);
                _zipArchive = new ZipArchive(sfile);
            }

            /// <summary>
            /// Drops the directory, so files with the same name from different folders map to the
            /// same entry.
            /// </summary>
            private string GetFileEntryId(string filename)
            {
                return System.IO.Path.GetFileName(filename);
            }

            public static bool IsLicensed
            {
                get { return _licensed; }
            }

            public static IZipper OpenArchive(string filename, bool overwrite = true)
            {
                return IsLicensed
                    ? new XceedPack(filename, overwrite)
                    : null;
            }

            public static IZipper OpenArchive(System.IO.Stream zipStream = null)
            {
                return IsLicensed
                    ? new XceedPack(zipStream)
                    : null;
            }

            public string Password { get; set; }

            /// <summary>
            /// Methods without a ZipperCompressionMethod counterpart, Stored included, read back as
            /// None; unknown values written fall back to Stored.
            /// </summary>
            public ZipperCompressionMethod CompressionMethod
            {
                get
                {
                    switch (_compressionMethod)
                    {
                        case Xceed.Compression.CompressionMethod.BWT:
                            return ZipperCompressionMethod.BWT;

                        case Xceed.Compression.CompressionMethod.Deflated:
                            return ZipperCompressionMethod.Deflate;

                        case Xceed.Compression.CompressionMethod.LZMA:
                            return ZipperCompressionMethod.lzma;

                        case Xceed.Compression.CompressionMethod.PPMd:
                            return ZipperCompressionMethod.PPMd;

                        case Xceed.Compression.CompressionMethod.BZip2:
                            return ZipperCompressionMethod.bzip2;

                        default:
                            return ZipperCompressionMethod.None;
                    }
                }
                set
                {
                    switch (value)
                    {
                        case ZipperCompressionMethod.BWT:
                            _compressionMethod = Xceed.Compression.CompressionMethod.BWT;
                            break;
                        case ZipperCompressionMethod.Deflate:
                            _compressionMethod = Xceed.Compression.CompressionMethod.Deflated;
                            break;
                        case ZipperCompressionMethod.lzma:
                            _compressionMethod = Xceed.Compression.CompressionMethod.LZMA;
                            break;
                        case ZipperCompressionMethod.PPMd:
                            _compressionMethod = Xceed.Compression.CompressionMethod.PPMd;
                            break;
                        case ZipperCompressionMethod.bzip2:
                            _compressionMethod = Xceed.Compression.CompressionMethod.BZip2;
                            break;
                        default:
                            _compressionMethod = Xceed.Compression.CompressionMethod.Stored;
                            break;
                    }
                }
            }

            /// <summary>
            /// Levels map pairwise. Any library level other than Highest, Normal or Lowest reads
            /// back as None, and an unknown value written becomes None.
            /// </summary>
            public ZipperCompressionLevel CompressionLevel
            {
                get
                {
                    switch (_compressionLevel)
                    {
                        case Xceed.Compression.CompressionLevel.Highest:
                            return ZipperCompressionLevel.Best;

                        case Xceed.Compression.CompressionLevel.Normal:
                            return ZipperCompressionLevel.Normal;

                        case Xceed.Compression.CompressionLevel.Lowest:
                            return ZipperCompressionLevel.Fast;

                        default:
                            return ZipperCompressionLevel.None;
                    }
                }
                set
                {
                    switch (value)
                    {
                        case ZipperCompressionLevel.Best:
                            _compressionLevel = Xceed.Compression.CompressionLevel.Highest;
                            break;
                        case ZipperCompressionLevel.Normal:
                            _compressionLevel = Xceed.Compression.CompressionLevel.Normal;
                            break;
                        case ZipperCompressionLevel.Fast:
                            _compressionLevel = Xceed.Compression.CompressionLevel.Lowest;
                            break;
                        default:
                            _compressionLevel = Xceed.Compression.CompressionLevel.None;
                            break;
                    }
                }
            }

            /// <summary>
            /// Opens the file read-only and shared for reading only, so a file another process
            /// holds open for writing makes this throw; the exception is not caught here.
            /// </summary>
            public bool AddEntry(string contentFile)
            {
                string entryId = GetFileEntryId(contentFile); // The destination file, no path
                using (System.IO.FileStream source = new System.IO.FileStream(contentFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    return AddEntry(entryId, source);
                }
            }

            /// <summary>
            /// The string is stored as UTF-8 bytes.
            /// </summary>
            public bool AddEntry(string entryId, string content)
            {
                using (System.IO.Stream source = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
                {
                    return AddEntry(entryId, source);
                }
            }

            /// <summary>
            /// Writes the whole stream from its current position with the current compression
            /// settings, using an empty password when Password is null. The entry stream is closed
            /// by the using before EndUpdate applies the batched change.
            /// </summary>
            public bool AddEntry(string entryId, System.IO.Stream contentStream)
            {
                _zipArchive.BeginUpdate();
                AbstractFile destFile = _zipArchive.CreateFile(entryId, true);
                ZippedFile zippedFile = destFile as ZippedFile;
                if (zippedFile == null)
                    return false;

                using (System.IO.Stream strm = zippedFile.OpenWrite(true, _compressionMethod, _compressionLevel, Password ?? string.Empty))
                {
                    contentStream.CopyTo(strm);
                }

                _zipArchive.EndUpdate();
                return true;
            }

            /// <summary>
            /// Reads with Password only when it is set. Any failure, including a missing entry or a
            /// wrong password, gives null. The returned stream comes from OpenRead as is and is the
            /// caller's to dispose.
            /// </summary>
            public System.IO.Stream GetEntry(string fileId)
            {
                try
                {
                    string entryId = GetFileEntryId(fileId);
                    AbstractFile file = _zipArchive.GetFile(entryId); // entryids are just the filename with no path
                    ZippedFile zippedFile = file as ZippedFile;
                    if (zippedFile == null)
                        return null;

                    if (string.IsNullOrEmpty(Password))
                        return zippedFile.OpenRead(System.IO.FileShare.Read);

                    return zippedFile.OpenRead(System.IO.FileShare.Read, Password);
                }
                catch (FileSystemInternalException e) { }
                catch (InvalidDecryptionPasswordException e) { }
                catch { }

                return null;
            }

            /// <summary>
            /// Lists item names as the archive stores them, materialized with ToList.
            /// </summary>
            public IEnumerable<string> GetEntryIds()
            {
                return _zipArchive.GetItems(false).Select(item => item.Name).ToList();
            }

            /// <summary>
            /// Queries the archive on every read.
            /// </summary>
            public long EntryCount
            {
                get { return _zipArchive.GetItems(false).Length; }
            }

            public string ZipFile
            {
                get { return _diskFile == null ? null : _diskFile.FullName; }
            }

            public System.IO.Stream ZipStream
            {
                get { throw new System.NotImplementedException(); }
            }
        }

        /// <summary>
        /// Zipper over System.IO.Packaging, where each entry is a package part named "/" plus the
        /// file name. Only the path or stream is kept, and every call opens and disposes its own
        /// Package.
        /// </summary>
        private class ZipPack : IZipper
        {
            static readonly Evrania.Logging.ILog _log = LogFactory.GetLogger<ZipPack>();

            private readonly string _zipFilename;
            private readonly System.IO.Stream _zipStream;
            /// <summary>
            /// Prefix that makes a file name a part URI (PackUriHelper leaves it as it is on every
            /// runtime); its length is also used to strip names in GetEntryIds.
            /// </summary>
            private const string FilePartPrefix = "/";
            /// <summary>
            /// Starts as NotCompressed and is passed to CreatePart for each new part.
            /// </summary>
            private System.IO.Packaging.CompressionOption _compressionLevel;

            private ZipPack()
            {
                EntryCount = 0;
                _compressionLevel = System.IO.Packaging.CompressionOption.NotCompressed;
            }

            /// <summary>
            /// With overwrite set, an existing file is deleted. If the delete fails, the failure is
            /// logged and the old file is then opened and added to.
            /// </summary>
            private ZipPack(string zipFilename, bool overwrite)
                : this()
            {
                if (string.IsNullOrEmpty(zipFilename))
                    throw new System.ArgumentException("zipFilename cannot be null or empty");

                _zipFilename = zipFilename;
                if (overwrite)
                    DeleteFilename(_zipFilename);
            }

            /// <summary>
            /// A null stream becomes a new MemoryStream, which the caller gets back through
            /// ZipStream.
            /// </summary>
            private ZipPack(System.IO.Stream zipStream)
                : this()
            {
                _zipStream = zipStream ?? new System.IO.MemoryStream();
            }

            public string Password { get; set; }

            public ZipperCompressionMethod CompressionMethod { get; set; }

            public ZipperCompressionLevel CompressionLevel
            {
                get
                {
                    switch (_compressionLevel)
                    {
                        case System.IO.Packaging.CompressionOption.Maximum:
                            return ZipperCompressionLevel.Best;
                        case System.IO.Packaging.CompressionOption.Normal:
                            return ZipperCompressionLevel.Normal;
                        case System.IO.Packaging.CompressionOption.SuperFast:
                            return ZipperCompressionLevel.Fast;
                        default:
                            return ZipperCompressionLevel.None;
                    }
                }
                set
                {
                    switch (value)
                    {
                        case ZipperCompressionLevel.Best:
                            _compressionLevel = System.IO.Packaging.CompressionOption.Maximum;
                            break;
                        case ZipperCompressionLevel.Normal:
                            _compressionLevel = System.IO.Packaging.CompressionOption.Normal;
                            break;
                        case ZipperCompressionLevel.Fast:
                            _compressionLevel = System.IO.Packaging.CompressionOption.SuperFast;
                            break;
                        default:
                            _compressionLevel = System.IO.Packaging.CompressionOption.NotCompressed;
                            break;
                    }
                }
            }

            public static IZipper OpenArchive(string zipFilename, bool overwrite = true)
            {
                return new ZipPack(zipFilename, overwrite);
            }

            public static IZipper OpenArchive(System.IO.Stream zipStream = null)
            {
                return new ZipPack(zipStream);
            }

            /// <summary>
            /// A file path takes precedence over a stream. OpenOrCreate creates the package on
            /// first use, so the first AddEntry creates the archive.
            /// </summary>
            private System.IO.Packaging.Package OpenPackage()
            {
                if (_zipFilename != null)
                    return System.IO.Packaging.Package.Open(_zipFilename, System.IO.FileMode.OpenOrCreate);

                if (_zipStream != null)
                    return System.IO.Packaging.Package.Open(_zipStream, System.IO.FileMode.OpenOrCreate);

                throw new System.InvalidOperationException("ZipFilename and ZipStream cannot both be null");
            }

            /// <summary>
            /// The full path is passed as the entry id, and GetZipPartId keeps only the file name.
            /// FileShare.ReadWrite lets other processes keep the file open for writing while it is
            /// copied.
            /// </summary>
            public bool AddEntry(string fileToAdd) // no password allowed.
            {
                if (string.IsNullOrEmpty(fileToAdd) || !System.IO.File.Exists(fileToAdd))
                    return false; // file doesn't exist

                try
                {
                    using (System.IO.FileStream fileStream = new System.IO.FileStream(fileToAdd, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                        return AddEntry(fileToAdd, fileStream);
                }
                catch (System.Exception e)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("ZIPPACK: Unable to add file {0} to the zip package", fileToAdd, e);
                }

                return false;
            }

            /// <summary>
            /// The string is stored as UTF-8 bytes; exceptions, including a null content, are
            /// logged and give false.
            /// </summary>
            public bool AddEntry(string entryId, string content)
            {
                if (string.IsNullOrEmpty(entryId))
                    return false;

                try
                {
                    using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
                        return AddEntry(entryId, memStream);
                }
                catch (System.Exception e)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("ZIPPACK: Unable to add string content to the zip package.  Entry id = {0}", entryId, e);
                }

                return false;
            }

            /// <summary>
            /// Copies the content from its current position into a new part. EntryCount is raised
            /// only after the package has been disposed without error. It therefore counts
            /// successful calls on this instance rather than parts in the archive, and a replaced
            /// part counts again.
            /// </summary>
            public bool AddEntry(string entryId, System.IO.Stream content)
            {
                if (string.IsNullOrEmpty(entryId))
                    return false;

                try
                {
                    // Disposing the package at the end of this using saves the new part to the
                    // file or stream.
                    using (System.IO.Packaging.Package package = OpenPackage())
                    {
                        System.Uri fileId = GetZipPartId(entryId);
                        // Package.CreatePart throws when the part URI is already in use, so an
                        // entry of the same name is replaced by deleting it and then creating it
                        // again.
                        if (package.PartExists(fileId))
                            package.DeletePart(fileId); // Some file systems won't overwrite 

                        // The part is created with an empty content type.
                        System.IO.Packaging.PackagePart part = package.CreatePart(fileId, string.Empty, _compressionLevel);
                        if (part == null)
                            return false;

                        using (System.IO.Stream fileStream = part.GetStream())
                            content.CopyTo(fileStream);
                    }

                    ++EntryCount;
                    return true;
                }
                catch (System.Exception e)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("ZIPPACK: Unable to add Stream content to the zip package.  Entry id = {0}", entryId, e);
                }

                return false;
            }

            /// <summary>
            /// Example: dir\b.txt becomes /b.txt. CreatePartUri rejects names that don't form a
            /// valid part URI; AddEntry logs that error, while GetEntry lets it through.
            /// </summary>
            private static System.Uri GetZipPartId(string filename) // returns the zip mini filename
            {
                string relativeUrl = FilePartPrefix + System.IO.Path.GetFileName(filename); // "/filename"
                return System.IO.Packaging.PackUriHelper.CreatePartUri(new System.Uri(relativeUrl, System.UriKind.Relative));
            }

            /// <summary>
            /// The part is copied into a MemoryStream rewound to 0, because the package and its
            /// part stream are closed on return. Unlike AddEntry, package errors are not caught
            /// here.
            /// </summary>
            public System.IO.Stream GetEntry(string entryId)
            {
                if (string.IsNullOrEmpty(entryId))
                    return null;

                using (System.IO.Packaging.Package package = OpenPackage())
                {
                    System.Uri osDependentFilename = GetZipPartId(entryId);
                    if (!package.PartExists(osDependentFilename))
                        return null;

                    System.IO.Packaging.PackagePart part = package.GetPart(osDependentFilename);
                    using (System.IO.Stream fileInZip = part.GetStream())
                    {
                        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                        fileInZip.CopyTo(memStream);
                        memStream.Position = 0;
                        return memStream;
                    }
                }
            }

            /// <summary>
            /// ToList runs the Select before the package is disposed; a lazy sequence would be read
            /// after the package was closed.
            /// </summary>
            public IEnumerable<string> GetEntryIds()
            {
                using (System.IO.Packaging.Package package = OpenPackage())
                {
                    IEnumerable<System.IO.Packaging.PackagePart> files = package.GetParts();                   
                    // Removes the prefix, the leading "/" of a part URI, so "/b.txt" becomes "b.txt".
                    return files.Select(part => part.Uri.OriginalString.Remove(0, FilePartPrefix.Length)).ToList();
                }
            }

            /// <summary>
            /// A failed delete is logged and swallowed, so the constructor still succeeds.
            /// </summary>
            private void DeleteFilename(string filename)
            {
                if (!string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename))
                {
                    try
                    {
                        System.IO.File.Delete(filename);
                    }
                    catch (System.Exception e)
                    {
                        if (_log.IsErrorEnabled)
                            _log.Error("ZIPPACK: Unable to delete file {0}", filename, e);
                    }
                }
            }

            /// <summary>
            /// Starts at 0 for every instance, including one opened on an existing archive.
            /// </summary>
            public long EntryCount { get; private set; }

            public string ZipFile
            {
                get { return _zipFilename; }
            }

            public System.IO.Stream ZipStream
            {
                get { return _zipStream; }
            }
        }

        /// <summary>
        /// Zipper over SharpZipLib; it reads any zip file, also those without the packaging content
        /// types ZipPack needs. Each call opens and closes the archive, as ZipPack does.
        /// </summary>
        private class SharpZipPack : IZipper
        {
            static readonly Evrania.Logging.ILog _log = LogFactory.GetLogger<SharpZipPack>();

            private readonly string _zipFilename;
            private readonly System.IO.Stream _zipStream;

            /// <summary>
            /// Defaults to Deflate at Normal level, so GetMethod deflates until a caller sets None.
            /// </summary>
            private SharpZipPack()
            {
                CompressionMethod = ZipperCompressionMethod.Deflate;
                CompressionLevel = ZipperCompressionLevel.Normal;
            }

            /// <summary>
            /// Unlike ZipPack, a failed delete of the old file propagates out of the constructor.
            /// </summary>
            private SharpZipPack(string zipFilename, bool overwrite)
                : this()
            {
                if (string.IsNullOrEmpty(zipFilename))
                    throw new System.ArgumentException("zipFilename cannot be null or empty");

                _zipFilename = zipFilename;
                if (overwrite && System.IO.File.Exists(_zipFilename))
                    System.IO.File.Delete(_zipFilename);
            }

            private SharpZipPack(System.IO.Stream zipStream)
                : this()
            {
                // A null stream becomes a new MemoryStream, which the caller reads back through
                // ZipStream.
                _zipStream = zipStream ?? new System.IO.MemoryStream();
            }

            public static IZipper OpenArchive(string zipFilename, bool overwrite = true)
            {
                return new SharpZipPack(zipFilename, overwrite);
            }

            public static IZipper OpenArchive(System.IO.Stream zipStream = null)
            {
                return new SharpZipPack(zipStream);
            }

            public string Password { get; set; }

            public ZipperCompressionMethod CompressionMethod { get; set; }

            public ZipperCompressionLevel CompressionLevel { get; set; }

            /// <summary>
            /// Opens the archive; with create set, a missing or empty one is made new, otherwise
            /// null is returned for it.
            /// </summary>
            private ICSharpCode.SharpZipLib.Zip.ZipFile OpenZip(bool create)
            {
                ICSharpCode.SharpZipLib.Zip.ZipFile zip;
                if (_zipFilename != null)
                {
                    if (System.IO.File.Exists(_zipFilename))
                        zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(_zipFilename);
                    else if (create)
                        zip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(_zipFilename);
                    else
                        return null;
                }
                else if (_zipStream.Length > 0)
                {
                    // An earlier write may have left the stream at its end, so reading the archive
                    // starts again from position 0.
                    _zipStream.Position = 0;
                    // Passing true leaves the caller's stream open when the ZipFile is disposed.
                    zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(_zipStream, true);
                }
                else if (create)
                {
                    // An empty stream gets a fresh archive; IsStreamOwner false keeps the caller's
                    // stream open after dispose.
                    zip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(_zipStream);
                    zip.IsStreamOwner = false;
                }
                else
                    return null;

                // The password is applied only when set, so an empty Password leaves the library
                // default.
                if (!string.IsNullOrEmpty(Password))
                    zip.Password = Password;
                return zip;
            }

            /// <summary>
            /// The entry name is the file name; FileShare.ReadWrite tolerates other processes
            /// writing the file.
            /// </summary>
            public bool AddEntry(string contentFile)
            {
                if (string.IsNullOrEmpty(contentFile) || !System.IO.File.Exists(contentFile))
                    return false;

                try
                {
                    using (System.IO.FileStream fileStream = new System.IO.FileStream(contentFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                        return AddEntry(System.IO.Path.GetFileName(contentFile), fileStream);
                }
                catch (System.Exception e)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("SHARPZIP: Unable to add file {0} to the zip archive", contentFile, e);
                }

                return false;
            }

            /// <summary>
            /// There is no try block here, so a null content throws ArgumentNullException from
            /// GetBytes instead of returning false.
            /// </summary>
            public bool AddEntry(string entryId, string content)
            {
                if (string.IsNullOrEmpty(entryId))
                    return false;

                using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
                    return AddEntry(entryId, memStream);
            }

            /// <summary>
            /// A stream archive is updated in place; a file archive is rewritten through a temporary
            /// file. An entry of the same name is replaced.
            /// </summary>
            public bool AddEntry(string entryId, System.IO.Stream content)
            {
                if (string.IsNullOrEmpty(entryId))
                    return false;

                try
                {
                    // OpenZip(true) always returns an archive, creating it when it is missing.
                    using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = OpenZip(true))
                    {
                        if (_zipFilename == null)
                            zip.BeginUpdate(new ICSharpCode.SharpZipLib.Zip.MemoryArchiveStorage(ICSharpCode.SharpZipLib.Zip.FileUpdateMode.Direct));
                        else
                            zip.BeginUpdate();

                        // EntrySource hands over the caller's stream, which SharpZipLib reads
                        // during CommitUpdate, so the stream must stay open and positioned until
                        // this call returns.
                        zip.Add(new EntrySource(content), System.IO.Path.GetFileName(entryId), GetMethod());
                        zip.CommitUpdate();
                    }

                    return true;
                }
                catch (System.Exception e)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("SHARPZIP: Unable to add Stream content to the zip archive.  Entry id = {0}", entryId, e);
                }

                return false;
            }

            /// <summary>
            /// Only stored and deflated entries are written; the other methods deflate.
            /// </summary>
            private ICSharpCode.SharpZipLib.Zip.CompressionMethod GetMethod()
            {
                // Example: Deflate with level None gives Stored, and bzip2 with level Fast gives
                // Deflated.
                return CompressionMethod == ZipperCompressionMethod.None || CompressionLevel == ZipperCompressionLevel.None
                    ? ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored
                    : ICSharpCode.SharpZipLib.Zip.CompressionMethod.Deflated;
            }

            /// <summary>
            /// The entry is copied into memory, so the stream outlives the closed archive. A missing
            /// entry, a wrong password or a broken archive give null.
            /// </summary>
            public System.IO.Stream GetEntry(string entryId)
            {
                if (string.IsNullOrEmpty(entryId))
                    return null;

                try
                {
                    using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = OpenZip(false))
                    {
                        // OpenZip(false) is null for a missing file or an empty stream; zip?.
                        // turns that into a null entry, and using accepts a null resource.
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = zip?.GetEntry(System.IO.Path.GetFileName(entryId));
                        if (entry == null)
                            return null;

                        using (System.IO.Stream fileInZip = zip.GetInputStream(entry))
                        {
                            System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                            fileInZip.CopyTo(memStream);
                            memStream.Position = 0;
                            return memStream;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("SHARPZIP: Unable to read entry {0} from the zip archive", entryId, e);
                }

                return null;
            }

            /// <summary>
            /// Lists file entries only, skipping directory entries, with names as stored; a missing
            /// archive gives an empty list. ToList runs before the archive is disposed.
            /// </summary>
            public IEnumerable<string> GetEntryIds()
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = OpenZip(false))
                {
                    if (zip == null)
                        return new List<string>();

                    return zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Where(entry => entry.IsFile).Select(entry => entry.Name).ToList();
                }
            }

            /// <summary>
            /// Opens and reads the archive on every read.
            /// </summary>
            public long EntryCount
            {
                get { return GetEntryIds().Count(); }
            }

            public string ZipFile
            {
                get { return _zipFilename; }
            }

            public System.IO.Stream ZipStream
            {
                get { return _zipStream; }
            }

            /// <summary>
            /// Hands the content stream to SharpZipLib when the update is committed.
            /// </summary>
            private class EntrySource : ICSharpCode.SharpZipLib.Zip.IStaticDataSource
            {
                private readonly System.IO.Stream _content;

                public EntrySource(System.IO.Stream content)
                {
                    _content = content;
                }

                /// <summary>
                /// Returns the same stream without rewinding, so the entry gets the data from the
                /// stream's current position.
                /// </summary>
                public System.IO.Stream GetSource()
                {
                    return _content;
                }
            }
        }
    }
}
