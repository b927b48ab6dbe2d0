namespace System
{
    /// <summary>
    /// Represents available implementations for RFC 2822 date handling.
    /// </summary>
    public enum Rfc2822Impl
    {
        /// <summary>
        /// Legacy implementation.
        /// </summary>
        Legacy = 0,

        /// <summary>
        /// Relaxed date parsing for non-standard formats.
        /// </summary>
        Relaxed = 1,

        /// <summary>
        /// MailDate parsing implementation.
        /// </summary>
        MailDateFormat = 2,

        /// <summary>
        /// Simple date format implementation.
        /// </summary>
        SimpleDateFormat = 3,

        /// <summary>
        /// Cross-platform regex-based date parsing.
        /// </summary>
        CrossPlatform = 4
    }
}
