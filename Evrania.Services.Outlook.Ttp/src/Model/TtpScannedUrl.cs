namespace Evrania.Services.Outlook.Ttp.Model
{
    using System;

    /// <summary>
    /// Defines the TTP scanned URL.
    /// </summary>
    public class TtpScannedUrl : IComparable<TtpScannedUrl>
    {
        #region Public Properties

        /// <summary>
        /// Gets the url.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Gets whether this url is safe.
        /// </summary>
        public bool IsSafe { get; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpScannedUrl"/> class.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="isSafe">Whether this url is safe.</param>
        public TtpScannedUrl(string url, bool isSafe)
        {
            Url = url;
            IsSafe = isSafe;
        }

        #endregion Constructors

        #region IComparable<TtpScannedUrl> Members

        /// <summary>
        /// Compares the current TTP scanned url with another TTP scanned url.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        public int CompareTo(TtpScannedUrl other)
        {
            return string.Compare(Url, other.Url, StringComparison.OrdinalIgnoreCase);
        }

        #endregion IComparable<TtpScannedUrl> Members
    }
}
