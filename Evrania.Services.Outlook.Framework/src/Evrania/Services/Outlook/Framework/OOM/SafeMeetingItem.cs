/*
 * Wraps an Outlook object-model meeting item, such as an invitation or a response to one, so
 * callers can read, classify, render, move, delete and search it. Most members check IsValid
 * before touching the COM object and return null, zero or false when it fails. Time, duration,
 * status and location values come from a SafeMeetingItemProperties accessor that is created and
 * disposed on each read. Recipients, the sender address and the entry id are built once and cached
 * in fields. The message-class tests drive the two HTML template builders, and SearchAppointment
 * reuses the same start, end and subject values to look for one matching appointment in the
 * default calendar.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Windows.Interfaces.Data;
using Convert = System.Convert;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.Framework.OOM {
    public class SafeMeetingItem : SafeItemBase {
        #region Properties

        /// <summary>
        /// Shared logger for the class. The COM failures below are caught and logged here instead
        /// of being rethrown.
        /// </summary>
        private static readonly ILog _log = Log.Default.GetLogger(typeof (SafeMailItem));
        /// <summary>
        /// Raw COM meeting item, set only through Assign. It is read directly by the simple getters
        /// and handed to the property accessor and parsers.
        /// </summary>
        private _MeetingItem _unsafeItem;
        /// <summary>
        /// Used only by IsUserResponse. It is matched with Contains, which is exact and
        /// case-sensitive, unlike the case-insensitive string.Compare checks in the other Is...
        /// properties.
        /// </summary>
        private readonly string[] _ignoredMessageClasses = {
                                                               "IPM.Schedule.Meeting.Resp.Tent",
                                                               "IPM.Schedule.Meeting.Resp.Neg",
                                                               "IPM.Schedule.Meeting.Resp.Pos",
                                                               "IPM.Schedule.Meeting.Resp.Canceled"
                                                           };
        /// <summary>
        /// These constants are compared case-insensitively by the classification properties. The
        /// same four literals also appear in _ignoredMessageClasses, so a change to one must be
        /// made in both places.
        /// </summary>
        private const string IPMTentativeClassPositiveResponse = "IPM.Schedule.Meeting.Resp.Tent";
        private const string IPMTentativeClassNegativeResponse = "IPM.Schedule.Meeting.Resp.Neg";
        private const string IPMClassPositiveResponse = "IPM.Schedule.Meeting.Resp.Pos";
        private const string IPMClassCanceledResponse = "IPM.Schedule.Meeting.Resp.Canceled";

        #endregion

        #region Constructor

        /// <summary>
        /// The base class receives the item and the suppressRelease flag. Assign then caches the
        /// entry id before any caller can delete or move the item.
        /// </summary>
        public SafeMeetingItem(OutlookProfile outlookProfile, MeetingItem meetingItem, bool suppressRelease = false)
            : base(outlookProfile, meetingItem, suppressRelease) {
            Assign(meetingItem);
        }

        #endregion

        /// <summary>
        /// Resets per-item state. The entry id is read eagerly (null for a null item), which lets
        /// HardDelete find the item again after it has been moved. _recipients is cleared so the
        /// next Recipients read parses again.
        /// </summary>
        private void Assign(MeetingItem obj) {
            _entryId = obj == null ? null : obj.EntryID;
            _unsafeItem = obj;
            _recipients = null;
        }

        #region Appointment Properties

        public string Subject { get { return !IsValid ? null : _unsafeItem.Subject; } }

        public string Body { get { return !IsValid ? null : _unsafeItem.Body; } }

        /// <summary>
        /// Wraps the plain-text Body in html and body tags and turns each CRLF into a br tag. For
        /// example, "Hi\r\nBye" becomes
        /// "&lt;html&gt;&lt;body&gt;Hi&lt;br&gt;Bye&lt;/body&gt;&lt;/html&gt;". An empty or
        /// whitespace body still yields the empty html and body tags. The result is null only when
        /// the item is invalid.
        /// </summary>
        public string HtmlBody {
            get {
                if ( !IsValid )
                    return null;

                var body = _unsafeItem.Body;

                var html = new StringBuilder();
                html.Append("<html>");
                html.Append("<body>");

                if ( !string.IsNullOrWhiteSpace(body) ) {
                    html.Append(body.Replace("\r\n", "<br>"));
                }

                html.Append("</body>");
                html.Append("</html>");

                return html.ToString();
            }
        }

        /// <summary>
        /// Cache for Recipients; null means it has not been parsed yet.
        /// </summary>
        private ICollection<MailAddress> _recipients;

        /// <summary>
        /// Parses once through SafeRecipientsParser, which is disposed as soon as its result has
        /// been read. Later calls return the cached collection. An invalid item returns whatever is
        /// cached, which is null unless a parse already happened.
        /// </summary>
        public ICollection<MailAddress> Recipients {
            get {
                // store recipients for future calls.
                if ( !IsValid || _recipients != null )
                    return _recipients;

                using ( var recipientsParser = new SafeRecipientsParser(_outlookProfile, _unsafeItem.Recipients) ) {
                    _recipients = recipientsParser.Recipients;
                }

                return _recipients;
            }
        }

        // The Microsoft documentation for `Recipients.ResolveAll()` states:
        //
        // "Client applications should unconditionally call the ResolveAll method
        // before reading properties of the Recipient objects."
        //
        // This method should be called prior to sending Appointments / Invitations.

        /// <summary>
        /// The Microsoft documentation for `Recipients.ResolveAll()` states:
        ///
        /// "Client applications should unconditionally call the ResolveAll method
        /// before reading properties of the Recipient objects."
        ///
        /// This method should be called prior to sending Appointments / Invitations.
        /// </summary>
        public void ResolveRecipients() {
            // Invalid items are skipped silently. Any exception from ResolveAll is logged at debug
            // level only and swallowed, so callers cannot tell whether resolution succeeded.
            if ( !IsValid )
                return;
            try {
                _unsafeItem.Recipients.ResolveAll();
            } catch ( Exception ex ) {
                if ( _log.IsDebugEnabled ) {
                    _log.Debug(string.Format("Unable to hard-delete meeting item. {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Hard local time of the start date.
        /// </summary>
        public DateTime StartTime {
            // Unlike the guarded getters below, this has no IsValid check. Each read builds and
            // disposes its own accessor, so fetching several times costs one accessor per
            // property.
            get {
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.StartTime;
                }
            }
        }

        /// <summary>
        /// Hard local time of the end date.
        /// </summary>
        public DateTime EndTime {
            get {
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.EndTime;
                }
            }
        }

        /// <summary>
        /// Effective hard local time of the start date. If DurationTime is set to zero, this value is equal to the Start.
        /// </summary>
        public DateTime StartTimeCommon {
            get {
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.StartTimeCommon;
                }
            }
        }

        /// <summary>
        /// Effective hard local time of the end date. If DurationTime is set to zero, this value is equal to the End.
        /// </summary>
        public DateTime EndTimeCommon {
            get {
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.EndTimeCommon;
                }
            }
        }

        /// <summary>
        /// Proposed date/time of the beginning of a response to a recurring meeting.
        /// </summary>
        public DateTime ProposedStartTime {
            get {
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.ProposedStartTime;
                }
            }
        }

        /// <summary>
        /// Proposed date/time of the end of a response to a recurring meeting.
        /// </summary>
        public DateTime ProposedEndTime {
            get {
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.ProposedEndTime;
                }
            }
        }

        /// <summary>
        /// Proposed duration of a response to a recurring meeting.
        /// </summary>
        public int ProposedDurationTime {
            get {
                // An invalid item returns 0 instead of reaching the accessor. DurationTime and
                // ResponseStatus follow the same pattern, and Location returns null in that case.
                if ( !IsValid ) {
                    return 0;
                }
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.ProposedDurationTime;
                }
            }
        }

        /// <summary>
        /// Effective duration of the meeting, in minutes.
        /// </summary>
        public int DurationTime {
            get {
                if ( !IsValid ) {
                    return 0;
                }
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.DurationTime;
                }
            }
        }

        /// <summary>
        /// Status of the recipient's response to the meeting. Use the MeetingResponseStatus enumeration constants.
        /// </summary>
        public int ResponseStatus {
            get {
                if ( !IsValid ) {
                    return 0;
                }
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.ResponseStatus;
                }
            }
        }

        /// <summary>
        /// Location of the meeting.
        /// </summary>
        public string Location {
            get {
                if ( !IsValid ) {
                    return null;
                }
                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    return safePropertyAccessor.Location;
                }
            }
        }

        #endregion

        #region Item Properties

        /// <summary>
        /// Returns the value of the MessageClass property for the item.
        /// </summary>
        public string MessageClass {
            // The getter reads the COM property directly, but the setter writes through the
            // property accessor. Null or whitespace values are ignored, so a message class can
            // never be cleared this way.
            get { return IsValid ? _unsafeItem.MessageClass : null; }
            set {
                if ( !IsValid || string.IsNullOrWhiteSpace(value) )
                    return;

                using ( var safePropertyAccessor =
                        new SafeMeetingItemProperties(_unsafeItem, _outlookProfile) ) {
                    safePropertyAccessor.MessageClass = value;
                }
            }
        }

        /// <summary>
        /// True only when the class matches the ".Resp.Tent" constant, ignoring case. Whether a new
        /// time was proposed is not checked here; GetHtmlTentativeTemplate checks it separately.
        /// </summary>
        public bool IsTentativePositive {
            get {
                if ( !IsValid )
                    return false;

                var messageClass = _unsafeItem.MessageClass;

                return string.Compare(messageClass, IPMTentativeClassPositiveResponse, StringComparison.InvariantCultureIgnoreCase) == 0;
            }
        }

        public bool IsTentativeNegative {
            get {
                if ( !IsValid )
                    return false;

                var messageClass = _unsafeItem.MessageClass;
                var isTentativeNegativeMessageClass = string.Compare(messageClass, IPMTentativeClassNegativeResponse, StringComparison.InvariantCultureIgnoreCase) == 0;

                // Requires both the ".Resp.Neg" class and a usable proposed start. A ".Resp.Neg"
                // message without a proposed time is therefore not tentative-negative, although
                // IsUserResponseDeclined is still true for it.
                return isTentativeNegativeMessageClass && HasValidProposedTime;
            }
        }

        public bool IsTentative {
            get {
                return IsValid && (IsTentativePositive || IsTentativeNegative);
            }
        }

        public bool IsUserResponse {
            get {
                // Exact match only. A message class stored in a different letter case returns
                // false here, even though the case-insensitive IsUserResponseAccepted can be true
                // for it.
                return IsValid && _ignoredMessageClasses.Contains(MessageClass);
            }
        }

        public bool IsUserResponseAccepted {
            get {
                // When the item is invalid, MessageClass is null, the comparison is non-zero, and
                // the IsValid term makes the result false. The cancelled and declined checks below
                // behave the same way.
                var isUserResponseAccepted = string.Compare(MessageClass, IPMClassPositiveResponse, StringComparison.InvariantCultureIgnoreCase) == 0;

                return IsValid && isUserResponseAccepted;
            }
        }

        public bool IsUserResponseCancelled {
            get {
                var isUserResponseAccepted = string.Compare(MessageClass, IPMClassCanceledResponse, StringComparison.InvariantCultureIgnoreCase) == 0;

                return IsValid && isUserResponseAccepted;
            }
        }

        public bool IsUserResponseDeclined {
            get {
                // Declined reuses the ".Resp.Neg" constant, so it holds for every negative
                // response, whether or not a new time was proposed.
                var isUserResponseAccepted = string.Compare(MessageClass, IPMTentativeClassNegativeResponse, StringComparison.InvariantCultureIgnoreCase) == 0;

                return IsValid && isUserResponseAccepted;
            }
        }

        public bool HasValidProposedTime {
            get {
                if ( !IsValid )
                    return false;

                var proposedStartTime = ProposedStartTime;

                // A proposed start counts only if its year is neither 0 nor 1 and its time of day
                // is not exactly 00:00:00. DateTime.MinValue (year 1) gives false. A real day at
                // 00:00:00 also gives false. Any day after year 1 at 14:30 gives true.
                var proposedStartTimeIsValid = proposedStartTime.Year != 0 &&
                                               proposedStartTime.Year != 1 &&
                                               (proposedStartTime.Hour != 0 ||
                                                proposedStartTime.Minute != 0 ||
                                                proposedStartTime.Second != 0);

                return proposedStartTimeIsValid;
            }
        }

        /// <summary>
        /// Get the HTML for a "Intro" section where a user is accepting / declining / cancelling a meeting.
        /// This is used when blocking/approving an appointment, and appended to the modified HTML body.
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public string GetHtmlTentativeTemplate(string title = null) {
            // The text opens with the sender's address, or with the literal "The recipient" when
            // IsLedn returns true for it. The negative case is tested first. If neither tentative
            // flag holds, no status text is added and the line break follows the sender directly.
            var htmlBody = new StringBuilder();

            htmlBody.Append(Evrania.Services.Windows.Interfaces.Data.MailAddress.IsLedn(SenderMailAddress.Address) ? "The recipient" : SenderMailAddress.Address);

            if ( IsTentativeNegative ) {
                htmlBody.Append(" ");
                htmlBody.Append(Resources.AppointmentTentativelyDeclinedAndProposedNewTimeText);
            } else if ( IsTentativePositive ) {
                htmlBody.Append(" ");

                if ( HasValidProposedTime ) {
                    htmlBody.Append(Resources.AppointmentTentativelyAcceptedAndProposedNewTimeText);
                } else {
                    htmlBody.Append(Resources.AppointmentTentativelyAcceptedText);
                }
            }

            // The optional title is framed by double breaks so it forms its own paragraph under
            // the status line.
            htmlBody.Append("<br><br>");

            if ( !string.IsNullOrWhiteSpace(title) ) {
                htmlBody.Append(title);
                htmlBody.Append("<br><br>");
            }

            // The current and proposed blocks are emitted only for a usable proposed start. The
            // order is current start, end and duration, then proposed start, end and duration,
            // then location. DateTime values are appended through their default ToString, which
            // uses the current culture.
            if ( HasValidProposedTime ) {
                htmlBody.Append(Resources.AppointmentCurrentStartTime);
                htmlBody.Append(" ");
                htmlBody.Append(StartTime);
                htmlBody.Append("<br>");
                htmlBody.Append(Resources.AppointmentCurrentEndTime);
                htmlBody.Append(" ");
                htmlBody.Append(EndTime);
                htmlBody.Append("<br>");
                htmlBody.Append(Resources.AppointmentCurrentDuration);
                htmlBody.Append(" ");
                htmlBody.Append(DurationTime);
                htmlBody.Append(" ");
                htmlBody.Append(Resources.AppointmentMinutes);
                htmlBody.Append("<br><br>");

                htmlBody.Append(Resources.AppointmentProposedStartTime);
                htmlBody.Append(" ");
                htmlBody.Append(ProposedStartTime);
                htmlBody.Append("<br>");
                htmlBody.Append(Resources.AppointmentProposedEndTime);
                htmlBody.Append(" ");
                htmlBody.Append(ProposedEndTime);
                htmlBody.Append("<br>");
                htmlBody.Append(Resources.AppointmentProposedDuration);
                htmlBody.Append(" ");
                htmlBody.Append(ProposedDurationTime);
                htmlBody.Append(" ");
                htmlBody.Append(Resources.AppointmentMinutes);
                htmlBody.Append(" ");
                htmlBody.Append("<br><br>");

                htmlBody.Append(Resources.MeetingLocation);
                htmlBody.Append(" ");
                htmlBody.Append(Location);
            }

            htmlBody.Append("<br>");

            return htmlBody.ToString();
        }

        /// <summary>
        /// Get the HTML for a "Intro" section where a user is accepting / declining / cancelling a meeting.
        /// This is used when blocking/approving an appointment, and appended to the modified HTML body.
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public string GetHtmlResponseTemplate(string title = null) {
            // Builds the plain response intro: sender, a space, then the text for the first class
            // that matches among accepted, declined and cancelled. No times or location are
            // included. A class outside those three leaves only the sender and a trailing space.
            var htmlBody = new StringBuilder();

            htmlBody.Append(Evrania.Services.Windows.Interfaces.Data.MailAddress.IsLedn(SenderMailAddress.Address) ? "The recipient" : SenderMailAddress.Address);

            htmlBody.Append(" ");

            if ( IsUserResponseAccepted ) {
                htmlBody.Append(Resources.AppointmentAcceptedText);
            } else if ( IsUserResponseDeclined ) {
                htmlBody.Append(Resources.AppointmentDeclinedText);
            } else if ( IsUserResponseCancelled ) {
                htmlBody.Append(Resources.AppointmentCancelledText);
            }

            htmlBody.Append("<br><br>");

            if ( !string.IsNullOrWhiteSpace(title) ) {
                htmlBody.Append(title);
                htmlBody.Append("<br><br>");
            }

            return htmlBody.ToString();
        }

        /// <summary>
        /// Deletion happens in two steps. Delete() first moves the item the usual way. The item is
        /// then fetched again from the session by the _entryId cached before the move and deleted a
        /// second time. That second delete on the copy in Deleted Items is what removes it for
        /// good. Only COMException is caught, and the method returns quietly if the item is invalid
        /// or there is no Deleted Items folder.
        /// </summary>
        public void HardDelete() {

            // first 'soft' delete the item
            Delete();

            try {
                if (!IsValid || _outlookProfile.GetKnownFolder(OlDefaultFolders.olFolderDeletedItems) == null ) {
                    return;
                }

                // hard delete by moving to the root/deleted folder
                var deletedFolder = (MAPIFolder) _outlookProfile.GetKnownFolder(OlDefaultFolders.olFolderDeletedItems).UnsafeItem;
                using ( var folderItems = new ComObj<Items>(deletedFolder.Items, true) ) {
                    if ( !folderItems.IsValid )
                        return;

                    // The lookup relies on _entryId having been cached before Delete(), so it
                    // still names the moved item.
                    using ( var appointmentItem = new ComObj<MeetingItem>(_outlookProfile.Session.GetItemFromID(_entryId)) ) {
                        if ( appointmentItem.IsValid )
                            appointmentItem.Value.Delete();
                    }
                }
            } catch ( COMException ex ) {
                if ( _log.IsErrorEnabled ) {
                    _log.Error("Unable to hard-delete meeting item.", ex);
                }
            }
        }

        /// <summary>
        /// Move an outlook item to a new destination folder.
        /// </summary>
        /// <param name="destinationFolder">The folder that item will be moved to.</param>
        /// <returns>The entry id of the moved item.</returns>
        public string Move(SafeFolder destinationFolder) {
            // Returns the entry id Outlook reports for the moved item. Null comes back for an
            // invalid item, a null folder, or any exception, and exceptions are logged at error
            // level.
            if ( !IsValid || destinationFolder == null )
                return null;

            string moveItemEntryId = null;

            try {
                moveItemEntryId = _unsafeItem.Move(destinationFolder.UnsafeItem as MAPIFolder);
            } catch ( Exception ex ) {
                if ( _log.IsErrorEnabled ) {
                    _log.Error("Unable to move meeting item.", ex);
                }
            }

            return moveItemEntryId;
        }


        /// <summary>
        /// Retrieve the corresponding appointment item for the MeetingItem, if any is found.
        /// </summary>
        /// <param name="addTocalendar">if true create a new appointment if not found.</param>
        public AppointmentItem GetAssociatedAppointment(bool addTocalendar = true) {
            // No IsValid check is made here. A COMException is logged and null is returned. The
            // caller owns the returned COM AppointmentItem and should release it, as
            // SearchAppointment does.
            try {
                return _unsafeItem.GetAssociatedAppointment(addTocalendar);
            } catch ( COMException ex ) {
                if ( _log.IsErrorEnabled ) {
                    _log.Error("Unable to get associated appointment from the meeting item.", ex);
                }
            }
            return null;
        }

        private MailAddress _senderMailAddress;

        public MailAddress SenderMailAddress {
            get {
                // Once an address is cached, later reads do not touch COM. If building it threw a
                // COMException, the field stays null and the next read tries again.
                if ( _senderMailAddress != null )
                    return _senderMailAddress;

                try {
                    // MeetingItem.SenderEmailAddress is sometimes an empty string, unless this getter is called.
                    // [20160124] Investigated with Exchange Admin Tools and this appears to be true for the MAPI property
                    // PidTagSenderEmailAddress in the context of a MeetingItem and not a MailItem.

                    var senderName = _unsafeItem.SenderName;
                    // Falls back to the sender address as the display name when SenderName is
                    // blank.
                    if ( string.IsNullOrWhiteSpace(senderName) ) {
                        senderName = _unsafeItem.SenderEmailAddress;
                    }

                    // The parser's resolved address is preferred. If it resolves nothing, the
                    // unresolved name and address pair is cached instead.
                    var mailAddress = new MailAddress(senderName, _unsafeItem.SenderEmailAddress);

                    using ( var parser = new SafeRecipientsParser(_outlookProfile, mailAddress) ) {
                        // wrapping here to allow all the graph API code to dispose.
                        var resolvedMailAddress = parser.ResolveMailAddress(_unsafeItem.PropertyAccessor);
                        _senderMailAddress = resolvedMailAddress ?? mailAddress;
                    }
                } catch ( COMException ex ) {
                    if ( _log.IsErrorEnabled ) {
                        _log.Error("Unable to get sender email address from meeting item.", ex);
                    }
                }

                return _senderMailAddress;
            }
        }

        public Dictionary<string, string> SaveAttachments() {
            // Returns null for an invalid item. Otherwise it returns a map from each saved
            // temp-file path to that attachment's display name. If something fails partway, the
            // files saved so far are still returned.
            if ( !IsValid )
                return null;

            var fileCollection = new Dictionary<string, string>();
            Attachments attachmentCollection = null;

            try {
                var tempPath = Path.GetTempPath();
                attachmentCollection = _unsafeItem.Attachments;
                // Outlook collections are 1-based, so the loop runs from 1 through Count
                // inclusive.
                for ( var i = 1; i <= attachmentCollection.Count; i++ ) {
                    var attachment = attachmentCollection[i];
                    if ( attachment.Type == OlAttachmentType.olOLE ) {
                        // OLE attachments cause error HRESULT: 0x80040EDC when accessed programmatically.
                        continue;
                    }

                    var attachmentFileName = Path.GetFileName(attachment.FileName);
                    // The stored name is reduced to its file-name part. Empty, "." or ".." names
                    // are rejected so the combined path cannot be the temp folder itself or its
                    // parent.
                    if ( string.IsNullOrWhiteSpace(attachmentFileName) || attachmentFileName == "." || attachmentFileName == ".." ) {
                        if ( _log.IsErrorEnabled ) {
                            _log.Error(string.Format("Unable to save appointment attachment {0}", attachment.FileName));
                        }
                        ComObj<Attachment>.SafeRelease(attachment);
                        continue;
                    }

                    var fileName = Path.Combine(tempPath, attachmentFileName);
                    // Avoids name clashes within this call. A second "report.pdf" becomes "report
                    // (1).pdf", then "report (2).pdf", and so on. Only names saved during this
                    // call are checked, not files already in the temp folder.
                    for ( var n = 1; fileCollection.ContainsKey(fileName); n++ )
                        fileName = Path.Combine(tempPath, string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(attachmentFileName), n, Path.GetExtension(attachmentFileName)));

                    if ( _log.IsDebugEnabled ) {
                        _log.Debug(string.Format("Saving appointment attachment to {0}", fileName));
                    }

                    try {
                        attachment.SaveAsFile(fileName);
                        fileCollection.Add(fileName, attachment.DisplayName);
                    } catch ( COMException ex ) {
                        if ( _log.IsErrorEnabled ) {
                            _log.Error(string.Format("Unable to save appointment attachment {0}", fileName), ex);
                        }
                    }

                    // Each attachment is released after use, whether or not it was saved.
                    ComObj<Attachment>.SafeRelease(attachment);
                }

            } catch ( Exception ex ) {
                if ( _log.IsErrorEnabled ) {
                    _log.Error("Unable to save appointment attachments.", ex);
                }
            } finally {
                // Released in finally so the collection is freed even when the loop throws.
                if ( attachmentCollection != null )
                    ComObj<Attachments>.SafeRelease(attachmentCollection);
            }

            return fileCollection;
        }

        /// <summary>
        /// Save, Send and Close call COM without an IsValid check. Close passes olSave, so pending
        /// changes are kept.
        /// </summary>
        public void Save() {
            _unsafeItem.Save();
        }

        public void Send() {
            _unsafeItem.Send();
        }

        public void Close() {
            _unsafeItem.Close(OlInspectorClose.olSave);
        }

        public void Delete() {
            if ( IsValid )
                _unsafeItem.Delete();
        }

        /// <summary>
        /// Returns true if an Appointment is found in the calendar to match this invitation.
        /// </summary>
        public bool ExistsInOutloolkCalendar {
            // Returns false for an invalid item. SearchAppointment returns true only when exactly
            // one calendar appointment matches.
            get {
                if ( !IsValid )
                    return false;

                return SearchAppointment();
            }
        }

        private bool SearchAppointment() {
            Items items = null, restrictItems = null;
            try {
                string appointmentStartTime, appointmentEndTime, appointmentTitle;

                // Passing false means no appointment is created. When an associated appointment
                // exists, its start, end and subject are used and it is released straight away.
                // Otherwise this meeting's own values are used.
                var foundAppointment = GetAssociatedAppointment(false);
                if ( foundAppointment == null ) {
                    appointmentStartTime = GetSqlDateTime(StartTime);
                    appointmentEndTime = GetSqlDateTime(EndTime);
                    appointmentTitle = Subject;
                } else {
                    appointmentStartTime = GetSqlDateTime(foundAppointment.Start);
                    appointmentEndTime = GetSqlDateTime(foundAppointment.End);
                    appointmentTitle = foundAppointment.Subject;

                    ComObj<AppointmentItem>.SafeRelease(foundAppointment);
                }


                var knownFolder = _outlookProfile.GetKnownFolder(OlDefaultFolders.olFolderCalendar);

                var calendarFolder = knownFolder.UnsafeItem as MAPIFolder;
                if ( calendarFolder == null )
                    return false;

                items = calendarFolder.Items;
                if ( items == null )
                    return false;

                if ( _log.IsDebugEnabled ) {
                    _log.Debug(string.Format("Searching for appointments in the date range - Start: {0} End: {1}", appointmentStartTime, appointmentEndTime));
                }

                // The filter keeps only appointments lying wholly inside the start-end range.
                // Recurrences are included and the items sorted by Start before Restrict, so that
                // recurring series expand into individual occurrences.
                var restrictionDate = string.Format("[Start] >= '{0}' AND [End] <= '{1}'", appointmentStartTime, appointmentEndTime);
                items.IncludeRecurrences = true;
                items.Sort("[Start]", Type.Missing);
                restrictItems = items.Restrict(restrictionDate);

                if ( restrictItems == null )
                    return false;

                // SearchMessage uses instant search - we need a more deterministic approach.
                if ( !String.IsNullOrWhiteSpace(appointmentTitle) ) {
                    // search for appointments between the dates 
                    string restrictionSubject;
                    // Single quotes are doubled for the query literal, so Bob's sync becomes
                    // 'Bob''s sync'.
                    var escapedTitle = appointmentTitle.Replace("'", "''");

                    // With instant search on, the filter is a case-insensitive prefix match;
                    // otherwise it is a substring match. The narrowed collection replaces
                    // restrictItems only when it is non-null, and the old one is released first.
                    if ( _outlookProfile.IsInstantSearchEnabled ) {
                        restrictionSubject = string.Format(@"@SQL=""urn:schemas:httpmail:subject"" ci_startswith '{0}'", escapedTitle);
                    } else {
                        restrictionSubject = string.Format(@"@SQL=""urn:schemas:httpmail:subject"" like '%{0}%'", escapedTitle);
                    }

                    var appointmentCollection = restrictItems.Restrict(restrictionSubject);
                    if ( appointmentCollection != null ) {
                        ComObj<Items>.SafeRelease(restrictItems);

                        restrictItems = appointmentCollection;
                    }


                }

                // Items are walked with GetFirst and GetNext instead of Count, because Count is
                // not reliable once recurrences are included.
                var index = 1L;
                var count = 0L;
                object itemObject;

                // this is the suggested approach by MSDN - Counting the Items in a Collection
                do {
                    itemObject = index++ == 1L ? restrictItems.GetFirst() : restrictItems.GetNext();

                    if ( itemObject != null ) {
                        // Only AppointmentItem results are counted, but every object returned is
                        // released.
                        if ( itemObject is AppointmentItem ) {
                            count++;
                        }

                        ComObj<object>.SafeRelease(itemObject);
                    }
                } while ( itemObject != null );

                // Zero matches gives false and exactly one gives true. More than one throws a
                // plain Exception, which the COMException handler does not catch, so it reaches
                // the caller after finally has released both collections.
                if ( count <= 0L ) {
                    if ( _log.IsDebugEnabled ) {
                        _log.Debug("Found 0 appointments in the calendar.");
                    }
                    return false;
                }

                if ( count == 1L ) {
                    if ( _log.IsDebugEnabled ) {
                        _log.Debug("Found 1 unique appointment in the calendar.");
                    }

                    return true;
                }

                if ( count > 1L )
                    throw new Exception(string.Format("Found {0} Appointment(s). Unable to detect a unique appointment.", count));

            } catch ( COMException ex ) {
                if ( _log.IsErrorEnabled ) {
                    _log.Error("Unable to search for outlook calendar appointments.", ex);
                }
            } finally {
                if ( restrictItems != null )
                    ComObj<Items>.SafeRelease(restrictItems);

                if ( items != null )
                    ComObj<Items>.SafeRelease(items);
            }

            return false;
        }

        /// <summary>
        /// Formats a date and time for Restrict using the current culture's short date pattern plus
        /// 24-hour hours and minutes, with no seconds. For en-US the pattern is "M/d/yyyy HH:mm".
        /// </summary>
        private string GetSqlDateTime(DateTime dateTime) {
            var currentCulture = CultureInfo.CurrentCulture;
            var dateTimeFormatInfo = currentCulture.DateTimeFormat;

            var sqlDateTimePattern = String.Format("{0} HH{1}mm", dateTimeFormatInfo.ShortDatePattern, dateTimeFormatInfo.TimeSeparator);
            return dateTime.ToString(sqlDateTimePattern);
        }

        /// <summary>
        /// Any exception while reading EntryID is logged and turned into null.
        /// </summary>
        private string SafeGetEntryId() {
            try {
                return IsValid ? _unsafeItem.EntryID : null;
            } catch ( Exception ex ) {
                if ( _log.IsErrorEnabled ) {
                    _log.Error("Unable to retrieve the EntryId for the meeting item.", ex);
                }
            }
            return null;
        }

        public override string EntryId {
            get {
                // Uses the id cached by Assign. If that is null, the id is fetched again on each
                // read until a non-null value is stored.
                return _entryId ?? (_entryId = SafeGetEntryId());
            }
        }

        /// <summary>
        /// Display(false) opens the item's window without making it modal.
        /// </summary>
        public override void OpenItemWindow() {
            // OOM only
            if ( IsValid )
                _unsafeItem.Display(false);
        }

        public override SafeFolder GetContainerFolder() {
            // Returns a SafeFolder wrapper only when the item's Parent is a MAPIFolder; otherwise
            // it returns null.
            return _unsafeItem.Parent is MAPIFolder ? new SafeFolder(_unsafeItem.Parent) : null;
        }

        public bool IsSent {
            get {
                // False for an invalid item; otherwise the item's Sent flag.
                return IsValid && _unsafeItem.Sent;
            }
        }

        #endregion
    }
}
