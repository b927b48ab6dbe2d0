using Evrania.Services.Windows.Interfaces.Data;
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Observable mailbox entry for list binding, holding address, avatar, primary flag and
    /// selection state.
    /// </summary>
    public class Mailbox : ObservableBase
    {
        #region Fields

        private bool _isPrimary;

        private MailAddress _mailboxAddress;

        private bool _selected;

        private byte[] _avatar;

        #endregion

        #region Constructors

        /// <param name="address">The customer main email address in the format person@domain.com.</param>
        /// <param name="avatar">The personal avatar associated with the mailbox.</param>
        /// <param name="isPrimary">A value indicating whether this mailbox represents the user’s primary mailbox.</param>
        public Mailbox(MailAddress address, byte[] avatar, bool isPrimary = false)
        {
            // Address and avatar may be null; the constructor doesn't check them.
            IsPrimary = isPrimary;
            MailboxAddress = address;
            Avatar = avatar;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance is primary.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is primary; otherwise, <c>false</c>.
        /// </value>
        public bool IsPrimary
        {
            get { return _isPrimary; }
            set { SetProperty(ref _isPrimary, value); }
        }

        /// <summary>
        /// Gets or sets the mailbox address.
        /// </summary>
        /// <value>
        /// The mailbox address.
        /// </value>
        public MailAddress MailboxAddress
        {
            get { return _mailboxAddress; }
            set { SetProperty(ref _mailboxAddress, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Mailbox" /> is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if selected; otherwise, <c>false</c>.
        /// </value>
        public bool Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }

        /// <summary>
        /// Gets or sets the avatar (if available).
        /// </summary>
        /// <value>The avatar.</value>
        public byte[] Avatar
        {
            get { return _avatar; }
            // The array reference is stored, so changing its bytes in place raises no change
            // notification.
            set { SetProperty(ref _avatar, value); }
        }

        #endregion
    }
}
