/*
 * Carries the arguments of an action-manager event: the parent source object, whether to schedule
 * execution, whether to activate a form, and an event ID. Only MessageFeedbackReceived can be
 * changed after construction.
 */
using System;
using Evrania.Services.Outlook.Extension;
using OfficeInterop = Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Ttp
{
    public class TtpActionEventManagerEventArgs : EventArgs, IActionEventManagerArgs
    {
        public bool ScheduleForExecution { get; }
        public object ItemParentSource { get; }
        public bool ActivateForm { get; }

        /// <summary>
        /// This is the only settable property, so a handler can mark feedback as received on an
        /// instance that has already been raised.
        /// </summary>
        public bool MessageFeedbackReceived { get; set; }

        public int EventId { get; }

        public TtpActionEventManagerEventArgs(object itemParentSource, bool scheduleForExecution, int eventId, bool activateForm = false, bool messageFeedbackReceived = false)
        {
            ItemParentSource = itemParentSource;
            ActivateForm = activateForm;
            ScheduleForExecution = scheduleForExecution;
            EventId = eventId;
            MessageFeedbackReceived = messageFeedbackReceived;
        }

        /// <summary>
        /// Only EventId is compared. Two nulls compare equal because both sides become null; one
        /// null and one non-null compare unequal.
        /// </summary>
        public bool Equals(TtpActionEventManagerEventArgs x, TtpActionEventManagerEventArgs y)
        {
            return x?.EventId == y?.EventId;
        }

        /// <summary>
        /// This returns the instance's own GetHashCode and does not use EventId.
        /// </summary>
        public int GetHashCode(TtpActionEventManagerEventArgs obj)
        {
            return obj.GetHashCode();
        }
    }
}
