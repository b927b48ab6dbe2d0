/*
 * Exception for an attachment whose file is zero bytes. Its display message appends the stored
 * file name directly to the resource text, adding no separator.
 */
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.AddIn.Exceptions
{
    public class AddinZeroByteFileException : AddinException
    {
        private readonly string _filename;

        public AddinZeroByteFileException(string filename)
        {
            _filename = filename;
        }

        public override string DisplayMessage
        {
            get
            {
                return Resources.UnableToAddAttachmentAsTheFileSizeIsZeroBytesFile + _filename;
            }
        }
    }
}
