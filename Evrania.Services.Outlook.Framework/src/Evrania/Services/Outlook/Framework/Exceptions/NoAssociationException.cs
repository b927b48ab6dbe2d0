/*
 * Signals that no application could be found to open a file. The constructor that takes a native
 * error code stores that code and builds DisplayMessage from localized resource strings, choosing
 * between them by whether the file name yields an extension. The other constructors leave
 * DisplayMessage empty and NativeErrorCode at zero.
 */
using System;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.Framework.Exceptions
{
    public class NoAssociationException : Exception
    {
        private string displayMessage = string.Empty;

        public NoAssociationException()
        {
        }

        /// <summary>
        /// Chains to the message-and-inner constructor with an empty message, so the readable text
        /// is carried only by DisplayMessage.
        /// </summary>
        public NoAssociationException(int nativeErrorCode, string fileName, Exception innerException)
            : this(String.Empty, innerException)
        {
            NativeErrorCode = nativeErrorCode;
            FormatErrorMessage(fileName);
        }

        public NoAssociationException(string message)
            : base(message)
        {
        }

        public NoAssociationException(string message, Exception inner) : base(message, inner)
        {
        }

        private void FormatErrorMessage(string fileName)
        {
            // A null or blank file name leaves DisplayMessage empty.
            if (string.IsNullOrWhiteSpace(fileName)) return;
            var extension = FileUtils.GetSafeFilenameExtension(fileName);
            // When an extension is found, the typed message is used with the extension inserted;
            // otherwise the generic message is used.
            if (!string.IsNullOrWhiteSpace(extension)) displayMessage = string.Format(Assets.Resources.CouldNotFindAnApplicationToOpenFileOfType, extension);
            else displayMessage = Assets.Resources.CouldNotFindAnApplicationToOpenTheFile;
        }

        public string DisplayMessage
        {
            get { return displayMessage; }
        }

        public int NativeErrorCode { get; protected set; }
    }
}
