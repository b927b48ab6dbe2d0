/*
 * Holds the fields shown for one message in a list: addresses, subject, received date, size,
 * security and risk flags, hold details and an HTML body preview. Every property is a backing
 * field written through the base class's SetProperty. No property computes, validates or depends
 * on another, so any formatting or derivation belongs to whoever fills the item.
 */
using Evrania.Services.Outlook.Extension.Common;
using System;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public class MessageListItemViewModel : BaseDataItemViewModel
    {
        #region Fields

        private string _token;
        private string _legacySmash;
        private string _name;
        private string _fromAddress;
        private string _toAddress;
        private string _toDisplayName;
        /// <summary>
        /// Until it is assigned, ReceivedDate remains DateTime.MinValue, because that is the
        /// default for a DateTime field.
        /// </summary>
        private DateTime _receivedDate;
        private string _subject;
        /// <summary>
        /// Size is stored as text, so units and formatting come from the caller and no numeric
        /// value is kept for comparison.
        /// </summary>
        private string _size;
        /// <summary>
        /// Every flag starts as false, so a new item shows no attachment, security or risk trait
        /// until a caller sets one.
        /// </summary>
        private bool _hasAttachments;
        private bool _isSecureMessage;
        private bool _isSigned;
        private bool _isEncrypted;

        private bool _isSuspicious;
        private bool _isExternal;
        private bool _isRecalled;

        /// <summary>
        /// This field backs the OnHoldMailRouteString property even though the two names differ.
        /// All three on-hold fields stay null when the message is never given hold details.
        /// </summary>
        private string _onHoldRouteString;
        private string _onHoldReasonCode;
        private string _onHoldReason;

        /// <summary>
        /// BodyPreview holds a reference to an HtmlContext. Changing that object in place does not
        /// go through SetProperty; only assigning a new instance does.
        /// </summary>
        private HtmlContext _bodyPreview;

        #endregion

        #region Properties

        /// <summary>
        /// Token and LegacySmash are kept exactly as assigned, with no parsing or checks.
        /// </summary>
        public string Token
        {
            get => _token;
            set => SetProperty(ref _token, value);
        }

        public string LegacySmash
        {
            get => _legacySmash;
            set => SetProperty(ref _legacySmash, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string FromAddress
        {
            get => _fromAddress;
            set => SetProperty(ref _fromAddress, value);
        }

        public string ToAddress
        {
            get => _toAddress;
            set => SetProperty(ref _toAddress, value);
        }

        public string ToDisplayName
        {
            get => _toDisplayName;
            set => SetProperty(ref _toDisplayName, value);
        }

        public DateTime ReceivedDate
        {
            get => _receivedDate;
            set => SetProperty(ref _receivedDate, value);
        }

        public string Subject
        {
            get => _subject;
            set => SetProperty(ref _subject, value);
        }

        public string Size
        {
            get => _size;
            set => SetProperty(ref _size, value);
        }

        public bool HasAttachments
        {
            get => _hasAttachments;
            set => SetProperty(ref _hasAttachments, value);
        }

        public bool IsSecureMessage
        {
            get => _isSecureMessage;
            set => SetProperty(ref _isSecureMessage, value);
        }

        public bool IsSigned
        {
            get => _isSigned;
            set => SetProperty(ref _isSigned, value);
        }

        public bool IsEncrypted
        {
            get => _isEncrypted;
            set => SetProperty(ref _isEncrypted, value);
        }

        /// <summary>
        /// These getters use block bodies, but they return the backing field just as the other
        /// properties do.
        /// </summary>
        public string OnHoldMailRouteString
        {
            get { return _onHoldRouteString; }
            set => SetProperty(ref _onHoldRouteString, value);
        }

        public string OnHoldReasonCode
        {
            get { return _onHoldReasonCode; }
            set => SetProperty(ref _onHoldReasonCode, value);
        }

        public string OnHoldReason
        {
            get { return _onHoldReason; }
            set => SetProperty(ref _onHoldReason, value);
        }

        public HtmlContext BodyPreview
        {
            get => _bodyPreview;
            set => SetProperty(ref _bodyPreview, value);
        }

        /// <summary>
        /// These three flags are declared separately from the earlier flags but work the same way:
        /// each is a plain boolean set through SetProperty.
        /// </summary>
        public bool IsSuspicious
        {
            get => _isSuspicious;
            set => SetProperty(ref _isSuspicious, value);
        }
        public bool IsExternal
        {
            get => _isExternal;
            set => SetProperty(ref _isExternal, value);
        }

        public bool IsRecalled
        {
            get => _isRecalled;
            set => SetProperty(ref _isRecalled, value);
        }

        #endregion
    }
}
