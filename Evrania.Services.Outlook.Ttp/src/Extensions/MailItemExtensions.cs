namespace Evrania.Services.Outlook.Ttp.Extensions
{
    using System;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Ttp.Cache;
    using Evrania.Services.Outlook.Ttp.Model;
    using Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// MailItem extension methods.
    /// </summary>
    public static class MailItemExtensions
    {
        #region Private Fields

        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger(typeof(MailItemExtensions));

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Checks if the mail item contains a TTP policy.
        /// </summary>
        /// <param name="mailItem">The mail item to check.</param>
        /// <param name="ttpMessageCache">Optional cache for message information.</param>
        /// <returns><c>true</c> if the message has a TTP policy.</returns>
        public static bool HasTtpPolicy(this MailItem mailItem, ITtpMessageCache ttpMessageCache = null)
        {
            if (mailItem == null)
            {
                return false;
            }

            try
            {
                TtpMessageData result;

                // The entry ID is read once and used as the cache key for both the lookup and the
                // store.
                string entryId = mailItem.EntryID;

                if (ttpMessageCache != null)
                {
                    // Check if in memory cache contains the result first and return it if so.
                    result = ttpMessageCache.GetEntry(entryId);

                    if (result != null)
                    {
                        // A cache hit answers without opening the mail item, using the same
                        // suspicious-or-external test as below.
                        return result.IsSuspicious || result.IsExternal;
                    }
                }

                using (var ttpMailItem = new SafeTtpMailItem(mailItem, true))
                {
                    // This will go looking for these message headers and return true if one is found.
                    result = ttpMailItem.TtpMessageData;

                    if (result != null)
                    {
                        // Only non-null results are cached, so a message without TTP data is read
                        // again on every call.
                        if (ttpMessageCache != null)
                        {
                            ttpMessageCache.AddEntry(entryId, result);
                        }

                        return result.IsSuspicious || result.IsExternal;
                    }
                }
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("HasTtpPolicy: Failed to check mailitem for a Ttp policy.", exception);
                }
            }

            return false;
        }

        #endregion Public Methods
    }
}
