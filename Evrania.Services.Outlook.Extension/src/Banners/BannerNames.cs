namespace Evrania.Services.Outlook.Extension.Banners
{
    /// <summary>
    /// Defines static banner names
    /// </summary>
    public enum BannerNames
    {
        /// <summary>
        /// Indicates a `Suspicious Message` banner
        /// </summary>
        SuspiciousMessageBanner,

        /// <summary>
        /// Indicates an `External Sender` banner
        /// </summary>
        ExternalMessageBanner,

        /// <summary>
        /// Indicates a `Mail Recalled` banner
        /// </summary>
        RecalledMessageBanner,

        // The names the TTP banners are added and looked up under (015): the same banners.
        Suspicious = SuspiciousMessageBanner,
        External = ExternalMessageBanner,
        ExternalRecipient = ExternalMessageBanner,
        RecalledMessage = RecalledMessageBanner
    }
}
