/*
 * A decoration that ignores the stream it is handed and opens the named file instead. For writing
 * the file is created with write-only access; for reading it is opened read-only. The file stream
 * is kept so it can be flushed and closed later.
 */
using System;
using System.IO;

namespace Evrania.Services.Persistence.Decoration
{
    public class FileDecoration : IDecoration, IDisposable
    {
        Stream _stream;
        readonly string _fileName;

        public FileDecoration(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");
            _fileName = fileName;
        }

        public Stream Decorate(Stream s, bool forWriting)
        {
            // Each call replaces _stream, so only the most recently opened file is flushed or
            // disposed by this object.
            _stream = new FileStream(_fileName,
                forWriting ? FileMode.Create : FileMode.Open,
                forWriting ? FileAccess.Write : FileAccess.Read);
            return _stream;
        }

        public void Flush()
        {
            if (_stream != null)
                _stream.Flush();
        }


        public void Dispose()
        {
            if (_stream != null)
            {
                _stream.Close();
                _stream.Dispose();
            }
        }
    }
}
