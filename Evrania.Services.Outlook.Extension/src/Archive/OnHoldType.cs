using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.Archive
{
    /// <summary>
    /// Defines available on-hold message types.
    /// </summary>
    public enum OnHoldType
    {
        /// <summary>
        /// Instructs to assume personal on-hold messages.
        /// </summary>
        Personal,

        /// <summary>
        /// Instructs to assume moderated on-hold messages.
        /// </summary>
        Moderated,

        PersonalOnHold = Personal,

        ModeratedOnHold = Moderated,

        Moderation = Moderated
    }
}
