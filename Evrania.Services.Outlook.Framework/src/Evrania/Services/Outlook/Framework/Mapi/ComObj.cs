using System;
using System.Runtime.InteropServices;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Framework.Mapi {
    /// <summary>
    /// A resource protection class for Com objects. 
    /// This class provides immediate releasing of unmanaged resources as soon as the resource is no longer needed.
    /// The garbage collector is triggered automatically if the com object is destroyed.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ComObj<T> : IDisposable where T : class {
        private static readonly ILog log = Log.Default.GetLogger<ComObj<T>>();

        private readonly T _obj;

        private readonly bool _garbageCollectInDispose;

        private bool _release = true;

        /// <summary>
        /// An object that is not a T is released at once and the wrapper stays invalid.
        /// </summary>
        public ComObj(object obj, bool garbageCollectInDispose = true) {
            _obj = obj as T;
            _garbageCollectInDispose = garbageCollectInDispose;

            if(_obj == null) {
                SafeRelease(obj);
            }
        }

        public void Dispose() {
            if(_release) {
                SafeRelease(_obj, _garbageCollectInDispose);
            }
        }

        public T Value {
            get { return _obj; }
        }

        public bool IsValid {
            get { return _obj != null; }
        }

        /// <summary>
        /// Suppress/disable the actual cleanup in this class.
        /// </summary>
        public void SuppressRelease() {
            _release = false;
        }

        /// <summary>
        /// Returns the remaining reference count, or -1 for null or on failure; errors are logged,
        /// not thrown.
        /// </summary>
        public static int SafeRelease(object obj, bool garbageCollect = true) {
            var refCount = -1;

            if(obj == null) {
                return refCount;
            }

            try {
                refCount = Marshal.ReleaseComObject(obj);
                obj = null;
                if(garbageCollect) {
                    // Forced collection is optimized and non-blocking, so the runtime may skip it.
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized, false);
                }
            } catch(Exception ex) {
                if(log.IsErrorEnabled) {
                    log.Error("Unable to release COM Object.", ex);
                }
            }


            return refCount;
        }
    }
}
