// Stand-in for Xceed FileSystem (Xceed.FileSystem): the file objects 002 XceedPack hands to a ZipArchive (DiskFile
// for a path, StreamFile for a stream), the items a ZipArchive lists, and FileSystemInternalException.
namespace Xceed.FileSystem
{
    using System;
    using System.IO;

    public abstract class FileSystemItem
    {
        public abstract string Name { get; }

        public abstract string FullName { get; }
    }

    public abstract class AbstractFile : FileSystemItem
    {
    }

    /// <summary>
    /// A file on disk.
    /// </summary>
    public class DiskFile : AbstractFile
    {
        private readonly string _fullName;

        public DiskFile(string fileName)
        {
            _fullName = Path.GetFullPath(fileName);
        }

        public override string Name
        {
            get { return Path.GetFileName(_fullName); }
        }

        public override string FullName
        {
            get { return _fullName; }
        }
    }

    /// <summary>
    /// A file held in a stream; it has no name.
    /// </summary>
    public class StreamFile : AbstractFile
    {
        public StreamFile(Stream stream)
        {
            Stream = stream;
        }

        internal Stream Stream { get; private set; }

        public override string Name
        {
            get { return string.Empty; }
        }

        public override string FullName
        {
            get { return string.Empty; }
        }
    }

    public class FileSystemInternalException : Exception
    {
        public FileSystemInternalException(string message)
            : base(message)
        {
        }
    }
}
