using System;
// ReSharper disable StyleCop.SA1633  => File header should contain a Copyright element

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     Represents a Un-Sent <see cref="IDataItemViewModel"/> for
    ///     Composing an Email on what was returned to client from
    ///     evrania when an Email "BOUNCED"
    /// </summary>
    public class BouncedMessageItemViewModel : BaseDataItemViewModel
    {
        #region Fields

        /// <summary>
        ///     <see cref="Token"/> Value
        /// </summary>
        private string _token;
        /// <summary>
        ///     <see cref="ArchiveId"/> Value
        /// </summary>
        private string _archiveId;
        /// <summary>
        /// Date and Time are kept as separate values, each with its own change notification.
        /// </summary>
        private DateTime _date;
        /// <summary>
        ///     <see cref="Description"/> Value
        /// </summary>
        private string _description;
        /// <summary>
        /// EmailId, QueueType, Route, Size and Type are stored as 64-bit values, so each holds what
        /// the source supplies without narrowing.
        /// </summary>
        private long _emailId;
        /// <summary>
        /// From, Subject and To are held as plain text as received; no parsing or validation
        /// happens here.
        /// </summary>
        private string _from;
        private bool _hasAttachments;
        private string _info;
        private string _queueDescription;
        /// <summary>
        /// QueueType sits next to QueueDescription, the text shown for the same queue entry.
        /// </summary>
        private long _queueType;
        /// <summary>
        ///     <see cref="RemoteIp"/> Value
        /// </summary>
        private string _remoteIp;
        /// <summary>
        /// RemoteName sits next to RemoteIp for the same remote end.
        /// </summary>
        private string _remoteName;
        /// <summary>
        ///     <see cref="Route"/> Value
        /// </summary>
        private long _route;
        private string _subject;
        private long _size;
        private DateTime _time;
        /// <summary>
        ///     <see cref="To"/> Value
        /// </summary>
        private string _to;
        /// <summary>
        /// Every property below goes through SetProperty, so a binding is notified only when its
        /// value is assigned.
        /// </summary>
        private long _type;

        #endregion

        #region BouncedMessageItemViewModel Member Implementations

        /// <summary>
        ///     Gets or Sets the <see cref="Token"/>
        /// </summary>
        public string Token
        {
            get => _token;
            set => SetProperty(protField: ref _token, value: value, propertyName: nameof(Token));
        }

        /// <summary>
        ///     Gets or Sets the Archive Id
        /// </summary>
        public string ArchiveId
        {
            get => _archiveId;
            set => SetProperty(protField: ref _archiveId, value: value, propertyName: nameof(ArchiveId));
        }

        /// <summary>
        /// Date is not combined with Time here; callers that need one moment must join them.
        /// </summary>
        public DateTime Date
        {
            get => _date;
            set => SetProperty(protField: ref _date, value: value, propertyName: nameof(Date));
        }

        /// <summary>
        ///     Gets or Sets the bounce reason
        /// </summary>
        public string Description
        {
            get => _description;
            set => SetProperty(protField: ref _description, value: value, propertyName: nameof(Description));
        }

        /// <summary>
        /// EmailId is separate from Token and ArchiveId; all three are stored independently.
        /// </summary>
        public long EmailId
        {
            get => _emailId;
            set => SetProperty(protField: ref _emailId, value: value, propertyName: nameof(EmailId));
        }

        public string From
        {
            get => _from;
            set => SetProperty(protField: ref _from, value: value, propertyName: nameof(From));
        }

        /// <summary>
        /// HasAttachments is a stored flag set by the caller, not derived from any attachment list.
        /// </summary>
        public bool HasAttachments
        {
            get => _hasAttachments;
            set => SetProperty(protField: ref _hasAttachments, value: value, propertyName: nameof(HasAttachments));
        }

        /// <summary>
        /// Info, like Description, is free text held as given.
        /// </summary>
        public string Info
        {
            get => _info;
            set => SetProperty(protField: ref _info, value: value, propertyName: nameof(Info));
        }

        public string QueueDescription
        {
            get => _queueDescription;
            set => SetProperty(protField: ref _queueDescription, value: value, propertyName: nameof(QueueDescription));
        }

        public long QueueType
        {
            get => _queueType;
            set => SetProperty(protField: ref _queueType, value: value, propertyName: nameof(QueueType));
        }

        /// <summary>
        ///     Remote Evrania Ip
        /// </summary>
        public string RemoteIp
        {
            get => _remoteIp;
            set => SetProperty(protField: ref _remoteIp, value: value, propertyName: nameof(RemoteIp));
        }

        public string RemoteName
        {
            get => _remoteName;
            set => SetProperty(protField: ref _remoteName, value: value, propertyName: nameof(RemoteName));
        }

        /// <summary>
        ///     Email <see cref="IDataItemViewModel.DataItem"/> Route
        /// </summary>
        public long Route
        {
            get => _route;
            set => SetProperty(protField: ref _route, value: value, propertyName: nameof(Route));
        }

        public string Subject
        {
            get => _subject;
            set => SetProperty(protField: ref _subject, value: value, propertyName: nameof(Subject));
        }

        /// <summary>
        /// Size is kept as a long with no unit conversion in this class.
        /// </summary>
        public long Size
        {
            get => _size;
            set => SetProperty(protField: ref _size, value: value, propertyName: nameof(Size));
        }

        public DateTime Time
        {
            get => _time;
            set => SetProperty(protField: ref _time, value: value, propertyName: nameof(Time));
        }

        /// <summary>
        ///     The <see cref="IDataItemViewModel.DataItem"/>es Recipient list
        /// </summary>
        public string To
        {
            get => _to;
            set => SetProperty(protField: ref _to, value: value, propertyName: nameof(To));
        }

        public long Type
        {
            get => _type;
            set => SetProperty(protField: ref _type, value: value, propertyName: nameof(Type));
        }
        #endregion
    }
}
