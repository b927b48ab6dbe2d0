namespace Evrania.Services.Outlook.Ttp.Cache
{
    using Evrania.Services.Outlook.Ttp.Model;

    /// <summary>
    /// TTP mail preview data cache.
    /// </summary>
    public class TtpMailPreviewDataCache : MemoryCache<TtpMailPreviewData>, ITtpMailPreviewDataCache
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpMailPreviewDataCache"/> class with a 50 item limit.
        /// </summary>
        public TtpMailPreviewDataCache() : base(50)
        {
        }

        #endregion Constructors
    }
}
