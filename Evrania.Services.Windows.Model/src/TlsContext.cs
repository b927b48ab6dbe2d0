using System;
using System.Threading;

namespace Evrania.Services.Windows.Model {
    // Context preservation class for contexts stored in a thread's local storage   
    internal class TlsContext<T> : IDisposable where T : class {
        // this class provides the following capabilities per subclass T:
        //    - CurrentContext, which allows getting and setting the "current" context for T in its tls slot
        //    - pushing/resetting a context into the subclass (with restore on Dispose)

        private static readonly string SlotName;

        /// <summary>
        /// The context that was current when this one was built. Dispose puts it back, so nested
        /// contexts on one thread form a stack.
        /// </summary>
        private readonly T _oldContext;

        static TlsContext() {
            // One named slot per closed type T, so the contexts of different subclasses never
            // overwrite one another.
            SlotName = string.Format("TlsSlotOf{0}", typeof (T));
        }

        protected TlsContext() {
            _oldContext = Current;
        }

        public static T Current {
            get {
                var slot = Thread.GetNamedDataSlot(SlotName);
                var data = Thread.GetData(slot);
                // Returns null on a thread where nothing has been set yet.
                return data as T;
            }
            protected set {
                var slot = Thread.GetNamedDataSlot(SlotName);
                Thread.SetData(slot, value);
            }
        }
        public virtual void Dispose() {
            Current = _oldContext;
        }
    }
}
