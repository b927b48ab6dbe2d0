using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Framework.OOM
{
    /// <summary>
    /// Wraps an Outlook appointment; every member checks IsValid first and returns null, a default
    /// value or does nothing when the item is not valid.
    /// </summary>
    public class SafeAppointmentItem : SafeItemBase
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(SafeAppointmentItem));

        // Calendar file extension that Outlook can open
        public const string CalendarFileExtensionVersion1 = ".vcs";
        public const string CalendarFileExtensionVersion2 = ".ics";

        // Title of the ics file saved from outlook
        public const string DefaultTitle = "Appointment.ics";
        public const string DefaultFilename = "Appointment.ics";

        // Organizer tag and separator in appointment file
        private const string OrganizerTag = "ORGANIZER;";

        // Appointment item as seeing in Outlook.Original item information (sender, date/time, text and attachments)
        // and invitee information
        private AppointmentItem _unsafeItem;

        // Recipient list of the appointment item
        private ICollection<MailAddress> _recipients;

        public SafeAppointmentItem(OutlookProfile outlookProfile, AppointmentItem appointmentItem, bool suppressRelease = false) : base(outlookProfile, appointmentItem, suppressRelease)
        {
            Assign(appointmentItem);
        }

        private void Assign(AppointmentItem appointmentItem)
        {
            _unsafeItem = appointmentItem;

            // The entry id and recipient caches are reset whenever a new item is assigned, so
            // values from an earlier item are never returned.
            _entryId = null;

            _recipients = null;
        }
        
        /// <summary>
        /// Return the subject of the appointment.
        /// </summary>
        public string Subject
        {
            get
            {
                if (IsValid)
                {
                    return _unsafeItem.Subject;
                }

                return null;
            }
        }
        
        /// <summary>
        /// Return the body of the appointment.
        /// </summary>
        public string Body
        {
            get
            {
                if (IsValid)
                {
                    return _unsafeItem.Body;
                }

                return null;
            }
        }
        
        /// <summary>
        /// Returns the importance of the appointment.
        /// </summary>
        public OlImportance Importance
        {
            get
            {
                if (IsValid)
                {
                    return _unsafeItem.Importance;
                }

                return OlImportance.olImportanceNormal;
            }
            set
            {
                if (!IsValid)
                    return;

                _unsafeItem.Importance = value;
            }
        }

        /// <summary>
        /// Return the start date and time of the appointment.
        /// </summary>
        public DateTime Start
        {
            get
            {
                if (IsValid)
                {
                    return _unsafeItem.Start;
                }

                return default(DateTime);
            }
        }

        /// <summary>
        /// Return the end date and time of the appointment.
        /// </summary>
        public DateTime End
        {
            get
            {
                if (IsValid)
                {
                    return _unsafeItem.End;
                }

                return default(DateTime);
            }
        }

        /// <summary>
        /// Create a mail item with current appointment is an attachment
        /// </summary>
        /// <returns></returns>
        public MailItem ForwardAsVcal()
        {
            if (!IsValid)
            {
                return null;
            }

            try
            {
                return _unsafeItem.ForwardAsVcal();
            }
            catch (COMException cex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to forward appointment as Vcal.", cex);
                }
            }

            return null;
        }

        /// <summary>
        /// Return a list of attachments in a message.
        /// </summary>
        public Attachments Attachments
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }

                return _unsafeItem.Attachments;
            }
        }

        /// <summary>
        /// Returns an email address list of current calendar item
        /// </summary>
        public ICollection<MailAddress> Recipients
        {
            get
            {
                //
                // Parse the recipients list if this hasn't been done already.
                //

                if (!IsValid || _recipients != null)
                {
                    return _recipients;
                }

                using (SafeRecipientsParser parser = new SafeRecipientsParser(_outlookProfile, _unsafeItem.Recipients))
                {
                    _recipients = parser.Recipients;
                }

                return _recipients;
            }
        }

        /// <summary>
        /// Save appointment changes.
        /// </summary>
        public void Save()
        {
            if (!IsValid)
            {
                return;
            }

            try
            {
                _unsafeItem.Save();
            }
            catch (COMException cex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to save appointment item.", cex);
                }
            }
        }

        /// <summary>
        /// Save current appointment item to a ICal file
        /// </summary>
        /// <param name="filename"></param>
        public void SaveAs(string filename)
        {
            if (!IsValid || String.IsNullOrWhiteSpace(filename))
            {
                return;
            }

            try
            {
                // Outlook writes the file first, then the organizer line is rewritten in place
                // with the profile's own name and address.
                _unsafeItem.SaveAs(filename, OlSaveAsType.olICal);

                string[] lines = File.ReadAllLines(filename);
                // The match ignores case and uses the first line containing the tag. A file with
                // no organizer line is left exactly as Outlook wrote it.
                int i = Array.FindIndex(lines, s => s.ToUpper().Contains(OrganizerTag));
                if (i < 0)
                {
                    return;
                }

                // With no profile address, GenerateOrganizerEntry returns null and the file is
                // left unchanged.
                string orgIcalEntry = GenerateOrganizerEntry(_outlookProfile.Padea.DisplayName, _outlookProfile.Padea.Address);
                if (String.IsNullOrWhiteSpace(orgIcalEntry))
                {
                    return;
                }

                lines[i] = orgIcalEntry;

                // Folded continuation lines of the old organizer entry are dropped.
                List<string> output = new List<string>(lines);
                int next = i + 1;
                while (next < output.Count && (output[next].StartsWith(" ") || output[next].StartsWith("\t")))
                {
                    output.RemoveAt(next);
                }

                File.WriteAllLines(filename, output.ToArray());
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to save appointment item.", e);
                }
            }
        }

        private string GenerateOrganizerEntry(string displayName, string emailAddress)
        {
            if (String.IsNullOrWhiteSpace(emailAddress))
            {
                return null;
            }

            if (String.IsNullOrWhiteSpace(displayName))
            {
                displayName = emailAddress;
            }

            StringBuilder orgEntry = new StringBuilder(OrganizerTag);
            orgEntry.Append("CN=");
            orgEntry.Append("\"");
            orgEntry.Append(displayName);
            orgEntry.Append("\":");
            orgEntry.Append("mailto:");
            orgEntry.Append(emailAddress);

            return orgEntry.ToString();
        }

        /// <summary>
        /// Removes all attachments from this appointment item.
        /// </summary>
        public void RemoveAttachments()
        {
            if (!IsValid)
            {
                return;
            }

            Attachments attachments = null;
            
            try
            {
                attachments = _unsafeItem.Attachments;

                // The count is taken once up front and index 1 is removed each pass, because the
                // collection is one-based and shifts down after each removal.
                for (int count = attachments.Count, idx = 1; idx <= count; idx++)
                {
                    attachments.Remove(1);
                }
            }
            catch (COMException cex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to remove attachments from the appointment item.", cex);
                }
            }
            finally
            {
                if (attachments != null)
                {
                    ComObj<Attachments>.SafeRelease(attachments);
                }
            }
        }

        /// <summary>
        /// Return a filename to save the appointment item.
        /// </summary>
        /// <returns></returns>
        public string GenerateAssociatedFilename()
        {
            string subject = Subject;

            if (String.IsNullOrWhiteSpace(subject))
            {
                // A random GUID replaces an empty subject so that the file name is never just the
                // extension. Characters that are invalid in a file name are replaced in the subject.
                subject = Guid.NewGuid().ToString();
            }

            foreach (char c in Path.GetInvalidFileNameChars())
            {
                subject = subject.Replace(c, '_');
            }

            return String.Format("{0}{1}", subject, CalendarFileExtensionVersion2);
        }
        
        private string SafeGetEntryId()
        {
            try
            {
                return IsValid ? _unsafeItem.EntryID : null;
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to retrieve the EntryId for the appointment item.", ex);
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns the Entry ID of the AppointmentItem.
        /// </summary>
        public override string EntryId
        {
            get
            {
                // The entry id is cached only when it is not null, so a failed lookup is tried
                // again on the next read.
                return _entryId ?? (_entryId = SafeGetEntryId());
            }
        }

        /// <summary>
        /// Open a window to display the appointment item
        /// </summary>
        public override void OpenItemWindow()
        {
            if (!IsValid)
            {
                return;
            }

            var withBlock = _unsafeItem;
            withBlock.Display(false);
        }

        /// <summary>
        /// Returns a SafeFolder object that has been created from the COM object provided by accessing the
        /// Parent property of the Appointment item.
        /// </summary>
        public override SafeFolder GetContainerFolder()
        {
            if (!IsValid)
            {
                return null;
            }

            try
            {
                // Parent is read twice, and a parent that is not a folder yields null.
                return _unsafeItem.Parent is MAPIFolder ? new SafeFolder(_unsafeItem.Parent) : null;
            }
            catch (COMException cex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to get container folder for appointment item.", cex);
                }
            }

            return null;
        }

        /// <summary>
        /// Import a calendar file to the meeting
        /// </summary>
        /// <param name="outlookProfile"></param>
        /// <param name="icsCalendarFile"></param>
        /// <returns></returns>
        public static bool Import(OutlookProfile outlookProfile, string icsCalendarFile)
        {
            if (String.IsNullOrWhiteSpace(icsCalendarFile) || outlookProfile == null)
            {
                return false;
            }

            object unsafeObj = null;
            AppointmentItem unsafeItem = null;

            try
            {
                Boolean fileExists = File.Exists(icsCalendarFile);
                if (!fileExists)
                {
                    return false;
                }

                // Try to open as sharable item. If we fail, then log and continue
                unsafeObj = outlookProfile.OpenSharedItem(icsCalendarFile);
                if (unsafeObj == null)
                {
                    return false;
                }

                if (!(unsafeObj is MeetingItem))
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug(string.Format("The calendar file {0} does not contain a meeting request.", icsCalendarFile));
                    }

                    return false;
                }

                var meetingItem = unsafeObj as MeetingItem;
                // Passing true lets Outlook add the appointment to the calendar, and Save then
                // keeps it there.
                unsafeItem = meetingItem.GetAssociatedAppointment(true);
                if (unsafeItem == null)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug(string.Format("The meeting request {0} does not contain an appointment.", icsCalendarFile));
                    }
                }
                else
                {
                    unsafeItem.Save();

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug(string.Format("The appointment {0} has been added to outlook calendar.", unsafeItem.Subject));
                    }

                    return true;
                }
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error(string.Format("Unable to import calendar file {0} to outlook calendar.", icsCalendarFile), e);
                }
            }
            finally
            {
                // Both COM objects are released on every path, including early returns and
                // exceptions.
                if (unsafeItem != null)
                {
                    ComObj<AppointmentItem>.SafeRelease(unsafeItem);
                }

                if (unsafeObj != null)
                {
                    ComObj<object>.SafeRelease(unsafeObj);
                }
            }

            return false;
        }

        /// <summary>
        /// Add a below text to the beginning of appointment body with html format.
        /// 'Text message' 
        ///   or 
        /// 'Response text: Text message'
        /// </summary>
        /// <param name="htmlDocument"></param>
        /// <param name="responseText">e.g. This is a response to</param>
        /// <param name="includeDefaultResponseTitle"></param>
        /// <returns></returns>
        public static string GetAppointmentHtmlTemplate(string htmlDocument = null, string responseText = null, bool includeDefaultResponseTitle = true)
        {
            // When the given document has a body tag, the note goes right after it. Otherwise a
            // minimal html document is built around the note.
            var htmlText = GetHtmlText(responseText, includeDefaultResponseTitle);
            htmlDocument = InsertHtmlText(htmlDocument, htmlText);
            if (!String.IsNullOrWhiteSpace(htmlDocument))
            {
                return htmlDocument;
            }

            var template = new StringBuilder();
            template.Append("<html>");
            template.Append("<body>");
            template.Append(htmlText);
            template.Append("</body>");
            template.Append("</html>");

            return template.ToString();
        }

        /// <summary>
        /// Return a below text for the appointment body with plain text format.
        /// 'Text message' 
        ///   or 
        /// 'Response text: Text message'
        /// </summary>
        /// <param name="responseText">e.g. This is a response to</param>
        /// <returns></returns>
        public static string GetAppointmentPlainTemplate(string responseText = null)
        {
            if (String.IsNullOrWhiteSpace(responseText))
            {
                // A blank response text gives the default note; anything else gives the response
                // title, a space and the text.
                return AppointmentAddText + Environment.NewLine;
            }

            return ResponseText + " " + responseText + Environment.NewLine;
        }
        
        /// <summary>
        /// Return a below text for the appointment body with html format.
        /// 'Text message' 
        ///   or 
        /// 'Response text: Text message'
        /// </summary>
        /// <param name="responseText">e.g. This is a response to</param>
        /// <param name="includeDefaultResponseTitle"></param>
        /// <returns></returns>
        private static string GetHtmlText(string responseText = null, bool includeDefaultResponseTitle = true)
        {
            StringBuilder htmlText = new StringBuilder();

            htmlText.Append("<p style=\"border:1px solid grey; display:block; font-family:Segoe UI; font-weight: 600; background-color:#E8E8E8; padding: 2px; font-size: 12px;\">");
            
            // The block following added the bolding
            htmlText.Append("<strong>");

            if (String.IsNullOrWhiteSpace(responseText))
            {
                htmlText.Append(AppointmentAddText);
            }
            else
            {
                // The response title is added only when asked for; a blank response text always
                // gives the default note instead.
                if (includeDefaultResponseTitle)
                {
                    htmlText.Append(ResponseText);
                    htmlText.Append(" ");
                }
                
                htmlText.Append(responseText);
            }
            // End of block

            htmlText.Append("</strong>");
            htmlText.Append("</p><br>");

            return htmlText.ToString();
        }

        private static string ResponseText
        {
            get
            {
                return Resources.MeetingResponseText;
            }
        }

        private static string AppointmentAddText
        {
            get
            {
                return Resources.AppointmentAddText;
            }
        }

        /// <summary>
        /// Add given text after opening <body> tag
        /// </summary>
        /// <param name="htmlDocument"></param>
        /// <param name="htmlText"></param>
        /// <returns></returns>
        private static string InsertHtmlText(string htmlDocument, string htmlText)
        {
            if (String.IsNullOrWhiteSpace(htmlDocument) || String.IsNullOrWhiteSpace(htmlText))
            {
                return null;
            }

            // When there is no body tag, IndexOf returns -1, the next search starts at index 0,
            // and the text goes after the first '>' in the document.
            int bodyOpenIndex = htmlDocument.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
            bodyOpenIndex = htmlDocument.IndexOf(">", bodyOpenIndex + 1, System.StringComparison.InvariantCultureIgnoreCase);
            htmlDocument = htmlDocument.Insert(bodyOpenIndex + 1, htmlText);

            return htmlDocument;
        }
    }
}
