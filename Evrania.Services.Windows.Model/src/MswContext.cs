using System;
using System.Globalization;
using System.Threading;

namespace Evrania.Services.Windows.Model {
    // This class is a replacement for ApiContext in its puspose of providing the current session (for the MSW).

    // For now, this class serves a secondary purpose of remembering whether we're member of a domain (null means that we have not checked yet).

    internal class MswContext : TlsContext<MswContext> {
        /// <summary>
        /// Log tag of the data (persistence) layer.
        /// </summary>
        public const string DataTag = "DATA";

        /// <summary>
        /// Disposing restores the previous context through the base class and the UI culture saved
        /// at construction, so a context should be disposed on the thread that created it.
        /// </summary>
        private readonly ClientSessionId _sessionId;
        private readonly CultureInfo _oldUiCulture;

        // this constructor is for UI threads cloning a context from another UI shell into this one.
        public MswContext(ClientSessionId sessionId, CultureInfo uiCulture)
            : this(sessionId) {
            // Runs after the chained constructor has saved the old UI culture, so Dispose puts
            // back the culture that was in effect before this one was set. A null culture falls
            // back to the installed one.
            Thread.CurrentThread.CurrentUICulture = uiCulture ?? CultureInfo.InstalledUICulture;
        }

        // this constructor clones a client context (for example, when some other facet of a client wants to use the context as well).
        public MswContext(MswContext clone) {
            if (clone == null)
                throw new ArgumentNullException("clone");

            if (clone.SessionId == null)
                throw new ArgumentNullException("clone.sessionId");

            // Becomes the thread's current context at once. The base constructor has already
            // remembered the context it replaces.
            Current = this;
            _sessionId = clone._sessionId;
            IsInDomain = clone.IsInDomain;
            _oldUiCulture = Thread.CurrentThread.CurrentUICulture;
        }

        // this constructor is for the client facet (like Login form or taskbar program).
        public MswContext(ClientSessionId sessionId) {
            if (sessionId == null)
                throw new ArgumentNullException("sessionId");

            // The base constructor captured the prior context before this assignment, so nested
            // contexts unwind in reverse order on Dispose.
            Current = this;
            _sessionId = sessionId;
            _oldUiCulture = Thread.CurrentThread.CurrentUICulture;
        }

        public ClientSessionId SessionId {
            get {
                return _sessionId;
            }
        }

        // contract: the caller sets this property (only) if it knows, for sure, whether we are or not in a domain. Otherwise, it should not set it at all.
        // this way, the property getter knows for sure whether the value was set or not using the nullable value; and callers can check that it once per session (only).
        public bool? IsInDomain {
            get;
            set;
        }

        public override void Dispose() {
            base.Dispose();

            // Culture is restored after the thread slot so both go back to their state before
            // construction.
            Thread.CurrentThread.CurrentUICulture = _oldUiCulture;
        }
    }
}
