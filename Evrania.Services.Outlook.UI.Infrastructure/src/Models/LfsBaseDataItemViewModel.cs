using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     LFS Base <see cref="IDataItemViewModel"/>
    /// </summary>
    public abstract class LfsBaseDataItemViewModel : BaseDataItemViewModel
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<LfsBaseDataItemViewModel>();

        /// <summary>
        /// Only ValidUntil, CompletedChunks and the other mutable values have fields; identity and
        /// size values are get-only.
        /// </summary>
        private DateTime? _validUntil;
        private IEnumerable<string> _recipientsList;
        private long _completedChunks;
        private int _accessed;
        private int _percentageComplete;
        private LfsMailItemStatus _status;
        private IEnumerable<LargeFileAttachmentInfo> _attachments;
        private ICommand _popOutCommand;
        private bool _isPopOutVisible;

        /// <summary>
        ///     New instance
        /// </summary>
        /// <param name="id"></param>
        /// <param name="recipientList"></param>
        /// <param name="subject"></param>
        /// <param name="sentDate"></param>
        /// <param name="validUntil"></param>
        /// <param name="accessed"></param>
        /// <param name="totalSize"></param>
        protected LfsBaseDataItemViewModel(string id,
                                           IEnumerable<string> recipientList,
                                           string subject,
                                           DateTime? sentDate,
                                           DateTime? validUntil,
                                           int accessed,
                                           long totalSize)
        {
            Id = id;
            RecipientsList = recipientList;
            Subject = subject;            
            SentDate = sentDate;
            ValidUntil = validUntil;
            TotalSize = totalSize;
            Accessed = accessed;
            // The limit is read from current settings when the item is made, so a later settings
            // change does not affect existing items.
            MaxExpiryDays = (int)LargeFileShareSettings.Current.MaxExpiryDays;
        }

        /// <summary>
        ///     New instance
        /// </summary>
        /// <param name="id"></param>
        /// <param name="repositoryId"></param>
        /// <param name="recipientList"></param>
        /// <param name="subject"></param>
        /// <param name="sentDate"></param>
        /// <param name="validUntil"></param>
        /// <param name="status"></param>
        /// <param name="accessed"></param>
        /// <param name="totalSize"></param>
        /// <param name="totalChunks"></param>
        /// <param name="completedChunks"></param>
        protected LfsBaseDataItemViewModel(string id, long repositoryId, IEnumerable<string> recipientList, string subject,
                                           DateTime? sentDate,
                                           DateTime? validUntil,
                                           LfsMailItemStatus status,
                                           int accessed,
                                           long totalSize,
                                           long totalChunks,
                                           long completedChunks)
                                                : this(id, recipientList, subject, sentDate, validUntil, accessed, totalSize)
        {
            // Status is set after the chained constructor, so it overrides the SentExpired status
            // that assigning an old ValidUntil may already have set.
            Status = status;
            RepositoryId = repositoryId;
            TotalChunks = totalChunks;
            CompletedChunks = completedChunks;
        }

        /// <summary>
        ///     LfsItem Unique Identifier
        /// </summary>
        public string Id { get; }

        /// <summary>
        ///     LfsItem's Evrania Grid Repository Id
        /// </summary>
        public long RepositoryId { get; }

        /// <summary>
        ///     Recipients that the LfsItem was shared/is being shared with
        /// </summary>
        public IEnumerable<string> RecipientsList
        {
            get => _recipientsList;
            // A new list raises RecipientCount, HasMultipleRecipients and Recipients, the
            // properties computed from it.
            set => SetProperty(protField: ref _recipientsList, 
                               value: value, 
                               triggerNotifyForDependentProperties: new string[] { nameof(RecipientCount), nameof(HasMultipleRecipients), nameof(Recipients) });
        }

        /// <summary>
        ///     Recipients' <see cref="Windows.Interfaces.Data.MailAddress.Address"/>
        ///     delimited by a comma and whitespace
        /// </summary>
        public string Recipients
        {
            get
            {
                // An empty list yields null rather than an empty string.
                if (RecipientsList != null &&
                    RecipientsList.Any())
                {
                    // Two addresses give "a, b".
                    return string.Join(", ", RecipientsList);
                }

                return null;
            }
        }

        /// <summary>
        ///     Easy way to access the Recipient List Count
        /// </summary>
        public int RecipientCount
        {
            get
            {
                if (RecipientsList == null ||
                    !RecipientsList.Any())
                    return 0;

                return RecipientsList.Count();
            }
        }

        /// <summary>
        ///     Whether has multiple recipients <see cref="RecipientCount"/>
        /// </summary>
        public bool HasMultipleRecipients => RecipientCount > 1;

        /// <summary>
        ///     The LFS Email Subject
        /// </summary>
        public string Subject { get; }

        /// <summary>
        ///     Gets the total size of the LFS Item
        /// </summary>
        public long TotalSize { get; }

        /// <summary>
        ///     Gets the sent date of the LFS Item
        /// </summary>
        public DateTime? SentDate { get; }

        /// <summary>
        ///     Gets the valid until date of the LFS item
        /// </summary>
        public DateTime? ValidUntil
        {
            get => _validUntil;
            set
            {
                if (SetProperty(protField: ref _validUntil,
                                value: value, 
                                triggerNotifyForDependentProperties: new string[] { nameof(IsActive), nameof(ExpiryDaysRemaining)}))
                {
                    // A null or past date turns the item into SentExpired; a future date keeps the
                    // current status.
                    Status = _validUntil > DateTime.Now ? Status : LfsMailItemStatus.SentExpired;
                }
            }
        }

        /// <summary>
        ///     ValidUntil range start day (Today)
        /// </summary>
        public DateTime? ExpiryRangeStartDate => DateTime.Today;

        /// <summary>
        /// Null when SentDate is null, e.g. sent on the 1st with 30 days allowed ends on the 31st.
        /// </summary>
        public DateTime? ExpiryRangeEndDate => SentDate + TimeSpan.FromDays(MaxExpiryDays);

        /// <summary>
        ///     Gets the number of expiry days remaining
        /// </summary>
        public int ExpiryDaysRemaining => _validUntil != null && _validUntil > DateTime.Today ?
                                                (_validUntil.Value - DateTime.Today).Days : 0;

        /// <summary>
        ///     Status of the Sent file(s)
        /// </summary>
        public LfsMailItemStatus Status
        {
            get => _status;
            // Also raises IsActive, which depends on Status.
            private set => SetProperty(ref _status, value, nameof(Status), nameof(IsActive));
        }

        /// <summary>
        ///     Gets whether the <see cref="Status"/> equals <see cref="LfsMailItemStatus.SentActive"/>
        /// </summary>
        public bool IsActive => Status == LfsMailItemStatus.SentActive;

        /// <summary>
        ///     Gets whether the expiry date on the LFS item can be extended
        /// </summary>
        public bool CanExtendExpiry
        {
            get
            {
                var maxExpiryDaysEnabled = MaxExpiryDays;

                if (SentDate != null)
                {
                    // Time of day is dropped, so an item reaching its limit today can no longer be
                    // extended.
                    var maxDateAllowed = (SentDate.Value + TimeSpan.FromDays(maxExpiryDaysEnabled)).Date;

                    return maxDateAllowed > DateTime.Today;
                }

                return false;
            }
        }

        /// <summary>
        ///     Number of times the LFS Short Url has been accessed
        /// </summary>
        public int Accessed
        {
            get => _accessed;
            set => SetProperty(ref _accessed, value, nameof(Accessed));
        }

        /// <summary>
        ///     Total Number of Chunks for this LFS Message
        /// </summary>
        public long TotalChunks { get; }

        /// <summary>
        ///     Gets or Sets the number of chunks uploaded
        /// </summary>
        public long CompletedChunks
        {
            get => _completedChunks;
            set
            {
                if(SetProperty(ref _completedChunks, value, nameof(CompletedChunks)))
                {
                    // Update Completion Percentage
                    PercentageComplete = TotalChunks > 0 && TotalChunks >= CompletedChunks ? (int)(((double)CompletedChunks / (double)TotalChunks) * 100) : 0;
                }
            }
        }

        /// <summary>
        ///     Gets or Sets the status percentage complete for an upload
        /// </summary>
        public int PercentageComplete
        {
            get => _percentageComplete;
            set => SetProperty(ref _percentageComplete, value, nameof(PercentageComplete));
        }

        /// <summary>
        ///     Number of days before a LFS-Item's ValidUntil expires
        /// </summary>
        public int MaxExpiryDays { get; set; }

        /// <summary>
        ///     Gets or Sets a list of <see cref="LargeFileAttachmentInfo"/>
        /// </summary>
        public IEnumerable<LargeFileAttachmentInfo> Attachments
        {
            get => _attachments;
            // Also raises HasAttachments, which is read from this list.
            set => SetProperty(ref _attachments, value, nameof(Attachments), nameof(HasAttachments));
        }

        /// <summary>
        ///     Whether there are attachments
        /// </summary>
        public bool HasAttachments
        {
            get
            {
                var attachments = _attachments;

                if(attachments == null)
                    return false;

                return attachments.Any();
            }
        }

        /// <summary>
        ///     Gets or Sets the Expand LFS Items <see cref="ICommand"/>
        /// </summary>
        public ICommand PopOutCommand
        {
            get => _popOutCommand;
            set => SetProperty(ref _popOutCommand, value, nameof(PopOutCommand));
        }

        public bool IsPopOutVisible
        {
            get => _isPopOutVisible;
            set => SetProperty(ref _isPopOutVisible, value, nameof(IsPopOutVisible));
        }

        /// <summary>
        ///     Updates existing <see cref="LfsBaseDataItemViewModel"/> with new information contained
        ///     within a <see cref="LfsSentItem"/>
        /// </summary>
        /// <param name="lfsSentItem"></param>
        public void UpdateFrom(LfsSentItem lfsSentItem)
        {
            if (lfsSentItem != null &&
                Id.Equals(lfsSentItem.Id))
            {
                // The expiry from the server is turned into local time before it is compared, so
                // it matches the other local dates used here.
                if (ValidUntil != lfsSentItem.ExpiryDate.ToLocalTime())
                    ValidUntil = lfsSentItem.ExpiryDate.ToLocalTime();
            }
        }

        /// <summary>
        ///     Updates existing <see cref="LfsBaseDataItemViewModel"/> with new
        ///     information contained in a <see cref="LfsMessageUploadStatus"/>
        /// </summary>
        /// <param name="lfsMessageUpload"></param>
        public void UpdateFrom(LfsMessageUploadStatus lfsMessageUpload)
        {
            if (lfsMessageUpload != null &&
                Id.Equals(lfsMessageUpload.MailItemEntryId))
            {
                // Only the status and chunk count are taken from an upload record, and only when
                // its entry id matches this Id.
                var messageStatus = ConvertStatusFrom(lfsMessageUpload.State);
                if (Status != messageStatus)
                    Status = messageStatus;

                if (CompletedChunks != lfsMessageUpload.CompletedChunks)
                    CompletedChunks = lfsMessageUpload.CompletedChunks;
            }
        }

        /// <summary>
        ///     Convert LFS Status datatype to relative LFS data type
        ///     Sent Status
        /// </summary>
        /// <param name="messageState"><see cref="LfsMessageState"/></param>
        /// <returns></returns>
        public static LfsMailItemStatus ConvertStatusFrom(LfsMessageState messageState)
        {
            switch (messageState)
            {
                case LfsMessageState.Canceled:
                    return LfsMailItemStatus.Cancelled;

                case LfsMessageState.Failed:
                    return LfsMailItemStatus.Failed;

                case LfsMessageState.Pending:
                    return LfsMailItemStatus.Created;

                case LfsMessageState.Queued:
                    return LfsMailItemStatus.Queued;

                case LfsMessageState.Processing:
                    return LfsMailItemStatus.Uploading;

                case LfsMessageState.Committing:
                    return LfsMailItemStatus.Committing;

                case LfsMessageState.Sending:
                    return LfsMailItemStatus.Sending;

                case LfsMessageState.Completed:
                    return LfsMailItemStatus.SentActive;

                // Any state not listed maps to Unknown.
                default:
                    return LfsMailItemStatus.Unknown;
            }
        }

        /// <summary>
        ///     Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        ///     A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString() => Id ?? "";

        /// <summary>
        ///     Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>
        ///     <c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Status and ValidUntil are part of equality, so an item with the same Id compares
            // unequal once either changes.
            return (obj is LfsBaseDataItemViewModel &&
                    ((LfsBaseDataItemViewModel)obj).Id == this.Id && 
                    ((LfsBaseDataItemViewModel)obj).Status == this.Status &&
                    ((LfsBaseDataItemViewModel)obj).Subject == this.Subject &&
                    ((LfsBaseDataItemViewModel)obj).SentDate == this.SentDate &&
                    ((LfsBaseDataItemViewModel)obj).ValidUntil == this.ValidUntil &&
                    ((LfsBaseDataItemViewModel)obj).TotalSize == this.TotalSize);
        }

        /// <summary>
        ///     Gets the hash code of instantiated object.
        /// </summary>
        /// <returns>
        ///     A <see cref="int"/> that represents the hash code of this instance.
        /// </returns>
        public override int GetHashCode() => Id.GetHashCode();
    }
}
