using System;

namespace Evrania.Services.Windows.Client
{
    /// <summary>
    /// Busy changed event arguments
    /// </summary>
    public class ClientBusyEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a value indicating whether service activity changed to busy (when true) or idle (when false)
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientBusyEventArgs"/> class.
        /// </summary>
        /// <param name="isBusy">if set to <c>true</c> service is busy.</param>
        public ClientBusyEventArgs(bool isBusy)
        {
            // True when the count of running calls rises from zero, false when it drops back to
            // zero.
            IsBusy = isBusy;
        }
    }

    /// <summary>
    /// Error event arguments
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error exception
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorEventArgs"/> class.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public ErrorEventArgs(Exception ex)
        {
            // May be any exception raised by an intercepted service call other than
            // EndpointNotFoundException.
            Error = ex;
        }
    }
}
