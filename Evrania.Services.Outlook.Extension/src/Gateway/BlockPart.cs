namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// Contains block list parts.
    /// </summary>
    public enum BlockPart
    {
        /// <summary>
        /// Instructs to add entry to block list as full email address.
        /// </summary>
        Address,

        /// <summary>
        /// Instructs to add entry to block list as email address domain.
        /// </summary>
        Domain,

        /// <summary>
        /// The name some callers use for blocking the full sender address.
        /// </summary>
        Block = Address,

        Email = Address,

        Sender = Address,
    }
}
