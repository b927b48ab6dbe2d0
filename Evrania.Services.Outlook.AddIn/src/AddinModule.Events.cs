/*
 * Runs two Outlook ribbon actions: recalling a sent mail message and reporting selected messages
 * as spam, phishing or a message. Each action finds its item or items from the explorer or
 * inspector context and checks that they qualify. It then asks the user to confirm in a dialog
 * owned by the current Outlook window, awaits a service call, and shows a success or error alert.
 * A successful recall removes the item from the inbox on the UI scheduler, and a successful report
 * moves the items to junk. Recall turns any exception into an error alert and releases its COM
 * references in the finally block.
 */
namespace Evrania.Services.Outlook.AddIn
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;

    using AddinExpress.MSO;

    using Microsoft.Office.Interop.Outlook;

    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.Extension;
    using Evrania.Services.Outlook.Extension.Gateway;
    using Evrania.Services.Outlook.Extension.Server;
    using Evrania.Services.Outlook.Framework;
    using Evrania.Services.Outlook.Ttp;
    using Evrania.Services.Outlook.Ttp.Extensions;
    using Evrania.Services.Outlook.Ttp.Model;
    using Evrania.Services.Outlook.UI.Core;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.Ttp;
    using AlertPersistencyMode = Evrania.Services.Outlook.UI.Infrastructure.Models.AlertPersistencyMode;
    using SpamAndBlockConfirmation = Evrania.Services.Outlook.UI.Infrastructure.Services.SpamAndBlockConfirmation;

    /// Represents the Add-In module.
    /// It implements the required interface and instantiates the whole Add-In functionality. 
    /// Only ADXAddinModule descendants can implement the required COM interfaces (IDTExtensibility2 for COM DLL, IOleCommandTarget for MSO COM Add-in).
    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        /// Recalls the mail message selected in the explorer or opened in the inspector.
        public async void RecallMessage(IRibbonControl control)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("RecallMessage: Recalling Mail Message.");
            }

            // Declared outside the try block so the finally block can release them on early
            // returns and on exceptions.
            dynamic context = null;
            dynamic currentItem = null;
            try
            {
                context = control.Context;
                int count = 0;
                // Later decides whether the explorer or the inspector window owns the confirmation
                // dialog.
                bool isExplorer = false;
                // When the context is neither Explorer nor Inspector, currentItem stays null, and
                // the MailItem check below rejects it with a warning.
                if (context is Explorer)
                {
                    // Called from Explorer
                    isExplorer = true;
                    currentItem = ExplorerExtensions.GetSelectedItem(context, out count);
                }
                else if (context is Inspector)
                {
                    // called from Inspector
                    currentItem = context.CurrentItem;
                }
                
                // A null selection and any item that is not a MailItem both fail this check.
                if (currentItem is MailItem == false)
                {
                    BootstrapperFactory.Instance.AlertService.CreateWarningAlert(
                        Resources.Ttp_Recall_Message_Title,
                        Resources.Ttp_Recall_Message_Only_MailMessagesCanBeRecalled,
                        AlertPersistencyMode.Timed);
                    return;
                }

                // The wrapper is disposed when the using block ends, including on the early
                // returns. The lambda at the UI call below runs synchronously, so it uses the
                // wrapper before disposal.
                using (var safeTtpMailItem = new SafeTtpMailItem(AddInApplication.Instance.Profile, currentItem, true))
                {
                    TtpRecallMessageStatus recallStatus = safeTtpMailItem.GetRecallMessageStatus();
                    string warningMessage = null;

                    // This text can be overwritten by the else-if chain below, where the first
                    // true condition wins. For example, if CanBeRecalled is false and IsSecure is
                    // true, the secure-message text replaces this generic one. The sender check
                    // applies only when CanBeRecalled is true.
                    if (!recallStatus.CanBeRecalled)
                    {
                        warningMessage = Resources.Ttp_Recall_Message_Message_Cannot_Be_Recalled;
                    }

                    if (recallStatus.IsRecalled)
                    {
                        warningMessage = Resources.Ttp_Recall_Message_Message_Has_Already_Been_Recalled;
                    }
                    else if (recallStatus.IsSecure)
                    {
                        warningMessage = Resources.Ttp_Recall_Message_Secure_Message_Cannot_Be_Recalled;
                    }
                    else if (recallStatus.CanBeRecalled && !recallStatus.IsCurrentUserTheSender)
                    {
                        warningMessage = Resources.Ttp_Recall_Message_Message_User_Is_Not_The_Sender;
                    }
                    else if (recallStatus.IsStubbed)
                    {
                        warningMessage = Resources.Ttp_Recall_Inspector_Recall_Stubbed_Message;
                    }
                    else if (recallStatus.ContainsExternalRecipients && !recallStatus.ContainsInternalRecipients)
                    {
                        warningMessage = Resources.Ttp_Recall_Message_Warning_ContainsExternalRecipients;
                    }

                    // Any warning ends the method before the user is asked to confirm.
                    if (warningMessage != null)
                    {
                        BootstrapperFactory.Instance.AlertService.CreateWarningAlert(
                            Resources.Ttp_Recall_Message_Title,
                            warningMessage,
                            AlertPersistencyMode.Timed);
                        return;
                    }

                    // Prepare confirmation message.
                    var confirmationQuestion = Resources.Ttp_Recall_Message_Warning + Environment.NewLine + Environment.NewLine
                                               + (recallStatus.ContainsMixedRecipients ? Resources.Ttp_Recall_Message_Warning_ContainsExternalAndInternalRecipients : "");

                    // If Utils or the window lookup yields null, IntPtr.Zero is passed as the
                    // parent window.
                    IntPtr parentWindowHandle;
                    if (isExplorer)
                    {
                        System.Windows.Forms.IWin32Window owningWin32Window = AddInApplication.Instance.Utils?.GetCurrentExplorerHandle();
                        parentWindowHandle = owningWin32Window?.Handle ?? IntPtr.Zero;
                    }
                    else
                    {
                        System.Windows.Forms.IWin32Window ownerInspectorWin32 = AddInApplication.Instance.Utils?.GetCurrentInspectorHandle();
                        parentWindowHandle = ownerInspectorWin32?.Handle ?? IntPtr.Zero;
                    }

                    //
                    // CONFIRM RECALL MESSAGE
                    //
                    var confirmationResult = BootstrapperFactory.Instance.WindowService.ShowConfirmation(
                        title: Resources.Ttp_Recall_Message_Title,
                        message: confirmationQuestion,
                        parentWindow: parentWindowHandle);

                    // Declining ends the method without showing an alert.
                    if (!confirmationResult)
                    {
                        return;
                    }

                    var ttpService = AddInApplication.Instance.TtpAddinManager?.TtpService;

                    // If the TTP service is unavailable, the method returns silently with no
                    // alert.
                    if (ttpService is null)
                    {
                        return;
                    }

                    // The server identifies the message by the MailXSmash taken from the recall
                    // status.
                    TtpRecallMessageResult result = await ttpService.RecallMessageAsync(recallStatus.MailXSmash, CancellationToken.None);

                    // A null result counts as a failure. The error alert then has nothing after
                    // the failure text.
                    if (result?.Success == true)
                    {
                        // Removing the recalled item touches Outlook objects after the await, so
                        // the call is run through the UI scheduler.
                        UiScheduler.UiExecuteSync(() => RemoveRecalledItemFromInbox(safeTtpMailItem));
                        
                        BootstrapperFactory.Instance.AlertService.CreateSuccessAlert(
                            Resources.Ttp_Recall_Message_Title,
                            Resources.Ttp_Recall_Message_Success);
                    }
                    else
                    {
                        BootstrapperFactory.Instance.AlertService.CreateErrorAlert(
                            Resources.Ttp_Recall_Message_Title,
                            $"{Resources.Ttp_Recall_Message_Failure} {result?.Error}");
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Only the exception message is logged, not the stack trace.
                if (log.IsErrorEnabled)
                {
                    log.Error("RecallMessage: Failed to recall message. " + exception.Message);
                }
                BootstrapperFactory.Instance.AlertService.CreateErrorAlert(
                    Resources.Ttp_Recall_Message_Title,
                    $"{Resources.Ttp_Recall_Message_Failure} {exception.Message}");
            }
            finally
            {
                // Releases the COM references taken from the selection or from the inspector's
                // CurrentItem, then the context itself.
                if (currentItem != null)
                {
                    Marshal.ReleaseComObject(currentItem);
                }

                if (context != null)
                {
                    Marshal.ReleaseComObject(context);
                }
            }
        }

        /// <summary>
        /// Reports the selected mail items. It checks service status, records the analytic event,
        /// collects the items and their XSmash identifiers, and asks for confirmation. It then
        /// awaits the submission, alerts the user, and moves the items to junk only when the
        /// submission succeeds.
        /// </summary>
        internal async void ReportSpam(AnalyticEvents analyticEvent, OutlookEventSource eventSource, ReportSpamType reportSpamType)
        {
            // If the service status check fails, the method stops before any analytics or
            // selection work.
            if (!this.ValidateServiceStatus(true))
            {
                return;
            }

            this.TrackEvent(analyticEvent);

            // The event source decides whether the selection is read from the explorer or the
            // inspector.
            var mailItems = this._app.Utils.GetSelectedMailItems(eventSource);

            // A null selection ends the method without an alert.
            if (mailItems == null)
            {
                return;
            }

            // A null identifier list also ends the method silently. The identifiers are what the
            // confirmation dialog and the submission use.
            var xsmashes = this._app.Utils.GetXSmashes(mailItems, true);

            if (xsmashes == null)
            {
                return;
            }

            // The dialog owner follows the event source. With null-conditional access, a null
            // handle reaches the confirmation call when no window is found.
            var ownerWin32 = eventSource == OutlookEventSource.Explorer
              ? AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()
              : AddInApplication.Instance.Utils?.GetCurrentInspectorHandle();

            // CONFIRM REPORT SPAM / PHISHING
            var resultConfirm = SpamAndBlockConfirmation.GetUserConfirmationForSpam(
                BootstrapperFactory.Instance.WindowService,
                xsmashes.ToArray(),
                reportSpamType,
                ownerWin32?.Handle);

            // Declining cancels the report, so nothing is submitted or moved.
            if (!resultConfirm)
            {
                return;
            }

            // PROCEED WITH REPORT SPAM / PHISHING
            var resultReport = await new NotifyingSpamReportSubmitter(ServiceAgent.Instance)
                .SubmitAndNotifyAsync(null, xsmashes, reportSpamType, CancellationToken.None);

            // For any enum value not listed in the switch, the title stays empty.
            string title = string.Empty;
            switch (reportSpamType)
            {
                case ReportSpamType.Spam:
                    title = Resources.ReportSpam;
                    break;
                case ReportSpamType.Phishing:
                    title = Resources.ReportPhishing;
                    break;
                case ReportSpamType.Message:
                    title = Resources.ReportMessage;
                    break;
            }

            // The success alert shows the message returned by the submitter. A failure shows a
            // fixed resource text instead.
            if (resultReport.Success)
            {
                BootstrapperFactory.Instance.AlertService.CreateSuccessAlert(
                    title,
                    resultReport.AlertMessage);

                // Runs only after a successful submission. On failure the items stay where they
                // are.
                this.MoveItemsToJunk(mailItems);
            }
            else
            {
                BootstrapperFactory.Instance.AlertService.CreateErrorAlert(
                    title,
                    Resources.FailedToReportMessage);
            }
        }
    }
}
