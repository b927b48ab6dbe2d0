/*
 * Wraps one mail message for a details view. The constructor takes the message, replaces null To,
 * Cc and Bcc arrays with empty ones, and derives from them the recipient counts, the first
 * recipient and the any-recipient flag. Everything else is set from outside after construction:
 * display text and expansion flags, on-hold and delivery data, secure-message status items, and
 * many pairs of an ICommand with a visibility flag. Some busy flags (downloading, saving,
 * printing, secure-message action) ask their Prism delegate commands to re-check CanExecute when
 * they change, so those commands must be assigned before the flags are set. Some properties go
 * through SetProperty, while others write their field or auto-property directly with no change
 * notice.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Commands;

#endregion

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Inherits Category, IsHighlightEnabled, HighlightTokens and the SetProperty helper from
    /// BaseDataItemViewModel.
    /// </summary>
    public class MessageDetailsItemViewModel : BaseDataItemViewModel
    {
        /// <summary>
        /// The four Selected collections start empty and have private setters. They are never null,
        /// and outside code can change only their contents, not the instances.
        /// </summary>
        public ObservableCollection<MailAttachment> SelectedAttachments { get; private set; } = new ObservableCollection<MailAttachment>();
        public ObservableCollection<MailAddress> SelectedRecipients { get; private set; } = new ObservableCollection<MailAddress>();
        public ObservableCollection<MailAddress> SelectedCcs { get; private set; } = new ObservableCollection<MailAddress>();
        public ObservableCollection<MailAddress> SelectedBccs { get; private set; } = new ObservableCollection<MailAddress>();
        /// <summary>
        /// Backing field of Original. IsSecureMessage reads it directly and treats null as not
        /// secure.
        /// </summary>
        private MailMessage _original;
        private HtmlContext _body;
        private string _headers;
        /// <summary>
        /// Number of To addresses beyond the first. HasOtherRecipients is computed from this field
        /// rather than stored.
        /// </summary>
        private int _otherRecipientCount;
        private bool _hasToOrCcOrBcc;
        private MailAddress _firstRecipient;
        /// <summary>
        /// The constructor fills this with every To address, the first one included. Its Count is
        /// therefore OtherRecipientCount + 1 when set there.
        /// </summary>
        private List<MailAddress> _otherRecipients;

        /// <summary>
        /// The constructor fills these from the To, Cc and Bcc array lengths. Their public setters
        /// store the value with no change notice.
        /// </summary>
        private int _toCount;
        private int _ccCount;
        private int _bccCount;
        private bool _isPopOut;
        private bool _isHeaderExpanded;
        private bool _isSecureMessageDetailExpanded;
        private bool _isDeliveryMetadataExpanded;
        private string _onHoldRouteString;
        private string _onHoldReasonCode;
        private string _onHoldReason;
        private ObservableCollection<DeliveryMetadataViewModel> _deliveryMetadata;
        private bool _isSlidingPanelOverlayVisible;
        private bool _isSuspicious;
        private bool _isRecalled;
        private bool _isExternalBannerVisible;
        private bool _isSuspiciousBannerVisible;
        private bool _isCommandViewEnabled;
        /// <summary>
        /// From here the fields mostly come in groups: a command, the flag that shows or hides it,
        /// and for some an in-progress flag whose setter refreshes that command's CanExecute.
        /// </summary>
        ICommand _downloadCommand;
        bool _isDownloadVisible;
        bool _isDownloading;
        ICommand _replyCommand;
        bool _isReplyVisible;
        ICommand _replyAllCommand;
        bool _isReplyAllVisible;
        ICommand _forwardCommand;
        bool _isForwardVisible;
        ICommand _forwardAsAttachmentCommand;
        bool _isForwardAsAttachmentVisible;
        ICommand _saveCommand;
        bool _isSaveVisible;
        bool _isSaveInProgress;
        bool _isSecureMessageActionInProgress;
        ICommand _printCommand;
        bool _isPrintVisible;
        bool _isPrinting;
        ICommand _popOutCommand;
        bool _isPopOutVisible;
        ICommand _blockSenderCommand;
        bool _isBlockSenderVisible;
        ICommand _blockDomainCommand;
        bool _isBlockDomainVisible;
        ICommand _reportSpamCommand;
        bool _isReportSpamVisible;
        ICommand _reportPhishingCommand;
        bool _isReportPhishingVisible;
        bool _isReportMessageVisible;
        ICommand _reportMessageCommand;
        ICommand _exportCommand;
        bool _isExportVisible;
        bool _isPermitSenderVisible;
        bool _isPermitDomainVisible;
        ICommand _releaseCommand;
        ICommand _releaseEmailAndPermitAddressCommand;
        ICommand _releaseEmailAndPermitDomainCommand;
        bool _isReleaseVisible;
        bool _isReleaseMenuVisible;

        ICommand _rejectCommand;
        ICommand _rejectEmailAndBlockAddressCommand;
        ICommand _rejectEmailAndBlockDomainCommand;
        bool _isRejectVisible;
        bool _isRejectMenuVisible;
        bool _isExtendExpiryDateVisible;
        bool _isRecallVisible;
        ICommand _copyCommand;
        ICommand _composeCommand;
        ICommand _openAttachmentsCommand;
        ICommand _saveAttachmentsCommand;
        ICommand _displayBodyImagesCommand;
        ICommand _recallCommand;
        ICommand _extendExpiryDateCommand;
        ICommand _getSecureMessageDetailsCommand;
        ICommand _getDeliveryMetadataCommand;
        /// <summary>
        /// Null until assigned. SecureMessageStatusItemsCount reports 0 in that case instead of
        /// throwing.
        /// </summary>
        private ObservableCollection<SecureMessageRecipientModel> _secureMessageStatusListItems;
        private SecureMessageRecipientModel _currentSecureMessageStatusItem;
        /// <summary>
        /// Backing field of ContentState. It holds the enum's default value until set.
        /// </summary>
        DataContainerStateNames _contentState;

        #region Public Members
        /// <summary>
        /// The wrapped message. Setting it later does not rerun the null-array filling or recompute
        /// the counts and recipient fields; that happens only in the constructor.
        /// </summary>
        public MailMessage Original
        {
            get { return _original; }
            set { SetProperty(ref _original, value, "Original"); }
        }

        public string Headers
        {
            get { return _headers; }
            set { SetProperty(ref _headers, value, "Headers"); }
        }

        public int OtherRecipientCount
        {
            get { return _otherRecipientCount; }
            set { SetProperty(ref _otherRecipientCount, value, "OtherRecipientCount"); }
        }

        /// <summary>
        /// Computed from the field on every read. The OtherRecipientCount setter passes only its
        /// own name to SetProperty, so a binding to this property needs some other notice to
        /// refresh.
        /// </summary>
        public bool HasOtherRecipients { get { return _otherRecipientCount > 0; } }

        public bool HasToOrCcOrBcc
        {
            get { return _hasToOrCcOrBcc; }
            set { SetProperty(ref _hasToOrCcOrBcc, value, "HasToOrCcOrBcc"); }
        }

        /// <summary>
        /// Stays null when the message has no To addresses, because the constructor sets it only
        /// when To has one or more entries.
        /// </summary>
        public MailAddress FirstRecipient
        {
            get { return _firstRecipient; }
            set { SetProperty(ref _firstRecipient, value, "FirstRecipient"); }
        }

        public List<MailAddress> OtherRecipients
        {
            get { return _otherRecipients; }
            set { SetProperty(ref _otherRecipients, value, "OtherRecipients"); }
        }

        /// <summary>
        /// Summed over SelectedAttachments on each read, and 0 when none are selected. It raises no
        /// change notice of its own when the collection changes. Example: sizes 1200 and 800 give
        /// 2000.
        /// </summary>
        public decimal SelectedAttachmentsSize => SelectedAttachments.Sum(a => a.Size);
        /// <summary>
        /// HasToOrCcOrBcc is computed from these counts only in the constructor. Setting a count
        /// later does not update that flag.
        /// </summary>
        public int ToCount
        {
            get { return _toCount; }
            set
            {
                _toCount = value;
            }
        }

        public int CcCount
        {
            get { return _ccCount; }
            set
            {
                _ccCount = value;
            }
        }

        public int BccCount
        {
            get { return _bccCount; }
            set
            {
                _bccCount = value;
            }
        }

        /// <summary>
        /// Plain auto-property with no change notice. It is null unless a caller assigns a list.
        /// </summary>
        public IList<IDataItemViewModel> SelectedListItems { get; set; }

        public ObservableCollection<SecureMessageRecipientModel> SecureMessageStatusListItems
        {
            get { return _secureMessageStatusListItems; }
            set { SetProperty(ref _secureMessageStatusListItems, value, "SecureMessageStatusListItems"); }
        }

        public SecureMessageRecipientModel CurrentSecureMessageStatusItem
        {
            get { return _currentSecureMessageStatusItem; }
            set { SetProperty(ref _currentSecureMessageStatusItem, value, "CurrentSecureMessageStatusItem"); }
        }

        /// <summary>
        /// Returns the item count, or 0 while SecureMessageStatusListItems is null. It is computed
        /// on read and has no change notice of its own.
        /// </summary>
        public long SecureMessageStatusItemsCount { get
            {
                return SecureMessageStatusListItems != null ? SecureMessageStatusListItems.Count : 0;
            } }

        /// <summary>
        /// False both when no message is wrapped and when the message is not marked secure.
        /// </summary>
        public bool IsSecureMessage { get {  return _original != null && _original.IsSecureMessage; } }

        /// <summary>
        /// These auto-properties store values without any notice. A binding reads whatever value is
        /// present when it evaluates and is not told of later changes.
        /// </summary>
        public bool IsHeaderTextVisible {get; set; }

        public string HeaderText {get; set; }

        public bool IsSecureMessageDetailVisible { get; set; }

        public bool IsSecureMessagePolicyTitleTextVisible { get; set; }

        public bool IsExpandButtonEnabled { get; set; }

        public string SecureMessageSmash { get; set; }

        public string SecureMessagePolicyTitleText { get; set; }

        public bool IsPopOut
        {
            get { return _isPopOut; }
            set { SetProperty(ref _isPopOut, value, "IsPopOut"); }
        }

        public bool IsHeaderExpanded
        {
            get { return _isHeaderExpanded; }
            set { SetProperty(ref _isHeaderExpanded, value, "IsHeaderExpanded"); }
        }

        public bool IsSecureMessageDetailExpanded
        {
            get { return _isSecureMessageDetailExpanded; }
            set { SetProperty(ref _isSecureMessageDetailExpanded, value, "IsSecureMessageDetailExpanded"); }
        }

        public bool IsDeliveryMetadataExpanded
        {
            get { return _isDeliveryMetadataExpanded; }
            set { SetProperty(ref _isDeliveryMetadataExpanded, value, "IsDeliveryMetadataExpanded"); }
        }

        /// <summary>
        /// The public name OnHoldMailRouteString differs from the field _onHoldRouteString. The
        /// name passed to SetProperty matches the public name.
        /// </summary>
        public string OnHoldMailRouteString
        {
            get { return _onHoldRouteString; }
            set { SetProperty(ref _onHoldRouteString, value, "OnHoldMailRouteString"); }
        }

        public string OnHoldReasonCode
        {
            get { return _onHoldReasonCode; }
            set { SetProperty(ref _onHoldReasonCode, value, "OnHoldReasonCode"); }
        }

        public string OnHoldReason
        {
            get { return _onHoldReason; }
            set { SetProperty(ref _onHoldReason, value, "OnHoldReason"); }
        }

        /// <summary>
        /// Null until assigned. Replacing the collection goes through SetProperty; edits inside it
        /// arrive through the collection's own events.
        /// </summary>
        public ObservableCollection<DeliveryMetadataViewModel> DeliveryMetadata
        {
            get { return _deliveryMetadata; }
            set { SetProperty(ref _deliveryMetadata, value, "DeliveryMetadata"); }
        }

        /// <summary>
        /// Set only from outside. This class never builds the body from Original.
        /// </summary>
        public HtmlContext Body
        {
            get { return _body; }
            set { SetProperty(ref _body, value, "Body"); }
        }

        public bool IsSlidingPanelOverlayVisible
        {
            get { return _isSlidingPanelOverlayVisible; }
            set { SetProperty(ref _isSlidingPanelOverlayVisible, value, "IsSlidingPanelOverlayVisible"); }
        }

        public bool IsSuspicious
        {
            get { return _isSuspicious; }
            set { SetProperty(ref _isSuspicious, value, "IsSuspicious"); }
        }

        public bool IsExternalBannerVisible
        {
            get { return _isExternalBannerVisible; }
            set { SetProperty(ref _isExternalBannerVisible, value, "IsExternalBannerVisible"); }
        }

        public bool IsSuspiciousBannerVisible
        {
            get { return _isSuspiciousBannerVisible; }
            set { SetProperty(ref _isSuspiciousBannerVisible, value, "IsSuspiciousBannerVisible"); }
        }

        public bool IsRecalled
        {
            get { return _isRecalled; }
            set { SetProperty(ref _isRecalled, value, "IsRecalled"); }
        }

        public DataContainerStateNames ContentState
        {
            get { return _contentState; }
            set { SetProperty(ref _contentState, value, "ContentState"); }
        }

        public bool IsCommandViewEnabled
        {
            get { return _isCommandViewEnabled; }
            set { SetProperty(ref _isCommandViewEnabled, value, "IsCommandViewEnabled"); }
        }

        /// <summary>
        /// Its setter stores the command with no change notice. IsDownloading later casts the
        /// stored value to DelegateCommandBase.
        /// </summary>
        public ICommand DownloadCommand
        {
            get { return _downloadCommand; }
            set { _downloadCommand = value; }
        }

        public bool IsDownloadVisible
        {
            get { return _isDownloadVisible; }
            set { SetProperty(ref _isDownloadVisible, value, "IsDownloadVisible"); }
        }

        /// <summary>
        /// When the flag changes, DownloadCommand is asked to re-check CanExecute, so a command
        /// whose CanExecute looks at this flag follows the download as it starts and ends.
        /// DownloadCommand must already hold a DelegateCommandBase, or the cast or the call throws.
        /// </summary>
        public bool IsDownloading
        {
            get { return _isDownloading; }
            set
            {
                // The refresh runs only when SetProperty returns true. Setting the same value
                // again does nothing further.
                if (SetProperty(ref _isDownloading, value, "IsDownloading"))
                {
                    ((DelegateCommandBase)DownloadCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public ICommand ReplyCommand
        {
            get { return _replyCommand; }
            set { _replyCommand = value; }
        }

        public bool IsReplyVisible
        {
            get { return _isReplyVisible; }
            set { SetProperty(ref _isReplyVisible, value, "IsReplyVisible"); }
        }

        public ICommand ReplyAllCommand
        {
            get { return _replyAllCommand; }
            set { _replyAllCommand = value; }
        }

        public bool IsReplyAllVisible
        {
            get { return _isReplyAllVisible; }
            set { SetProperty(ref _isReplyAllVisible, value, "IsReplyAllVisible"); }
        }

        public ICommand ForwardCommand
        {
            get { return _forwardCommand; }
            set { _forwardCommand = value; }
        }

        public bool IsForwardVisible
        {
            get { return _isForwardVisible; }
            set { SetProperty(ref _isForwardVisible, value, "IsForwardVisible"); }
        }

        public ICommand ForwardAsAttachmentCommand
        {
            get { return _forwardAsAttachmentCommand; }
            set { _forwardAsAttachmentCommand = value; }
        }

        public bool IsForwardAsAttachmentVisible
        {
            get { return _isForwardAsAttachmentVisible; }
            set { SetProperty(ref _isForwardAsAttachmentVisible, value, "IsForwardAsAttachmentVisible"); }
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
            set { _saveCommand = value; }
        }

        public bool IsSaveVisible
        {
            get { return _isSaveVisible; }
            set { SetProperty(ref _isSaveVisible, value, "IsSaveVisible"); }
        }

        /// <summary>
        /// Same pattern as IsDownloading, for SaveCommand. A change triggers SaveCommand's
        /// CanExecute re-check, so SaveCommand must already hold a DelegateCommandBase.
        /// </summary>
        public bool IsSaveInProgress
        {
            get { return _isSaveInProgress; }
            set
            {
                if (SetProperty(ref _isSaveInProgress, value, "IsSaveInProgress"))
                {
                    ((DelegateCommandBase)SaveCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public ICommand PrintCommand
        {
            get { return _printCommand; }
            set { _printCommand = value; }
        }

        public bool IsPrintVisible
        {
            get { return _isPrintVisible; }
            set { SetProperty(ref _isPrintVisible, value, "IsPrintVisible"); }
        }

        /// <summary>
        /// Same pattern for PrintCommand, which must hold a DelegateCommandBase before this flag
        /// changes.
        /// </summary>
        public bool IsPrinting
        {
            get { return _isPrinting; }
            set
            {
                if (SetProperty(ref _isPrinting, value, "IsPrinting"))
                {
                    ((DelegateCommandBase)PrintCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Command setters from here through RejectCommand go through SetProperty, like the data
        /// properties. The two reject-and-block commands just after RejectCommand store their value
        /// directly instead.
        /// </summary>
        public ICommand PopOutCommand
        {
            get { return _popOutCommand; }
            set { SetProperty(ref _popOutCommand, value, "PopOutCommand"); }
        }

        public bool IsPopOutVisible
        {
            get { return _isPopOutVisible; }
            set { SetProperty(ref _isPopOutVisible, value, "IsPopOutVisible"); }
        }

        public ICommand BlockSenderCommand
        {
            get { return _blockSenderCommand; }
            set { SetProperty(ref _blockSenderCommand, value, "BlockSenderCommand"); }
        }

        public bool IsBlockSenderVisible
        {
            get { return _isBlockSenderVisible; }
            set { SetProperty(ref _isBlockSenderVisible, value, "IsBlockSenderVisible"); }
        }

        public ICommand BlockDomainCommand
        {
            get { return _blockDomainCommand; }
            set { SetProperty(ref _blockDomainCommand, value, "BlockDomainCommand"); }
        }

        public bool IsBlockDomainVisible
        {
            get { return _isBlockDomainVisible; }
            set { SetProperty(ref _isBlockDomainVisible, value, "IsBlockDomainVisible"); }
        }

        public ICommand ReportSpamCommand
        {
            get { return _reportSpamCommand; }
            set { SetProperty(ref _reportSpamCommand, value, "ReportSpamCommand"); }
        }

        public bool IsReportSpamVisible
        {
            get { return _isReportSpamVisible; }
            set { SetProperty(ref _isReportSpamVisible, value, "IsReportSpamVisible"); }
        }

        public ICommand ReportPhishingCommand
        {
            get { return _reportPhishingCommand; }
            set { SetProperty(ref _reportPhishingCommand, value, "ReportPhishingCommand"); }
        }

        public bool IsReportPhishingVisible
        {
            get { return _isReportPhishingVisible; }
            set { SetProperty(ref _isReportPhishingVisible, value, "IsReportPhishingVisible"); }
        }

        public bool IsReportMessageVisible
        {
            get { return _isReportMessageVisible; }
            set { SetProperty(ref _isReportMessageVisible, value, "IsReportMessageVisible"); }
        }

        public ICommand ReportMessageCommand
        {
            get { return _reportMessageCommand; }
            set { SetProperty(ref _reportMessageCommand, value, "ReportMessageCommand"); }
        }

        public ICommand ExportCommand
        {
            get { return _exportCommand; }
            set { SetProperty(ref _exportCommand, value, "ExportCommand"); }
        }

        public bool IsExportVisible
        {
            get { return _isExportVisible; }
            set { SetProperty(ref _isExportVisible, value, "IsExportVisible"); }
        }

        public bool IsPermitSenderVisible
        {
            get { return _isPermitSenderVisible; }
            set { SetProperty(ref _isPermitSenderVisible, value, "IsPermitSenderVisible"); }
        }

        public bool IsPermitDomainVisible
        {
            get { return _isPermitDomainVisible; }
            set { SetProperty(ref _isPermitDomainVisible, value, "IsPermitDomainVisible"); }
        }

        public ICommand ReleaseCommand
        {
            get { return _releaseCommand; }
            set { SetProperty(ref _releaseCommand, value, "ReleaseCommand"); }
        }

        public ICommand ReleaseEmailAndPermitAddressCommand
        {
            get { return _releaseEmailAndPermitAddressCommand; }
            set { SetProperty(ref _releaseEmailAndPermitAddressCommand, value, "ReleaseEmailAndPermitAddressCommand"); }
        }

        public ICommand ReleaseEmailAndPermitDomainCommand
        {
            get { return _releaseEmailAndPermitDomainCommand; }
            set { SetProperty(ref _releaseEmailAndPermitDomainCommand, value, "ReleaseEmailAndPermitDomainCommand"); }
        }

        /// <summary>
        /// IsReleaseVisible and IsReleaseMenuVisible are separate flags. Nothing in this class ties
        /// one to the other or to the three release commands.
        /// </summary>
        public bool IsReleaseVisible
        {
            get { return _isReleaseVisible; }
            set { SetProperty(ref _isReleaseVisible, value, "IsReleaseVisible"); }
        }

        public bool IsReleaseMenuVisible
        {
            get { return _isReleaseMenuVisible; }
            set { SetProperty(ref _isReleaseMenuVisible, value, "IsReleaseMenuVisible"); }
        }

        public ICommand RejectCommand
        {
            get { return _rejectCommand; }
            set { SetProperty(ref _rejectCommand, value, "RejectCommand"); }
        }

        public ICommand RejectEmailAndBlockAddressCommand
        {
            get { return _rejectEmailAndBlockAddressCommand; }
            set { _rejectEmailAndBlockAddressCommand = value; }
        }

        public ICommand RejectEmailAndBlockDomainCommand
        {
            get { return _rejectEmailAndBlockDomainCommand; }
            set { _rejectEmailAndBlockDomainCommand = value; }
        }

        public bool IsRejectVisible
        {
            get { return _isRejectVisible; }
            set { SetProperty(ref _isRejectVisible, value, "IsRejectVisible"); }
        }

        public bool IsRejectMenuVisible
        {
            get { return _isRejectMenuVisible; }
            set { SetProperty(ref _isRejectMenuVisible, value, "IsRejectMenuVisible"); }
        }

        public bool IsExtendExpiryDateVisible
        {
            get { return _isExtendExpiryDateVisible; }
            set { SetProperty(ref _isExtendExpiryDateVisible, value, "IsExtendExpiryDateVisible"); }
        }

        public bool IsRecallVisible
        {
            get { return _isRecallVisible; }
            set { SetProperty(ref _isRecallVisible, value, "IsRecallVisible"); }
        }

        /// <summary>
        /// A change refreshes CanExecute on both RecallCommand and ExtendExpiryDateCommand, in that
        /// order, so both must hold DelegateCommandBase instances. If the recall cast or call
        /// throws, the extend-expiry refresh does not run.
        /// </summary>
        public bool IsSecureMessageActionInProgress
        {
            get { return _isSecureMessageActionInProgress; }
            set
            {
                if (SetProperty(ref _isSecureMessageActionInProgress, value, "IsSecureMessageActionInProgress"))
                {
                    ((DelegateCommandBase)RecallCommand).RaiseCanExecuteChanged();
                    ((DelegateCommandBase)ExtendExpiryDateCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// From here on, commands are stored without change notice. Of these, only RecallCommand
        /// and ExtendExpiryDateCommand are cast and refreshed by this class.
        /// </summary>
        public ICommand CopyCommand
        {
            get { return _copyCommand; }
            set { _copyCommand = value; }
        }

        public ICommand ComposeCommand
        {
            get { return _composeCommand; }
            set { _composeCommand = value; }
        }

        public ICommand OpenAttachmentsCommand
        {
            get { return _openAttachmentsCommand; }
            set { _openAttachmentsCommand = value; }
        }

        public ICommand SaveAttachmentsCommand
        {
            get { return _saveAttachmentsCommand; }
            set { _saveAttachmentsCommand = value; }
        }

        public ICommand DisplayBodyImagesCommand
        {
            get { return _displayBodyImagesCommand; }
            set { _displayBodyImagesCommand = value; }
        }

        /// <summary>
        /// IsSecureMessageActionInProgress depends on this being a DelegateCommandBase.
        /// </summary>
        public ICommand RecallCommand
        {
            get { return _recallCommand; }
            set { _recallCommand = value; }
        }

        public ICommand ExtendExpiryDateCommand
        {
            get { return _extendExpiryDateCommand; }
            set { _extendExpiryDateCommand = value; }
        }

        public ICommand GetSecureMessageDetailsCommand
        {
            get { return _getSecureMessageDetailsCommand; }
            set { _getSecureMessageDetailsCommand = value; }
        }

        public ICommand GetDeliveryMetadataCommand
        {
            get { return _getDeliveryMetadataCommand; }
            set { _getDeliveryMetadataCommand = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Builds the recipient summary from the message once. The instance passed in is changed,
        /// because null To, Cc or Bcc arrays are replaced on it.
        /// </summary>
        public MessageDetailsItemViewModel(MailMessage original)
        {
            // Assigned first because every later step reads Original, not the parameter.
            Original = original;

            // Replacing null arrays with empty ones lets the count lines below, and any later
            // reader of Original.To, Cc or Bcc, use Length without null checks. A null message
            // skips this and leaves every count at 0.
            if (Original != null)
            {
                if (Original.To == null)
                {
                    Original.To = new MailAddress[0];
                }

                if (Original.Cc == null)
                {
                    Original.Cc = new MailAddress[0];
                }

                if (Original.Bcc == null)
                {
                    Original.Bcc = new MailAddress[0];
                }
            }

            // The null-conditional chain still matters for a null message, which gives 0 for each
            // count. Each count reads only its own array, so their order does not matter.
            ToCount = Original?.To?.Length ?? 0;
            BccCount = Original?.Bcc?.Length ?? 0;
            CcCount = Original?.Cc?.Length ?? 0;

            // Runs only when To has at least one address. Example: To with three addresses gives
            // ToCount 3, OtherRecipientCount 2, FirstRecipient the address at index 0, and
            // OtherRecipients a new list of all three.
            if (Original?.To != null && ToCount >= 1)
            {
                OtherRecipientCount = Original.To.Length - 1;
                FirstRecipient = Original.To[0];
                // A new List filled from the array, so later edits to OtherRecipients do not write
                // into Original.To.
                OtherRecipients = new List<MailAddress>(Original.To.ToList());
            }

            // True when any one of the three arrays is non-empty. Example: 0 To, 0 Cc and 2 Bcc
            // sum to 2, so the flag is true; a null message sums to 0 and gives false.
            HasToOrCcOrBcc = ToCount + CcCount + BccCount >= 1;
        }

        /// <summary>
        /// Leaves Original, FirstRecipient, OtherRecipients and the other non-Selected collections
        /// null and every count at 0. Only the four Selected collections are ready to use, and
        /// IsSecureMessage reads false.
        /// </summary>
        public MessageDetailsItemViewModel()
        {
        }
        #endregion
    }
}
