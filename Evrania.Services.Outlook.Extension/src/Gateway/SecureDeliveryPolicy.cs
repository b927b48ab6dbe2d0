namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// Contains secure deliver policies.
    /// </summary>
    public enum SecureDeliveryPolicy
    {
        /// <summary>
        /// Instructs to stop normal delivery.
        /// </summary>
        Normal,

        /// <summary>
        /// Instructs to deliver message as TLS, fallback to non-TLS.
        /// </summary>
        TlsWithNonTlsFallback,

        /// <summary>
        /// Instructs to deliver message as TLS or not at all.
        /// </summary>
        ForceTls,

        /// <summary>
        /// Instructs to deliver message as TLS, upgrade to Closed Circuit Messaging.
        /// </summary>
        TlsWithCcmFallback,
    }
}
