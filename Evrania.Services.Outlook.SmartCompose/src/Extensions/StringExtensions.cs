using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Evrania.Logging;

namespace Evrania.Services.Outlook.SmartCompose.Extensions
{
    /// <summary>
    /// File names and downloaded files as Smart Compose handles them.
    /// </summary>
    public static class StringExtensions
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(StringExtensions));

        /// <summary>
        /// The extension of the file name, lower case and without its dot ("report.PDF" gives "pdf"); empty when there
        /// is none.
        /// </summary>
        public static string GetFileExtension(this string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return string.Empty;
            }

            return Path.GetExtension(fileName.RemoveIllegalFileCharacters()).TrimStart('.').ToLowerInvariant();
        }

        /// <summary>
        /// Whether the file is a plain text file (".txt"), whose text can go into a message body.
        /// </summary>
        public static bool IsTextFile(this string fileName)
        {
            return fileName.GetFileExtension() == "txt";
        }

        /// <summary>
        /// Whether two texts are the same, ignoring case; null and empty count as the same.
        /// </summary>
        public static bool IsEqualTo(this string text, string other)
        {
            return string.Equals(text ?? string.Empty, other ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Opens the file in the program the system has for its kind.
        /// </summary>
        public static void Open(this string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to open file. {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Asks the user for a folder and copies the file there (replacing a file of that name); returns the copy's
        /// path, or null when the user cancels or the file is not there.
        /// </summary>
        public static string SaveToFolder(this string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                return null;
            }

            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                var targetPath = Path.Combine(folderBrowserDialog.SelectedPath, Path.GetFileName(path));
                File.Copy(path, targetPath, true);
                return targetPath;
            }
        }
    }
}
