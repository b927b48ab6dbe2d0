using Microsoft.Office.Interop.Outlook;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.AddIn.Framework
{
    /// <summary>
    /// The window of a reply the service had the add-in open (the other half is in OutlookMailClientHelper.cs):
    /// follows the item's saves and the window's close, so a reply closed unsaved is deleted.
    /// </summary>
    public partial class OutlookMailClientHelper
    {
        private readonly OutlookProfile _profile;

        public OutlookMailClientHelper(OutlookProfile profile, Inspector inspector, string itemEntryId)
        {
            _profile = profile;
            _inspector = inspector;
            _itemEntryId = itemEntryId;
            _mailItem = inspector?.CurrentItem as MailItem;

            if (_mailItem != null)
            {
                _mailItem.Write += OnItemWrite;
            }

            if (_inspector != null)
            {
                ((InspectorEvents)_inspector).Close += OnInspectorClose;
            }
        }

        private void OnInspectorClose()
        {
            OnInspectorCloseAsync();
        }

        public void Dispose()
        {
            if (_mailItem != null)
            {
                _mailItem.Write -= OnItemWrite;
                ComObj<object>.SafeRelease(_mailItem, false);
                _mailItem = null;
            }

            if (_inspector != null)
            {
                ((InspectorEvents)_inspector).Close -= OnInspectorClose;
                ComObj<object>.SafeRelease(_inspector, false);
                _inspector = null;
            }
        }
    }
}
