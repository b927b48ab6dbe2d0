/*
 * A snapshot of an outbox item's entry ID, subject and creation time.
 */
using System;
using Evrania.Services.Outlook.Framework.OOM;

namespace Evrania.Services.Outlook.Framework.Model {
    public class QueuedOutboxItem {
        public string EntryId { get; set; }
        public string Subject { get; set; }
        public DateTime CreatedTime { get; set; }
        public bool IsLocked { get; set; }

        public QueuedOutboxItem(string entryId, string subject, DateTime createdTime) {
            EntryId = entryId;
            Subject = subject;
            CreatedTime = createdTime;
        }

        /// <summary>
        /// Copies the three values from the SafeMailItem at call time. IsLocked stays false because
        /// neither path sets it.
        /// </summary>
        public static QueuedOutboxItem NewItem(SafeMailItem smi) {
            return new QueuedOutboxItem(smi.EntryId, smi.Subject, smi.CreatedTime);
        }
    }
}
