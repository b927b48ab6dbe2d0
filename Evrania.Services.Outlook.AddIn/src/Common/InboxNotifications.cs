/*
 * Creates unread notification mails directly in the current profile's Inbox for a fixed set of
 * events: a failed large file send, an available update or a remote wipe request. The enum-based
 * CreateInboxNotification picks a subject and an HTML body through GetInboxNotificationText and
 * can first delete the mail it created last time for the same kind. It then hands the text to the
 * string-based overload, which builds, addresses, moves and saves the item and returns its entry
 * ID. The static _previousNotifications map is the only shared state; it links each kind to its
 * last entry ID, so a repeat replaces the earlier mail instead of adding another. Failures end in
 * an empty string rather than an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.AddIn.Common
{
    internal static class InboxNotifications
    {
        public enum InboxNotification
        {
            LfsFailedToSend,
            UpdateAvailable,
            RemoteWipeRequested,
        }

        /// <summary>
        /// The logger is registered under OutlookHelper's type, so these messages appear under that
        /// category.
        /// </summary>
        private static readonly ILog _log = Log.Default.GetLogger(typeof (OutlookHelper));
        /// <summary>
        /// Holds one entry ID per notification kind, whatever the profile. It lives only in memory,
        /// so only mails created since the add-in loaded can be found and removed again.
        /// </summary>
        private static readonly ConcurrentDictionary<InboxNotification, string> _previousNotifications = new ConcurrentDictionary<InboxNotification, string>();

        /// <summary>
        /// Returns false with empty strings only for a value outside the three declared kinds, and
        /// the caller then creates nothing. Each declared kind gets a localized subject and an HTML
        /// body, taken from embedded resources or from supplied data.
        /// </summary>
        private static bool GetInboxNotificationText(InboxNotification inboxNotification, object notificationData, out string mailSubject, out string bodyText)
        {
            switch (inboxNotification)
            {
                case InboxNotification.LfsFailedToSend:
                    mailSubject = Resources.EvraniaServicesForOutlook + " - " + Resources.LargeFileSend;
                    bodyText = AddinModuleUtils.GetEmbeddedResource("InboxNotifications.LfsFailedNotification.html");
                    return true;
                case InboxNotification.UpdateAvailable:
                    // notificationData is optional; null or any other type takes the generic
                    // branch, so a caller without version details still gets an update
                    // notification.
                    var newVersion = notificationData as LatestVersion;
                    if (newVersion != null)
                    {
                        // The format placeholder gets newVersion.Version, and a non-null
                        // InboxNotificationBody wins over the embedded default body.
                        mailSubject = string.Format(Resources.EvraniaServicesForOutlookUpdateAvailable_FS, newVersion.Version);
                        bodyText = newVersion.InboxNotificationBody ?? AddinModuleUtils.GetEmbeddedResource("InboxNotifications.DefaultUpdateNotification.html");
                    }
                    else
                    {
                        mailSubject = string.Format(Resources.EvraniaServicesForOutlookUpdateAvailable_FS, Resources.Update);
                        bodyText = AddinModuleUtils.GetEmbeddedResource("InboxNotifications.DefaultUpdateNotification.html");
                    }
                    return true;
                case InboxNotification.RemoteWipeRequested:
                    mailSubject = Resources.RemoteWipeRequestedNotificationSubject;
                    bodyText = AddinModuleUtils.GetEmbeddedResource("InboxNotifications.RemoteWipeNotification.html");
                    return true;

                default:
                    mailSubject = string.Empty;
                    bodyText = string.Empty;
                    return false;

            }
        }

        /// <summary>
        /// Deletes the mail last recorded for this kind. It returns true whenever the stored ID
        /// resolves to an item, but the map entry is removed only if that item was a MailItem and
        /// was deleted. An ID that no longer resolves normally makes GetItemFromID throw; that is
        /// logged and yields false, and the stale ID stays until a later create overwrites it.
        /// </summary>
        private static bool RemoveExistingNotifications(OutlookProfile outlookProfile, InboxNotification inboxNotification)
        {
            try
            {
                string entryId;
                if (_previousNotifications.TryGetValue(inboxNotification, out entryId))
                {
                    var item = outlookProfile.Session.GetItemFromID(entryId);
                    if (item != null)
                    {
                        var mailItem = item as MailItem;
                        if (mailItem != null)
                        {
                            mailItem.Delete();
                            _previousNotifications.TryRemove(inboxNotification, out entryId);
                        }
                        // Releases the COM reference from GetItemFromID whether or not the item
                        // was a MailItem.
                        ComObj<object>.SafeRelease(item, true);
                        return true;
                    }
                }
            }
            catch (COMException ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("InboxNotifications, RemoveExistingNotifications failed ", ex);
                }
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("InboxNotifications, RemoveExistingNotifications failed ", ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Entry point for the fixed kinds. Unless allowDuplicates is true, the previous mail of
        /// the same kind is removed first. The result of that removal is not checked, so a failed
        /// removal still lets the new mail be created.
        /// </summary>
        public static string CreateInboxNotification(OutlookProfile outlookProfile, InboxNotification inboxNotification, object notificationData = null, bool allowDuplicates = false)
        {
            if (!allowDuplicates)
            {
                RemoveExistingNotifications(outlookProfile, inboxNotification);
            }
            string mailSubject, bodyText;
            if (GetInboxNotificationText(inboxNotification, notificationData, out mailSubject, out bodyText))
            {
                var entryId = CreateInboxNotification(outlookProfile, mailSubject, bodyText);
                if (!string.IsNullOrEmpty(entryId))
                {
                    // Overwrites the stored ID even when allowDuplicates is true, so the older
                    // mail is no longer tracked and later calls will not remove it.
                    _previousNotifications[inboxNotification] = entryId;
                    return entryId;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds one mail from raw text: it creates a sent-style item via SafeMailItem in
        /// PadeaRootFolder, fills it, moves it into the Inbox and saves it. htmlBody decides
        /// whether bodyText goes into HtmlBody or PlainTextBody; the other one is left empty.
        /// </summary>
        public static string CreateInboxNotification(OutlookProfile outlookProfile, string mailSubject, string bodyText, bool htmlBody = true)
        {
            try
            {
                // A null Inbox skips everything and falls through to the empty-string result.
                var inbox = outlookProfile.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
                if (inbox != null)
                {
                    using (var containerFolder = new SafeFolder(inbox))
                    {
                        using (var mailItem = SafeMailItem.CreateSentMailItem(outlookProfile, outlookProfile.PadeaRootFolder))
                        {
                            if (mailItem == null)
                            {
                                if (_log.IsErrorEnabled)
                                {
                                    _log.Error("InboxNotifications, CreateInboxNotification, unable to create mail item");
                                }
                                return string.Empty;
                            }

                            mailItem.Subject = mailSubject;
                            mailItem.BodyFormat = OlBodyFormat.olFormatHTML;
                            mailItem.PlainTextBody = htmlBody ? "": bodyText;
                            mailItem.HtmlBody = htmlBody ? bodyText : "";

                            // Sender and RepresentingSender both get the notifications display
                            // name and address, so the item shows that identity rather than the
                            // profile owner.
                            var msoNotifications = new MailAddress(Resources.MsoNotifications, Resources.MsoNotificationsEmailAddress);
                            mailItem.Sender = msoNotifications;
                            mailItem.RepresentingSender = msoNotifications;

                            // outlookProfile.Padea is the only To recipient.
                            mailItem.AddRecipients(new[] { outlookProfile.Padea }, OlMailRecipientType.olTo, false);
                            mailItem.UnRead = true;

                            mailItem.Move(containerFolder);
                            mailItem.Save();

                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("InboxNotifications, CreateInboxNotification: {0}", mailSubject);
                            }
                            // EntryId is read inside the using block, before the wrapper is
                            // disposed; callers treat an empty result as failure.
                            return mailItem.EntryId;
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("InboxNotifications, CreateInboxNotification failed ", ex);
                }
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("InboxNotifications, CreateInboxNotification failed ", ex);
                }
            }
            return string.Empty;
        }
    }
}
