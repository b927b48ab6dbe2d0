namespace System
{
    /// <summary>
    /// The RFC 2822 algoritm implementation.
    /// </summary>
    public enum Rfc2822Impl
    {
        /// <summary>
        /// Evrania's algorithm, which is this same copy of ZMailer's algoritm but from the alternative Evrania's source code.
        /// </summary>
        Legacy,

        /// <summary>
        /// Mail::Box implementation, which is a free and open Perl.
        /// </summary>
        MailDateFormat,

        /// <summary>
        /// SimpleDateFormat implementation, by combining several open implementations from IT departments and communities who belive on open source.
        /// </summary>
        SimpleDateFormat,

        /// <summary>
        /// Relaxed and CrossPlatform go to separate parsers, which read the whole string and ignore
        /// the start position.
        /// </summary>
        Relaxed,

        CrossPlatform
    }
}
