using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.OOM;
namespace Evrania.Services.Outlook.AddIn.Framework
{
    public partial class OutlookMailClientHelper : IDisposable
    {
        public event EventHandler InspectorClose;

        /// <summary>
        /// An outlook inspector instance variable.
        /// </summary>
        private Inspector _inspector;

        /// <summary>
        /// Contains an instance of a message that is typed as MailItem object.
        /// </summary>
        private MailItem _mailItem;

        private readonly ILog _log = Evrania.Logging.Log.Default.GetLogger(typeof(OutlookMailClientHelper));
        private readonly string _itemEntryId;

        /// <summary>
        /// Indicates whether the item has been saved.
        /// </summary>
        public bool ItemSaved { get; private set; } = false;

        /// <summary>
        /// Indicates whether message can be safely deleted by closing handle.
        /// </summary>
        private bool _deleteItem = true;

        /// <summary>
        /// Handles the Write event on the outlook MailItem.
        /// </summary>
        /// <param name="cancel">Set this value to ‘true’ to cancel the write.</param>
        private void OnItemWrite(ref bool cancel)
        {
            // A write means the item was saved, so the close handler must not hard-delete it.
            _deleteItem = false;
            ItemSaved = true;
        }

        /// <summary>
        /// The method is async void, so failures are only logged, since no caller can catch them.
        /// It waits 50 ms, then reopens the item by entry id before deleting it.
        /// </summary>
        private async void OnInspectorCloseAsync()
        {
            await Task.Delay(50);
            try
            {
                if (_deleteItem)
                {
                    using (var mailItem = _profile.OpenMailItem(_itemEntryId))
                    {
                        mailItem.HardDelete(_profile);
                    }
                }
                // Raised only if the delete step did not throw. A failure skips the event and
                // leaves _deleteItem unchanged.
                InspectorClose?.Invoke(this, new EventArgs());
                // Re-arms deletion for the next close unless another write happens first.
                _deleteItem = true;
            }
            catch (System.Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"Unable to remove message with entry id {_itemEntryId} during inspector close event.", ex);
                }
            }
        }
        /// <summary>
        /// Blocks the calling thread for msDelay ms, then raises InspectorClose synchronously. With
        /// no subscriber it returns false at once.
        /// </summary>
        public bool TestCloseEvent(int msDelay = 1000)
        {
            if (InspectorClose != null)
            {
                Thread.Sleep(msDelay);
                InspectorClose(this, new EventArgs());
                return true;
            }
            return false;
        }

    }
}
