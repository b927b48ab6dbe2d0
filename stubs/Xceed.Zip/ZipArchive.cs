// Stand-in for Xceed Zip's ZipArchive and ZippedFile (Xceed.Zip): the archive 002 XceedPack adds entries to and
// reads them from (BeginUpdate/EndUpdate, CreateFile, GetFile, GetItems; ZippedFile.OpenWrite/OpenRead), and the
// InvalidDecryptionPasswordException it catches. Each is a licensed operation: with no valid licence key, each
// fails with the LicenseException the unlicensed library raises.
namespace Xceed.Zip
{
    using System;
    using System.IO;

    using Xceed.Compression;
    using Xceed.FileSystem;

    public class ZipArchive
    {
        public ZipArchive(AbstractFile zipFile)
        {
            Licenser.Demand(this);
        }

        public void BeginUpdate()
        {
            Licenser.Demand(this);
        }

        public void EndUpdate()
        {
            Licenser.Demand(this);
        }

        public AbstractFile CreateFile(string name, bool overwrite)
        {
            Licenser.Demand(this);
            return null;
        }

        public AbstractFile GetFile(string name)
        {
            Licenser.Demand(this);
            return null;
        }

        public FileSystemItem[] GetItems(bool recursive)
        {
            Licenser.Demand(this);
            return null;
        }
    }

    /// <summary>
    /// A file inside a zip archive; only a ZipArchive makes one.
    /// </summary>
    public class ZippedFile : AbstractFile
    {
        internal ZippedFile()
        {
            Licenser.Demand(this);
        }

        public override string Name
        {
            get { return null; }
        }

        public override string FullName
        {
            get { return null; }
        }

        public Stream OpenWrite(bool overwrite, CompressionMethod method, CompressionLevel level, string encryptionPassword)
        {
            Licenser.Demand(this);
            return null;
        }

        public Stream OpenRead(FileShare share)
        {
            Licenser.Demand(this);
            return null;
        }

        public Stream OpenRead(FileShare share, string decryptionPassword)
        {
            Licenser.Demand(this);
            return null;
        }
    }

    public class InvalidDecryptionPasswordException : Exception
    {
        public InvalidDecryptionPasswordException(string message)
            : base(message)
        {
        }
    }
}
