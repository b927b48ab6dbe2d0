using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// File names of archived attachments as Smart Compose saves them.
    /// </summary>
    public static class FileNameExtensions
    {
        /// <summary>
        /// The file name without the characters a file name may not hold (the extension's FileUtils.SafeFileName).
        /// </summary>
        public static string RemoveIllegalFileCharacters(this string fileName)
        {
            return FileUtils.SafeFileName(fileName);
        }
    }
}
