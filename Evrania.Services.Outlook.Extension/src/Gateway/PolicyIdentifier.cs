namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// Contains service policy identifiers.
    /// </summary>
    public enum PolicyIdentifier
    {
        /// <summary>
        /// Instructs to stationary policy.
        /// </summary>
        Stationary = 20010,

        /// <summary>
        /// Instructs to secure send policy.
        /// </summary>
        SecureSend = 10080,

        /// <summary>
        /// Instructs to closed circuit messaging policy.
        /// </summary>
        ClosedCircuitMessaging = 20400,

        /// <summary>
        /// Instructs to document services policy.
        /// </summary>
        Document = 20310,

        /// <summary>
        /// Instructs to strip and link policy.
        /// </summary>
        StripAndLink = 20070
    }
}
