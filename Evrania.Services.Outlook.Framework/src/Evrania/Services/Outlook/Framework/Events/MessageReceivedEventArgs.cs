using System;

using Evrania.Services.Outlook.Framework.OOM;

namespace Evrania.Services.Outlook.Framework.Events
{
    /// <summary>
    /// EventArgs for MailItems events.
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="SafeMailItem"/> object this event relates to.  This will be the inspected object.
        /// </summary>
        public SafeMailItem MailItem { get; private set; }

        /// <summary>
        /// Initialise a new instance of <seealso cref="MessageReceivedEventArgs"/>.
        /// </summary>
        /// <param name="item">A <see cref="SafeMailItem"/> that relates to the event.</param>
        public MessageReceivedEventArgs(SafeMailItem item)
        {
            // The item is stored as given, and a null is not rejected.
            MailItem = item;
        }
    }
}
