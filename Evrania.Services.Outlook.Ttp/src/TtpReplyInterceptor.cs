using System;
using AddinExpress.MSO;
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Ttp.Cache;
using Evrania.Services.Outlook.Ttp.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.Ttp
{
    /// <summary>
    /// Warns when the user replies to or forwards a suspicious message: it follows the message selected in the
    /// main window or shown in the item window in front, and on reply, reply all or forward of one whose TTP headers
    /// mark it suspicious, asks whether to go on (when the user may reply to suspicious messages), else tells the
    /// user the administrator does not allow it and stops the reply.
    /// </summary>
    public class TtpReplyInterceptor : ADXOutlookItemEvents
    {
        private readonly ILog _log = Log.Default.GetLogger<TtpReplyInterceptor>();
        private readonly ADXOutlookAppEvents _adxOutlookAppEvents;
        private readonly IAddinModuleUtils _addinModuleUtils;
        private readonly ITtpMessageCache _ttpMessageCache;

        public TtpReplyInterceptor(ADXAddinModule adxAddinModule, ADXOutlookAppEvents adxOutlookAppEvents, IAddinModuleUtils addinModuleUtils, ITtpMessageCache ttpMessageCache)
            : base(adxAddinModule)
        {
            _adxOutlookAppEvents = adxOutlookAppEvents;
            _addinModuleUtils = addinModuleUtils;
            _ttpMessageCache = ttpMessageCache;

            _adxOutlookAppEvents.ExplorerSelectionChange += AdxOutlookAppEventsExplorerSelectionChange;
            _adxOutlookAppEvents.InspectorActivate += AdxOutlookAppEventsInspectorActivate;
        }

        public override void ProcessReply(object response, ADXCancelEventArgs e)
        {
            e.Cancel = !ConfirmResponse(false);
        }

        public override void ProcessReplyAll(object response, ADXCancelEventArgs e)
        {
            e.Cancel = !ConfirmResponse(false);
        }

        public override void ProcessForward(object forward, ADXCancelEventArgs e)
        {
            e.Cancel = !ConfirmResponse(true);
        }

        /// <summary>
        /// True when the reply (or forward) of the connected item may go on.
        /// </summary>
        private bool ConfirmResponse(bool isForward)
        {
            try
            {
                if (!(ItemObj is MailItem mailItem))
                {
                    return true;
                }

                var ttpMessageData = _ttpMessageCache.GetEntry(mailItem.EntryID);
                if (ttpMessageData == null)
                {
                    using (var safeTtpMailItem = new SafeTtpMailItem(mailItem, true))
                    {
                        ttpMessageData = safeTtpMailItem.TtpMessageData;
                    }
                }

                if (ttpMessageData?.IsSuspicious != true)
                {
                    return true;
                }

                var windowService = ServiceLocator.Current.GetInstance<IWindowService>();
                var parentWindow = _addinModuleUtils.GetActiveOutlookWindowHandle();

                if (TtpSettings.Current.EnableUserReplyOnSuspiciousMessage)
                {
                    return windowService.ShowConfirmation(
                        Resources.Ttp_WarningTitle,
                        isForward ? Resources.Ttp_WarningText_Forward : Resources.Ttp_WarningText_Reply,
                        parentWindow);
                }

                windowService.ShowWarning(
                    Resources.Ttp_WarningTitle,
                    isForward ? Resources.Ttp_WarningText_Forward_NotAllowedByAdmin : Resources.Ttp_WarningText_Reply_NotAllowedByAdmin,
                    parentWindow);

                return false;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"{nameof(TtpReplyInterceptor)}: Failed to check the message replied to.", ex);
                }
            }

            return true;
        }

        private void AdxOutlookAppEventsExplorerSelectionChange(object sender, object explorer)
        {
            try
            {
                var selectedItem = (explorer as Explorer)?.GetSelectedItem(out _);
                ConnectToItem(selectedItem);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"{nameof(TtpReplyInterceptor)}: Failed to follow the selected item.", ex);
                }
            }
        }

        private void AdxOutlookAppEventsInspectorActivate(object sender, object inspector, string folderName)
        {
            try
            {
                ConnectToItem((inspector as Inspector)?.CurrentItem);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"{nameof(TtpReplyInterceptor)}: Failed to follow the inspector item.", ex);
                }
            }
        }

        private void ConnectToItem(object item)
        {
            if (item is MailItem)
            {
                ConnectTo(item, true);
            }
            else
            {
                RemoveConnection();
                ComObj<object>.SafeRelease(item, false);
            }
        }
    }
}
