/*
 * Polls the profile's Outbox on a timer and sends each eligible mail item through ServiceAgent,
 * then moves it to Sent Items. Each tick of ScanAndNotify disables the timer and scans the folder,
 * converting meeting items first on Outlook 2013 and later. It then filters items by the
 * per-entry-ID failure counts in _ignoreMap, sends them one at a time and raises count-change
 * events, and re-arms the timer only if the monitor is still enabled. A send uploads attachments,
 * builds headers and recipients, calls SendMail and stamps the result on the item; MarkSubmitted
 * then relocates and rebuilds it in Sent Items. Cloud communication failures slow the polling
 * interval instead of counting against the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.IO;
using System.Runtime.InteropServices;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.Model;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Framework
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class OutboxMonitor : IDisposable
    {
        private readonly OutlookProfile _profile;
        /// <summary>
        /// Null means no message-class filter: every class passes ShouldSend's class check.
        /// </summary>
        private readonly String[] _allowedMapiClasses;
        /// <summary>
        /// An entry is skipped once its failure count exceeds this, so an item is tried at counts
        /// 0, 1, 2 and 3, four attempts in all.
        /// </summary>
        private const int MaxRetries = 3;
        private const string LogPrefix = "CONT";

        /// <summary>
        /// Last values reported through the count-change events. Re-enabling resets them to 0, so a
        /// nonzero count is reported again after a restart.
        /// </summary>
        private int _lastMessagesLockedCount;
        private int _lastMessagesQueuedCount;

        private const int DefaultOutboxScanFrequency = 5 * 1000;
        /// <summary>
        /// Ceiling for the doubled interval after cloud communication failures: 5000, then 10000,
        /// 20000 and 40000, then capped at 60000 ms.
        /// </summary>
        private const int MaxOfflineOutboxScanFrequency = 60 * 1000;

        private readonly ILog _log = Log.Default.GetLogger(typeof(OutboxMonitor));
        private readonly Timer _tm = new Timer(DefaultOutboxScanFrequency);
        private readonly SafeFolder _outbox;
        /// <summary>
        /// Maps an item's entry ID to its failed send count. Entries are only added or raised,
        /// never removed, for the lifetime of the monitor.
        /// </summary>
        private readonly Dictionary<string, Int32> _ignoreMap = new Dictionary<string, Int32>();

        private readonly HashSet<string> _handleAsNormalMail =
           new HashSet<string>(StringComparer.OrdinalIgnoreCase)
           {
                "IPM.Note.EvraniaStub",
                "IPM.EvraniaStub",
            };

        public OutboxMonitor(OutlookProfile profile, string[] allowedMapiClasses = null, bool startDisabled = false)
        {
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }
            _profile = profile;
            _allowedMapiClasses = allowedMapiClasses;
            _tm.Elapsed += ScanAndNotify;
            // The Outbox wrapper is resolved once and reused for every scan.
            _outbox = _profile.GetKnownFolder(Outlook.OlDefaultFolders.olFolderOutbox);
            if (!startDisabled)
            {
                // Starts the timer, so the first scan runs one interval after construction, on a
                // timer thread.
                Enabled = true;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: OutboxMonitor: folder: {1}, start enabled = {2} ", LogPrefix,
                    _outbox.Path, Enabled);
            }
        }

        /// <summary>
        /// Setting true starts the timer and clears the last reported counts; setting false stops
        /// it. A scan already in progress finishes but will not re-arm the timer.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (value)
                {
                    _tm.Start();
                    _lastMessagesQueuedCount = _lastMessagesLockedCount = 0;
                }
                else
                {
                    _tm.Stop();
                }
                _enabled = value;
            }
        }

        private bool _enabled;
        public event Action<Int32> MessagesLockedCountChanged;
        public event Action<Int32> MessagesQueuedCountChanged;

        public event Action<QueuedOutboxItem> MessageSent;

        // Scan the outbox for new items.  Limit concurrency to one request at a time.
        private void ScanAndNotify(object sender, ElapsedEventArgs args)
        {
            // Disabling the timer for the duration of the scan keeps Elapsed from starting a
            // second scan while this one is still sending.
            _tm.Enabled = false;

            try
            {
                var scanResult = ScanCurrentOutgoingQueue();

                if (scanResult.MessagesLocked > 0)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: ScanAndNotify: {1} messages locked in Outbox", LogPrefix,
                            scanResult.MessagesLocked);
                    }
                }

                // Items are sent one after another on this timer thread, so a slow upload delays
                // the rest of the queue and the next tick.
                foreach (var item in scanResult.QueuedMessages)
                {
                    var qi = item;
                    if (!ShouldProcessMessage(qi))
                    {
                        continue;
                    }
                    ProcessQueuedMessage(qi);
                }

                // The event fires only when the count differs from the last reported value. With
                // no subscriber, the stored value is not updated.
                if (MessagesLockedCountChanged != null && scanResult.MessagesLocked != _lastMessagesLockedCount)
                {
                    MessagesLockedCountChanged(scanResult.MessagesLocked);
                    _lastMessagesLockedCount = scanResult.MessagesLocked;
                }

                if (MessagesQueuedCountChanged != null && scanResult.QueuedMessages.Count != _lastMessagesQueuedCount)
                {
                    MessagesQueuedCountChanged(scanResult.QueuedMessages.Count);
                    _lastMessagesQueuedCount = scanResult.QueuedMessages.Count;
                }
            }
            finally
            {
                // The timer is re-armed only if Enabled is still true, which lets Dispose or
                // Enabled = false stop the polling even mid-scan.
                if (_enabled)
                {
                    _tm.Enabled = true;
                }
            }
        }

        private bool ShouldProcessMessage(QueuedOutboxItem qi)
        {
            var entryId = qi.EntryId;
            // A missing entry counts as zero failures.
            var retries = (_ignoreMap.ContainsKey(entryId) ? _ignoreMap[entryId] : 0);
            if (retries > 0)
            {
                // Counts above MaxRetries are permanent skips. ProcessQueuedMessage sets
                // MaxRetries + 1 directly when MarkSubmitted fails, so such an item is never
                // resent.
                if (retries > MaxRetries)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: ShouldProcessMessage: Ignore message ({1}) - send attempts ({2}) exceeds max ({3})",
                            LogPrefix, qi.Subject, retries, MaxRetries);
                    }
                    return false;
                }
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: ShouldProcessMessage: Retry failed message ({1}), retry number {2} of {3}", LogPrefix,
                        qi.Subject, retries, MaxRetries);
                }
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: ShouldProcessMessage: Process message ({1}).", LogPrefix,
                        qi.Subject);
                }
            }
            return true;
        }

        private bool ProcessQueuedMessage(QueuedOutboxItem qi)
        {
            string entryId = qi.EntryId;

            try
            {
                // A false result, for a locked item or one that cannot be opened, does not change
                // the failure count, so the item is retried on the next scan.
                var sendSuccess = SendQueuedMessage(qi);
                if (sendSuccess)
                {
                    // MessageSent is raised before the item is moved to Sent Items, so subscribers
                    // are notified even when MarkSubmitted later fails.
                    if (MessageSent != null)
                    {
                        MessageSent(qi);
                    }
                    var newId = MarkSubmitted(entryId);
                    // A null or empty ID means MarkSubmitted could not finish. Setting the count
                    // past MaxRetries keeps the already-sent message from being sent again.
                    if (string.IsNullOrEmpty(newId))
                    {
                        _ignoreMap[entryId] = MaxRetries + 1;

                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("{0}: ProcessQueuedMessage: Submit message failed ({1}).", LogPrefix,
                                qi.Subject);
                        }
                    }
                    else
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0}: ProcessQueuedMessage: Message sent ({1}).", LogPrefix,
                                qi.Subject);
                        }
                        // A successful send restores the 5000 ms interval after any backoff from
                        // cloud failures.
                        if (_tm.Interval != DefaultOutboxScanFrequency)
                        {
                            _tm.Interval = DefaultOutboxScanFrequency;
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: ProcessQueuedMessage: Reset Outbox polling frequency to {1}ms.", LogPrefix,
                                    _tm.Interval);
                            }
                        }
                        return true;
                    }
                }
                else
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: ProcessQueuedMessage: Send message failed ({1}).  Attempt {2} of {3}.", LogPrefix,
                            qi.Subject, _ignoreMap[entryId], MaxRetries);
                    }
                }
            }
            catch (ServiceAgentCloudCommunicationException exception)
            {
                // A cloud communication failure doubles the polling interval, up to 60000 ms, and
                // does not add to the item's failure count.
                _tm.Interval = Math.Min(_tm.Interval * 2, MaxOfflineOutboxScanFrequency);
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: ProcessQueuedMessage: Send message failed ({1}). Set Outbox polling frequency to {2}ms. {3}",
                        LogPrefix, qi.Subject, _tm.Interval, exception.Message);
                }
            }
            catch (Exception e)
            {
                // Any other failure increments the count: a first failure stores 1 and a fourth
                // stores 4, which exceeds MaxRetries and excludes the item.
                _ignoreMap[entryId] = (_ignoreMap.ContainsKey(entryId) ? _ignoreMap[entryId] + 1 : 1);
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: ProcessQueuedMessage: Send message failed ({1}).  Attempt {2} of {3}. ",
                        LogPrefix, qi.Subject, _ignoreMap[entryId], MaxRetries, e);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when there are no attachments. An attachment that fails to upload is logged
        /// and the exception is rethrown, so the message is not sent without it.
        /// </summary>
        private IEnumerable<MailAttachment> UploadAttachments(SafeMailItem smi)
        {
            // Stays null when there are no attachments, so SendMail receives null rather than an
            // empty list.
            List<MailAttachment> result = null;

            if (smi.Attachments != null)
            {
                var attCount = smi.Attachments.Count();
                if (attCount > 0)
                {
                    result = new List<MailAttachment>();
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: UploadAttachments: Attachment count = {1}.", LogPrefix, attCount);
                    }
                    foreach (var safeAtt in smi.Attachments)
                    {
                        try
                        {
                            // Each attachment is converted and uploaded in turn. The token
                            // returned by UploadAttachment is stored on the attachment passed to
                            // SendMail.
                            var att = safeAtt.ToMailAttachment(true);
                            att.Token = ServiceAgent.Instance.UploadAttachment(safeAtt.ContentMemoryStream, att);
                            result.Add(att);
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: UploadAttachments: Attachment uploaded {1}.", LogPrefix,
                                    att.Token);
                            }
                        }
                        catch (Exception e)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("{0}: UploadAttachments: unable to upload attachment, name: [{1}] ", LogPrefix,
                                    safeAtt.Name, e);
                            }
                            // Rethrowing abandons the whole send. The exception passes through
                            // SendQueuedMessage into ProcessQueuedMessage's handlers.
                            throw;
                        }
                    }
                }
            }
            return result;
        }

        private IEnumerable<MailAddress> ExcludingSelf(IEnumerable<MailAddress> addresses)
        {
            // Drops addresses that are null or equal to the profile's Padea address, compared
            // case-insensitively. A null sequence stays null.
            return addresses == null
                ? null
                : addresses.Where(a => a.Address != null && !a.Address.Equals(_profile.Padea.Address, StringComparison.OrdinalIgnoreCase));
        }

        private bool HasPadea(List<MailAddress> addresses)
        {
            foreach (var a in addresses)
            {
                if (a.Address != null && a.Address.Equals(_profile.Padea.Address, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies each recipient sequence into a new list, turning a null sequence into an empty
        /// list, so SendMail never receives null recipients.
        /// </summary>
        private void FixReplyAll(IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc,
            out IEnumerable<MailAddress> outTo, out IEnumerable<MailAddress> outCc, out IEnumerable<MailAddress> outBcc)
        {
            var toList = to == null ? new List<MailAddress>() : new List<MailAddress>(to);
            var ccList = cc == null ? new List<MailAddress>() : new List<MailAddress>(cc);
            var bccList = bcc == null ? new List<MailAddress>() : new List<MailAddress>(bcc);
            outTo = toList;
            outCc = ccList;
            outBcc = bccList;
        }

        /// <summary>
        /// Returns false for a locked item. Any exception is logged and rethrown so the caller can
        /// count the attempt. An item that cannot be opened returns false.
        /// </summary>
        private bool SendQueuedMessage(QueuedOutboxItem item)
        {
            bool result = false;
            // A locked item is reported as not sent without opening it.
            if (!item.IsLocked)
            {
                var entryId = item.EntryId;
                try
                {
                    Dictionary<long, object> propsToSave = null;
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: SendQueuedMessage: opening item from entryid [{1}]", LogPrefix,
                            entryId);
                    }

                    // Opens the item by entry ID. A null result is logged below, and the method
                    // then returns false.
                    using (var menv = _profile.OpenMailItem(entryId))
                    {
                        try
                        {
                            if (menv != null)
                            {
                                //send to Evrania via API 
                                IEnumerable<MailAttachment> atts = UploadAttachments(menv);
                                var date = DateTime.Now;
                                // Starts from the item's spooler headers, overrides "date" with
                                // the current time in UTC RFC 1123 form, and strips X-MC-SM before
                                // sending.
                                var headers = new StringMap(menv.AllSpoolerHeaders);
                                headers["date"] = date.ToUniversalTime().ToString("r");
                                headers.Remove("X-MC-SM");
                                IEnumerable<MailAddress> to, cc, bcc;
                                FixReplyAll(menv.To, menv.Cc, menv.Bcc, out to, out cc, out bcc);

                                if (_log.IsDebugEnabled)
                                {
                                    _log.Debug("{0}: SendQueuedMessage: sending via API, subject: [{1}], format: {2}, date: [{3}]",
                                        LogPrefix, menv.Subject, menv.BodyFormat, headers["date"]);
                                }

                                // The body type follows the item's format: HTML maps to Html and
                                // everything else to Text. Delivery and read receipts, when
                                // requested, go to the profile's Padea address; otherwise null is
                                // passed.
                                var intId = ServiceAgent.Instance.SendMail(menv.Subject, _profile.Padea, to, cc, bcc,
                                    headers,
                                    menv.Body, menv.BodyFormat == Outlook.OlBodyFormat.olFormatHTML ? BodyType.Html : BodyType.Text, atts,
                                    menv.Importance, menv.ConversationIndex, menv.RequestDeliveryReport ? _profile.Padea.Address : null,
                                    menv.RequestReadReceipt ? _profile.Padea.Address : null);

                                if (_log.IsDebugEnabled)
                                {
                                    _log.Debug("{0}: SendQueuedMessage: sent via API, internet ID: [{1}]", LogPrefix,
                                        intId);
                                }

                                // The item is stamped with the internet message ID returned by
                                // SendMail, and with the same timestamp that was put in the date
                                // header.
                                menv.InternetMessageId = intId;
                                menv.DeliveryTime = date;
                                menv.DeferredDeliveryTime = date;

                                // Properties the wrapper could not set are kept so they can be
                                // written through MapiUtils after the item has been released.
                                propsToSave = menv.FailedProperties;
                                result = true;
                            }
                            else if (_log.IsErrorEnabled)
                            {
                                _log.Error("{0}: SendQueuedMessage: couldn't open the item for entry ID [{1}].",
                                    LogPrefix, entryId);
                            }
                        }
                        finally
                        {
                            try
                            {
                                if (menv != null)
                                {
                                    menv.Dispose();
                                }
                            }
                            catch (Exception e)
                            {
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error("{0}: SendQueuedMessage: Error disposing item, ", LogPrefix,
                                        e);
                                }
                            }
                        }
                    }

                    // This MAPI write runs after the using block has disposed the item, and only
                    // when at least one property failed.
                    if (propsToSave != null && propsToSave.Count > 0)
                    {
                        var mu = new MapiUtils();
                        mu.SetProperties(_profile, entryId, propsToSave);
                    }
                }
                catch
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: SendQueuedMessage: failed to send message [{1}], requeuing for delivery", LogPrefix,
                            item.Subject);
                    }
                    // Rethrowing after logging lets ProcessQueuedMessage decide between backoff
                    // and counting a failed attempt.
                    throw;
                }
            }
            else
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: SendQueuedMessage: Unable to send locked message.", LogPrefix);
                }
                return false;
            }

            return result;
        }

        private bool ShouldSend(SafeMailItem smi)
        {
            // Items that are null, invalid, have no message class, or are already sent are never
            // queued.
            if (smi != null && smi.IsValid && smi.MapiClass != null && !smi.IsSent)
            {
                // Message classes are matched case-insensitively against the allowed list, when
                // one is given.
                if (_allowedMapiClasses == null || _allowedMapiClasses.Any(c => c.Equals(smi.MapiClass, StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (smi.HasDeferredDeliveryTime)
                    {
                        DateTime deferredDeliveryTime = smi.DeferredDeliveryTime;
                        Int32 cp = DateTime.Compare(DateTime.Now, deferredDeliveryTime);
                        // When the deferred delivery time is still in the future, the item is sent
                        // through its own Send(true) and left out of this queue.
                        if (cp == -1)
                        {
                            smi.Send(true);
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        private ScanResult ScanCurrentOutgoingQueue()
        {
            var qmi = new List<QueuedOutboxItem>();
            int cnt = 0;
            // Meeting items are converted only when the profile reports Outlook 2013 or later.
            if (_profile.OutlookVersion >= OutlookVersion.Outlook2013)
            {
                ScanForMeetingItems();
            }
            // Enumerates the Outbox items, passing the "IPM.Note" class to ComObjMessageArray.
            // Each COM item is wrapped and disposed within its own iteration.
            using (var messages = new ComObjMessageArray<Outlook.MailItem>(((Outlook.MAPIFolder)_outbox.UnsafeItem).Items, "IPM.Note"))
            {
                foreach (var msgObj in messages)
                {
                    try
                    {
                        using (var safem = new SafeMailItem(_profile, msgObj, true))
                        {
                            QueuedOutboxItem addme = null;
                            if (ShouldSend(safem))
                            {
                                try
                                {
                                    // A COMException while building the queue entry counts the
                                    // item as locked rather than failing the scan.
                                    addme = QueuedOutboxItem.NewItem(safem);
                                }
                                catch (COMException)
                                {
                                    cnt++;
                                }
                                if (addme != null)
                                {
                                    qmi.Add(addme);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any other per-item error is logged and only that item is skipped; the
                        // rest of the scan continues.
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("{0}: ScanCurrentOutgoingQueue: Failed to add mail item to the send queue. ",
                                LogPrefix, e);
                        }
                    }
                }
            }
            // Locked items appear only in the count, not in QueuedMessages.
            return new ScanResult { MessagesLocked = cnt, QueuedMessages = qmi };
        }

        private void ScanForMeetingItems()
        {
            using (var comobjMessageArray = new ComObjMessageArray<Outlook.MeetingItem>(((Outlook.MAPIFolder)_outbox.UnsafeItem).Items, "IPM.Schedule.Meeting"))
            {
                foreach (var obj in comobjMessageArray)
                {
                    using (var safeMmeetingItem = new SafeMeetingItem(_profile, obj, false))
                    {
                        // The meeting is rebuilt as a mail message. A null result leaves the
                        // meeting in place.
                        using (var mailItem = MailItemBuilder.Instance.CreateMailMessage(safeMmeetingItem))
                        {
                            if (mailItem == null)
                            {
                                continue;
                            }

                            // The converted mail is sent through its own Send(true), and the
                            // original meeting is then hard-deleted from the Outbox.
                            mailItem.Send(true);
                            safeMmeetingItem.HardDelete();
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("{0}: ScanForMeetingItems: Meeting converted to mail item.", LogPrefix);
                            }
                        }
                    }
                }
            }
        }

        private string MarkSubmitted(string entryId)
        {
            // Stays null if the item cannot be opened, Sent Items cannot be resolved, or any step
            // throws. ProcessQueuedMessage treats null as a permanent failure.
            string movedEntryId = null;
            try
            {
                var sentItems = _profile.GetKnownFolder(Outlook.OlDefaultFolders.olFolderSentMail);
                //Locate the item, move it to the sent items, mark it as UnRead = false, and update its time stamps appropriately.

                bool itemOpened = false;
                Dictionary<long, object> safeHeaderProps = null;
                var sentTime = DateTime.Now;
                using (var menv = _profile.OpenMailItem(entryId))
                {
                    itemOpened = menv != null;
                    if (menv != null)
                    {
                        if (sentItems != null)
                        {
                            // Move returns the entry ID of the item's new copy in Sent Items.
                            // Later steps use that ID, not the original.
                            movedEntryId = menv.Move(sentItems);
                            menv.SubmitTime = sentTime;
                            // Both sender fields are set to the profile's Padea address before the
                            // item is saved.
                            menv.Sender = menv.RepresentingSender = _profile.Padea;

                            menv.UnRead = false;
                            menv.IconIndex = 258;
                            menv.Save();
                            safeHeaderProps = menv.FailedProperties;
                        }
                    }
                }

                if (safeHeaderProps != null && safeHeaderProps.Count > 0)
                {
                    var mu = new MapiUtils();
                    // Properties the wrapper could not set are written through MapiUtils against
                    // the moved item's entry ID.
                    mu.SetProperties(_profile, movedEntryId, safeHeaderProps);
                }

                // Rebuilding happens only when the item was opened earlier, and it reopens the
                // item by its new entry ID.
                if (itemOpened)
                {
                    //Reopen the moved item to rebuild it in the sent items folder.
                    using (var menv = _profile.OpenMailItem(movedEntryId))
                    {
                        if (menv != null)
                        {
                            using (var sib = new SentItemBuilder(sentItems, _profile))
                            {
                                // When Rebuild returns an ID, that ID becomes the result, and the
                                // reopened moved item is hard-deleted, leaving only the rebuilt
                                // copy in Sent Items.
                                string cloneEntryId = sib.Rebuild(menv, sentItems, sentTime);
                                if (cloneEntryId != null)
                                {
                                    movedEntryId = cloneEntryId;
                                    if (_log.IsDebugEnabled)
                                    {
                                        _log.Debug("{0}: MarkSubmitted: hard-deleting clone.", LogPrefix);
                                    }
                                    menv.HardDelete(_profile);
                                }
                            }
                        }
                    }
                }
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: MarkSubmitted: Failed to mark message as submitted ", LogPrefix, e);
                    // Two specific COM error codes add an extra log line; the method still returns
                    // whatever ID it had reached.
                    if (e.ErrorCode == -2147219968)
                    {
                        _log.Error("{0}: MarkSubmitted: The MAPI store is corrupted. Rebuild profile or use the inbox repair tool scanpst.exe ",
                            LogPrefix, e);
                    }
                    if (e.ErrorCode == -2147352567)
                    {
                        _log.Error("{0}: MarkSubmitted: Failed to move an item from outbox to the sent items folder. ", LogPrefix,
                            e);
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: MarkSubmitted: Failed to mark message as submitted. ", LogPrefix, e);
                }
            }
            return movedEntryId;
        }

        /// <summary>
        /// Runs a scan on the caller's thread, independent of the timer. It converts Outbox meeting
        /// items as a side effect and returns the queue without sending anything.
        /// </summary>
        public IEnumerable<QueuedOutboxItem> GetForDelivery()
        {
            IEnumerable<QueuedOutboxItem> qmi = null;
            var scanResult = ScanCurrentOutgoingQueue();

            qmi = scanResult.QueuedMessages;

            return qmi;
        }

        public void SynchronizeOutboxItems()
        {
        }

        /// <summary>
        /// Stops the timer so no new scan starts. A scan already running finishes and does not
        /// re-arm the timer.
        /// </summary>
        public void Dispose()
        {
            if (Enabled)
            {
                Enabled = false;
            }
            SynchronizeOutboxItems();
        }

        /// <summary>
        /// Outcome of one Outbox scan: the items ready to send and a count of items skipped as
        /// locked.
        /// </summary>
        private class ScanResult
        {
            public Int32 MessagesLocked { get; set; }
            public ICollection<QueuedOutboxItem> QueuedMessages { get; set; }
        }
    }
}
