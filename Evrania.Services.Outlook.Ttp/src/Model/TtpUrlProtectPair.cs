namespace Evrania.Services.Outlook.Ttp.Model
{
    using System;

    /// <summary>
    /// Defines the TTP URL protect pair.
    /// </summary>
    public struct TtpUrlProtectPair : IComparable<TtpUrlProtectPair>
    {
        #region Public Properties

        /// <summary>
        /// Gets the url.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Gets the url protect url.
        /// </summary>
        public string ShortUrl { get; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpUrlProtectPair"/> class.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="shortUrl">The url protected url.</param>
        public TtpUrlProtectPair(string url, string shortUrl)
        {
            // As a struct, default(TtpUrlProtectPair) has both Url and ShortUrl null.
            Url = url;
            ShortUrl = shortUrl;
        }

        #endregion Constructors

        #region IComparable<TtpUrlProtectPair> Members

        /// <summary>
        /// Compares the current TTP URL Protect pair with another TTP URL Protect pair.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        public int CompareTo(TtpUrlProtectPair other)
        {
            // Ordered by ShortUrl only, ignoring case. Two pairs with the same short URL but
            // different full URLs compare as 0, and a null ShortUrl sorts before any string.
            return string.Compare(ShortUrl, other.ShortUrl, StringComparison.OrdinalIgnoreCase);
        }

        #endregion IComparable<TtpUrlProtectPair> Members
    }
}
