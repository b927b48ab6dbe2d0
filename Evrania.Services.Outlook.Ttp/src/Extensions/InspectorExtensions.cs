namespace Evrania.Services.Outlook.Ttp.Extensions
{
    using System;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Ttp.Cache;
    using Evrania.Services.Outlook.Framework.Mapi;
    using Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Inspector extension methods.
    /// </summary>
    public static class InspectorExtensions
    {
        #region Private Fields

        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger(typeof(InspectorExtensions));

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Checks if the inspector item contains a TTP policy.
        /// </summary>
        /// <param name="inspector">The inspector to check.</param>
        /// <param name="ttpMessageCache">Optional cache for message information.</param>
        /// <returns><c>true</c> if the message has a TTP policy.</returns>
        public static bool HasTtpPolicy(this Inspector inspector, ITtpMessageCache ttpMessageCache = null)
        {
            if (inspector == null)
            {
                return false;
            }

            object currentItem = null;

            try
            {
                // CurrentItem can be any Outlook item type. Only a MailItem is checked, and
                // anything else gives false.
                currentItem = inspector.CurrentItem;

                if (currentItem is MailItem mailItem)
                {
                    return mailItem.HasTtpPolicy(ttpMessageCache);
                }
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("HasTtpPolicy: Failed to check inspector message for a TTP policy.", exception);
                }
            }
            finally
            {
                // Released after the check has produced its bool, so no reference to the item
                // leaves this method.
                ComObj<MailItem>.SafeRelease(currentItem, false);
            }

            return false;
        }

        #endregion Public Methods
    }
}
