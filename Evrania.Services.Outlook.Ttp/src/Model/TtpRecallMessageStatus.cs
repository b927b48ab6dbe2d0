namespace Evrania.Services.Outlook.Ttp.Model
{
    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Data structure holding information about whether the mail item can be recalled.
    /// </summary>
    public class TtpRecallMessageStatus
    {
        #region Public Properties

        /// <summary>
        /// Gets whether this message can be recalled.
        /// </summary>
        public bool CanBeRecalled { get; }

        /// <summary>
        /// Gets whether this message has been recalled.
        /// </summary>
        public bool IsRecalled { get; }

        /// <summary>
        /// Gets whether this message is a secure mail item encrypted by OME or TLX.
        /// </summary>
        public bool IsSecure { get; }

        /// <summary>
        /// Gets whether mail item content has been stubbed/trimmed by the operator.
        /// </summary>
        public bool IsStubbed { get; }

        /// <summary>
        /// Gets whether this message has any internal recipients.
        /// </summary>
        public bool ContainsInternalRecipients { get; }

        /// <summary>
        /// Gets whether this message has any external recipients.
        /// </summary>
        public bool ContainsExternalRecipients { get; }

        /// <summary>
        /// Gets whether this email was sent by the current logged in user.
        /// </summary>
        public bool IsCurrentUserTheSender { get; }

        /// <summary>
        /// Gets the mail item X-SMASH information.
        /// </summary>
        public MailXSmash MailXSmash { get; }

        /// <summary>
        /// Gets whether this message has both internal and external recipients.
        /// </summary>
        public bool ContainsMixedRecipients { get; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpRecallMessageStatus"/> class with the specified parameters.
        /// </summary>
        /// <param name="canBeRecalled">Whether this message can be recalled.</param>
        /// <param name="isRecalled">Whether this message has been recalled.</param>
        /// <param name="containsInternalRecipients">Whether this message has any internal recipients.</param>
        /// <param name="containsExternalRecipients">Whether this message has any external recipients.</param>
        /// <param name="isSecure">Whether this message is a secure mail item encrypted by OME or TLX.</param>
        /// <param name="isStubbed">Whether mail item content has been stubbed/trimmed by the operator.</param>
        /// <param name="isCurrentUserTheSender">Whether this email was sent by the current logged in user.</param>
        /// <param name="mailXSmash">The mail item X-SMASH information.</param>
        public TtpRecallMessageStatus(bool canBeRecalled, bool isRecalled, bool containsInternalRecipients, bool containsExternalRecipients, bool isSecure, bool isStubbed, bool isCurrentUserTheSender, MailXSmash mailXSmash)
        {
            // Every value is fixed here, and there is no parameterless constructor. All the flags
            // are bools, so callers must keep the argument order: internal and external recipients
            // come before secure and stubbed.
            CanBeRecalled = canBeRecalled;
            IsRecalled = isRecalled;
            ContainsInternalRecipients = containsInternalRecipients;
            ContainsExternalRecipients = containsExternalRecipients;
            // Derived rather than passed in: it is true only when both flags are true, so true
            // with false gives false.
            ContainsMixedRecipients = containsInternalRecipients & containsExternalRecipients;
            IsSecure = isSecure;
            IsStubbed = isStubbed;
            IsCurrentUserTheSender = isCurrentUserTheSender;
            MailXSmash = mailXSmash;
        }

        #endregion Constructors
    }
}
