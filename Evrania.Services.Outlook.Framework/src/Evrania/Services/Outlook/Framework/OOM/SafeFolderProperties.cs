/*
 * Exposes a folder's visibility by reading and writing the MAPI hidden attribute through a
 * SafePropertyAccessor that Dispose releases.
 */
using System;

using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.Framework.OOM
{
    using Evrania.Logging;

    public class SafeFolderProperties : IDisposable
    {
        private readonly SafePropertyAccessor _safePropertyAccessor;
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SafeFolderProperties));
        public SafeFolderProperties(object unsafeItem)
        {
            _safePropertyAccessor = new SafePropertyAccessor(unsafeItem);
        }

        public bool Visible
        {
            get
            {
                // Visible is the inverse of PR_ATTR_HIDDEN: a stored true means hidden, and the
                // setter writes the negated value.
                bool isHidden = _safePropertyAccessor.GetProperty<bool>(MapiTags.PR_ATTR_HIDDEN);
                return !isHidden;
            }
            set => _safePropertyAccessor.SetProperty(MapiTags.PR_ATTR_HIDDEN, !value);
        }

        public void Dispose()
        {
            _safePropertyAccessor.Dispose();
        }
    }
}
