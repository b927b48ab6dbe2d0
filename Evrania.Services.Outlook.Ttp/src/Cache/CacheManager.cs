namespace Evrania.Services.Outlook.Ttp.Cache
{
    using System;

    /// <summary>
    /// The TTP cache manager.
    /// </summary>
    public class CacheManager : ICacheManager, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static ICacheManager _instance;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheManager"/> class.
        /// </summary>
        public CacheManager()
        {
            // Each manager owns its four caches. The preview cache sets its own 50-item limit in
            // its constructor.
            _ttpMessageCache = new TtpMessageCache();
            _ttpMailPreviewDataCache = new TtpMailPreviewDataCache();
            _ttpUrlProtectCache = new TtpUrlProtectCache();
            _ttpScannedUrlCache = new TtpScannedUrlCache();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the singleton instance used throughout the addin.
        /// </summary>
        public static ICacheManager Instance
        {
            get
            {
                // Created on first access and reused afterwards. Managers built with the public
                // constructor are separate and share no caches with this one.
                return _instance ?? (_instance = new CacheManager());
            }
        }

        #endregion Public Properties

        #region Private Fields

        private readonly TtpMessageCache _ttpMessageCache;
        private readonly TtpMailPreviewDataCache _ttpMailPreviewDataCache;
        private readonly TtpUrlProtectCache _ttpUrlProtectCache;
        private readonly TtpScannedUrlCache _ttpScannedUrlCache;

        #endregion Private Fields

        #region ICacheManager Members

        /// <summary>
        /// Gets the TTP message cache.
        /// </summary>
        public ITtpMessageCache TtpMessageCache
        {
            get
            {
                return _ttpMessageCache;
            }
        }

        /// <summary>
        /// Gets the TTP mail preview data cache.
        /// </summary>
        public ITtpMailPreviewDataCache TtpMailPreviewDataCache
        {
            get
            {
                return _ttpMailPreviewDataCache;
            }
        }

        /// <summary>
        /// Gets the TTP URL protect cache.
        /// </summary>
        public ITtpUrlProtectCache TtpUrlProtectCache
        {
            get
            {
                return _ttpUrlProtectCache;
            }
        }

        /// <summary>
        /// Gets the TTP scanned URL cache.
        /// </summary>
        public ITtpScannedUrlCache TtpScannedUrlCache
        {
            get
            {
                return _ttpScannedUrlCache;
            }
        }

        /// <summary>
        /// Disposes all caches held by the CacheManager instance.
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            // Disposes every cache this manager owns. The properties keep returning the same, now
            // disposed, instances.
            _ttpMessageCache.Dispose();
            _ttpMailPreviewDataCache.Dispose();
            _ttpUrlProtectCache.Dispose();
            _ttpScannedUrlCache.Dispose();
        }

        #endregion ICacheManager Members
    }
}
