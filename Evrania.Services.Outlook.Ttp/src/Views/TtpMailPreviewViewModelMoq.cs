/*
 * Implements the mail preview view model interface with fixed sample content. The constructor sets
 * the subject, the sender, a received time from the local clock, and three six-address recipient
 * lists with empty selections. It also sets an empty attachment list, one short body in two forms,
 * and a details state. Every property is a bare field wrapper with no change notification. The
 * seven commands are getter-only over fields that nothing assigns. Initialize ignores its input,
 * so only the constructor and outside callers of the setters change what the class exposes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Navigation;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Ttp.Views
{
    public class TtpMailPreviewViewModelMoq : ITtpMailPreviewViewModel
    {
        #region Private members

        /// <summary>
        /// There is one backing field per interface property. Fields the constructor never touches
        /// keep their defaults: false for IsWebBrowserVisible and AllowHtmlLinkNavigation, zero for
        /// the item count, IntPtr.Zero for the handle and null for the navigation action.
        /// </summary>
        private HtmlContext _htmlContext;
        private string _htmlString;
        private string _subject;
        private string _from;
        private string _receivedDate;
        private string _suspiciousPolicyName;
        private bool _isSuspicious;
        private bool _isWebBrowserVisible;
        private bool _allowHtmlLinkNavigation;
        private IntPtr _parentWindowHandle;
        private ActionCommand<NavigatingCancelEventArgs> _beforeNavigatingActionCommand;
        private ObservableCollection<MailAddress> _toRecipients;
        private ObservableCollection<MailAddress> _toSelectedRecipients;
        private ObservableCollection<MailAddress> _ccRecipients;
        private ObservableCollection<MailAddress> _ccSelectedRecipients;
        private ObservableCollection<MailAddress> _bccRecipients;
        private ObservableCollection<MailAddress> _bccSelectedRecipients;
        private ObservableCollection<MailAttachment> _attachments;
        private ObservableCollection<MailAttachment> _selectedAttachments;
        /// <summary>
        /// No code in this class assigns these seven fields, so every command getter below returns
        /// null.
        /// </summary>
        private ICommand _saveAttachmentsCommand;
        private ICommand _sendMailCommand;
        private ICommand _openAttachmentsCommand;
        private ICommand _htmlLinkClickCommand;
        private ICommand _impersonationProtectDetailsCommand;
        private ICommand _composeCommand;
        private ICommand _copyCommand;
        private DataContainerStateNames _detailsState;
        private int _selectedItemCount;
        #endregion
        /// <summary>
        /// Every assignment here goes through a setter that only stores the value, so the order of
        /// the steps has no effect between properties.
        /// </summary>
        public TtpMailPreviewViewModelMoq()
        {
            Subject         = "This is a test subject email for the preview.";
            // Joins the current culture's short date and short time, taken at construction, with
            // one space. The text therefore changes between instances and between machines with
            // different regional settings.
            ReceivedDate    = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
            From            = "Sample Sender <sender@mail.example>";

            // Entries run from (6) down to (1), so list order is the reverse of their numbering.
            // The Cc and Bcc lists repeat the same six names and addresses as separate MailAddress
            // instances.
            ToRecipients = new ObservableCollection<MailAddress>
            {
                new MailAddress("(6) Recipient Six", "recipient.six@mail.example"),
                new MailAddress("(5) Recipient Five", "recipient.five@mail.example"),
                new MailAddress("(4) Recipient Four", "recipient.four@mail.example"),
                new MailAddress("(3) Recipient Three", "recipient.three@mail.example"),
                new MailAddress("(2) Recipient Two", "recipient.two@mail.example"),
                new MailAddress("(1) Recipient One", "recipient.one@mail.example")
            };

            // The selection collections start empty, and nothing here adds to them, so they stay
            // empty until a caller fills them.
            ToSelectedRecipients = new ObservableCollection<MailAddress>();

            CcRecipients = new ObservableCollection<MailAddress>
            {
                new MailAddress("(6) Recipient Six", "recipient.six@mail.example"),
                new MailAddress("(5) Recipient Five", "recipient.five@mail.example"),
                new MailAddress("(4) Recipient Four", "recipient.four@mail.example"),
                new MailAddress("(3) Recipient Three", "recipient.three@mail.example"),
                new MailAddress("(2) Recipient Two", "recipient.two@mail.example"),
                new MailAddress("(1) Recipient One", "recipient.one@mail.example")
            };

            CcSelectedRecipients = new ObservableCollection<MailAddress>();

            BccRecipients = new ObservableCollection<MailAddress>
            {
                new MailAddress("(6) Recipient Six", "recipient.six@mail.example"),
                new MailAddress("(5) Recipient Five", "recipient.five@mail.example"),
                new MailAddress("(4) Recipient Four", "recipient.four@mail.example"),
                new MailAddress("(3) Recipient Three", "recipient.three@mail.example"),
                new MailAddress("(2) Recipient Two", "recipient.two@mail.example"),
                new MailAddress("(1) Recipient One", "recipient.one@mail.example")
            };

            BccSelectedRecipients = new ObservableCollection<MailAddress>();
            
            // Unlike the flags left at their defaults, IsSuspicious is switched on and paired with
            // a policy name.
            SuspiciousPolicyName = "First Suspicious Policy Name for Impersonation Protect Test.";
            IsSuspicious = true;

            // Both attachment collections are empty rather than null, so code that enumerates them
            // gets zero items instead of an exception.
            Attachments = new ObservableCollection<MailAttachment>();
            SelectedAttachments = new ObservableCollection<MailAttachment>();

            // The same body text feeds two properties: HtmlContext receives it without markup,
            // while HtmlString wraps it in html and body tags.
            const string htmlString = @"Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum has been the industry's standard dummy text ever since the 1500s, when an unknown printer took a galley of type and scrambled it to make a type specimen book. It has survived not only five centuries, but also the leap into electronic typesetting, remaining essentially unchanged. It was popularised in the 1960s with the release of Letraset sheets containing Lorem Ipsum passages, and more recently with desktop publishing software like Aldus PageMaker including versions of Lorem Ipsum";
            HtmlContext = new HtmlContext(htmlString, true, "", "");
            HtmlString = "<html><body>" + htmlString + "</body></html>";

            // FilteredPageSelected is the only details state this class ever sets.
            DetailsState = DataContainerStateNames.FilteredPageSelected;
        }

        #region Interface Implementation

        /// <summary>
        /// Each property below reads or writes its field directly. No setter raises a change event,
        /// so later assignments are not announced to any listener.
        /// </summary>
        public HtmlContext HtmlContext
        {
            get
            {
                return _htmlContext;
            }
            set
            {
                _htmlContext = value;
            }
        }

        /// <summary>
        /// This holds the full html document string, while HtmlContext above holds the unwrapped
        /// text.
        /// </summary>
        public string HtmlString
        {
            get
            {
                return _htmlString;
            }
            set
            {
                _htmlString = value;
            }
        }

        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value;
            }
        }

        public string From
        {
            get
            {
                return _from;
            }
            set
            {
                _from = value;
            }
        }

        /// <summary>
        /// The value is stored as a preformatted string, so no date arithmetic or re-formatting
        /// happens here.
        /// </summary>
        public string ReceivedDate
        {
            get
            {
                return _receivedDate;
            }
            set
            {
                _receivedDate = value;
            }
        }

        public string SuspiciousPolicyName
        {
            get
            {
                return _suspiciousPolicyName;
            }
            set
            {
                _suspiciousPolicyName = value;
            }
        }

        public bool IsSuspicious
        {
            get
            {
                return _isSuspicious;
            }
            set
            {
                _isSuspicious = value;
            }
        }

        /// <summary>
        /// Left false by the constructor, and nothing in this class sets it otherwise.
        /// </summary>
        public bool IsWebBrowserVisible
        {
            get
            {
                return _isWebBrowserVisible;
            }
            set
            {
                _isWebBrowserVisible = value;
            }
        }

        /// <summary>
        /// Also left false; no code here reads it before a link would be followed.
        /// </summary>
        public bool AllowHtmlLinkNavigation
        {
            get
            {
                return _allowHtmlLinkNavigation;
            }
            set
            {
                _allowHtmlLinkNavigation = value;
            }
        }

        public DataContainerStateNames DetailsState
        {
            get
            {
                return _detailsState;
            }
            set
            {
                _detailsState = value;
            }
        }

        /// <summary>
        /// This is not tied to the selection collections. It stays zero even when items are added
        /// to ToSelectedRecipients or SelectedAttachments, unless it is set directly.
        /// </summary>
        public int SelectedItemCount
        {
            get
            {
                return _selectedItemCount;
            }
            set
            {
                _selectedItemCount = value;
            }
        }

        /// <summary>
        /// This stays IntPtr.Zero unless a caller assigns it; the constructor leaves it untouched.
        /// </summary>
        public IntPtr ParentWindowHandle
        {
            get
            {
                return _parentWindowHandle;
            }
            set
            {
                _parentWindowHandle = value;
            }
        }

        /// <summary>
        /// This is null until set from outside, because the constructor assigns no navigation
        /// handler.
        /// </summary>
        public ActionCommand<NavigatingCancelEventArgs> BeforeNavigatingActionCommand
        {
            get
            {
                return _beforeNavigatingActionCommand;
            }
            set
            {
                _beforeNavigatingActionCommand = value;
            }
        }

        /// <summary>
        /// Each recipient setter replaces the whole collection reference. Code still holding the
        /// old collection keeps seeing the old items.
        /// </summary>
        public ObservableCollection<MailAddress> ToRecipients
        {
            get
            {
                return _toRecipients;
            }
            set
            {
                _toRecipients = value;
            }
        }

        public ObservableCollection<MailAddress> ToSelectedRecipients
        {
            get
            {
                return _toSelectedRecipients;
            }
            set
            {
                _toSelectedRecipients = value;
            }
        }

        public ObservableCollection<MailAddress> CcRecipients
        {
            get
            {
                return _ccRecipients;
            }
            set
            {
                _ccRecipients = value;
            }
        }

        public ObservableCollection<MailAddress> CcSelectedRecipients
        {
            get
            {
                return _ccSelectedRecipients;
            }
            set
            {
                _ccSelectedRecipients = value;
            }
        }

        public ObservableCollection<MailAddress> BccRecipients
        {
            get
            {
                return _bccRecipients;
            }
            set
            {
                _bccRecipients = value;
            }
        }

        public ObservableCollection<MailAddress> BccSelectedRecipients
        {
            get
            {
                return _bccSelectedRecipients;
            }
            set
            {
                _bccSelectedRecipients = value;
            }
        }

        public ObservableCollection<MailAttachment> Attachments
        {
            get
            {
                return _attachments;
            }
            set
            {
                _attachments = value;
            }
        }

        public ObservableCollection<MailAttachment> SelectedAttachments
        {
            get
            {
                return _selectedAttachments;
            }
            set
            {
                _selectedAttachments = value;
            }
        }

        /// <summary>
        /// There is no setter, and the field is never assigned, so callers receive null and must
        /// check it before calling Execute or CanExecute.
        /// </summary>
        public ICommand SaveAttachmentsCommand
        {
            get
            {
                return _saveAttachmentsCommand;
            }
        }

        public ICommand SendMailCommand
        {
            get
            {
                return _sendMailCommand;
            }
        }

        public ICommand OpenAttachmentsCommand
        {
            get
            {
                return _openAttachmentsCommand;
            }
        }

        public ICommand HtmlLinkClickCommand
        {
            get
            {
                return _htmlLinkClickCommand;
            }
        }

        public ICommand ImpersonationProtectDetailsCommand
        {
            get
            {
                return _impersonationProtectDetailsCommand;
            }
        }

        public ICommand ComposeCommand
        {
            get
            {
                return _composeCommand;
            }
        }

        public ICommand CopyCommand
        {
            get
            {
                return _copyCommand;
            }
        }

        /// <summary>
        /// Leaves its argument unused and changes no field. Calling it, even with null, does not
        /// replace the sample values set by the constructor.
        /// </summary>
        public void Initialize(TtpMailPreviewData ttpMailPreviewData)
        {

        }
        #endregion      
    }
}
