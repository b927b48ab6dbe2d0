/*
 * Wraps an attachment COM object in a SafePropertyAccessor and reads or writes a few MAPI
 * attachment properties through it. The accessor is created in the constructor and released in
 * Dispose, so an instance belongs in a using block.
 */
using System;

using System.Collections.Generic;

using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.Framework.OOM
{
    public class SafeAttachmentProperties: IDisposable
    {
        private readonly SafePropertyAccessor _safePropertyAccessor;
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SafeAttachmentProperties));

        public SafeAttachmentProperties(object unsafeItem)
        {
            _safePropertyAccessor = new SafePropertyAccessor(unsafeItem);
        }

        public bool DeleteProperty(long propertyTag)
        {
            return _safePropertyAccessor.DeleteProperty(propertyTag);
        }

        /// <summary>
        /// Both filename tags are read in one batch. The method returns false only when the
        /// accessor returns null for the whole batch, and it does not inspect the individual
        /// filename values.
        /// </summary>
        public bool VerifyAttachmentFilename()
        {
            List<long> tags = new List<long>(2) { MapiTags.PR_ATTACH_FILENAME_A, MapiTags.PR_ATTACH_LONG_FILENAME_A };
            object[] filenames = _safePropertyAccessor.GetProperties(tags);

            if (filenames == null)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("The attachment properties PR_ATTACH_FILENAME_A and PR_ATTACH_LONG_FILENAME_A do not contain the attachment name.");
                }
                return false;
            }

            return true;
        }

        public string ContentId
        {
            get
            {
                return _safePropertyAccessor.GetProperty<string>(MapiTags.PR_ATTACH_CONTENT_ID_A);
            }
            // A null value is written as an empty string, so clearing the content ID stores an
            // empty property and null is never passed to the accessor.
            set => _safePropertyAccessor.SetProperty(MapiTags.PR_ATTACH_CONTENT_ID_A, value ?? string.Empty);
        }

        public string ContentType
        {
            get
            {
                return _safePropertyAccessor.GetProperty<string>(MapiTags.PR_ATTACH_MIME_TAG_A);
            }
            set => _safePropertyAccessor.SetProperty(MapiTags.PR_ATTACH_MIME_TAG_A, value ?? string.Empty);
        }

        public void Dispose()
        {
            _safePropertyAccessor.Dispose();
        }
    }
}
