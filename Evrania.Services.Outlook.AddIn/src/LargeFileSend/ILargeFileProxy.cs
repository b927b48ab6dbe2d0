using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    /// <summary>
    /// A large file standing in a mail item as a small backing file that describes it.
    /// </summary>
    public interface ILargeFileProxy
    {
        LargeFileAttachmentInfo Info { get; set; }

        /// <summary>
        /// Writes the backing file (in the temp folder) and returns its path.
        /// </summary>
        string CreateBackingFile();
    }
}
