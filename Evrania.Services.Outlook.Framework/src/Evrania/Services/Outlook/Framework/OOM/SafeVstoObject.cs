using System;
using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.Framework.OOM {
    /// <summary>
    /// Base wrapper that releases one COM object on dispose unless release was suppressed.
    /// </summary>
    public abstract class SafeVstoObject : IDisposable {
        private object _original;
        private bool _suppressRelease;

        protected SafeVstoObject(object obj, bool suppressRelease) {
            _original = obj;
            _suppressRelease = suppressRelease;
        }

        public virtual object UnsafeItem {
            get { return _original; }
        }

        public virtual bool IsValid {
            get {
                return _original != null;
            }
        }

        public virtual void Dispose() {
            if(_original != null && !_suppressRelease) {
                ComObj<object>.SafeRelease(_original);
                _original = null;
            }
        }

        /// <summary>
        /// Forces release of the current object even when suppressed, then restores the suppress
        /// setting for the new one.
        /// </summary>
        protected void Reassign(object newObj) {
            var suppressRelease = _suppressRelease;
            _suppressRelease = false;
            Dispose();
            _original = newObj;
            _suppressRelease = suppressRelease;
        }

        /// <summary>
        /// Suppress/disable the actual release of the COM object this class is wrapping. Required when passing the COM object to another function that decides when to release the object.
        /// </summary>
        public void SuppressRelease() {
            _suppressRelease = true;
        }
    }
}
