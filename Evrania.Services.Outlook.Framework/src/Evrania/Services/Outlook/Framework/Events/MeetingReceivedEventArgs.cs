using System;

using Evrania.Services.Outlook.Framework.OOM;

namespace Evrania.Services.Outlook.Framework.Events
{
    /// <summary>
    /// EventArgs for Meeting Items events.
    /// </summary>
    public class MeetingReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="SafeMeetingItem"/> object this event relates to.  This will be the inspected object.
        /// </summary>
        public SafeMeetingItem MeetingItem { get; private set; }

        /// <summary>
        /// Initialise a new instance of <seealso cref="MeetingReceivedEventArgs"/>.
        /// </summary>
        /// <param name="item">A <see cref="SafeMeetingItem"/> that relates to the event.</param>
        public MeetingReceivedEventArgs(SafeMeetingItem item)
        {
            // The item is stored as given, and a null is not rejected.
            MeetingItem = item;
        }
    }
}
