/*
 * Blocks the senders of the selected mail items and, once the block request succeeds, moves those
 * items to junk; the same partial class also declares private enums, and the file adds an
 * exception event-args type and static ribbon glyph helpers. The block flow checks service status
 * first. It then collects submittable sender addresses from the selection and shows an error if a
 * stubbed item is selected in the explorer or no sender qualifies. After the user confirms, it
 * submits the addresses and raises a success or error alert. The ribbon helpers build a resource
 * key from the control Id, ".Glyph" and a theme suffix, which is held in shared static state and
 * can be replaced through UpdateIconTheme.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.AddIn.Framework;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Windows.Interfaces.Data;
using SpamAndBlockConfirmation = Evrania.Services.Outlook.UI.Infrastructure.Services.SpamAndBlockConfirmation;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    ///   <para>
    ///     Represents the toplevel add-in module class.
    ///     AddinModule is the place where information about your add-in is added, such as
    ///     ribbon XML definitions, the type and number of add-in UI elements (explorer/inspector
    ///     wrappers, commandbars, dockable windows, etc.) and their behavior.
    ///   </para>
    ///   <para>
    ///     This class represents a toplevel add-in module.
    ///     It is a starting point for your add-in. The main function of top-level modules is to
    ///     initialize your add-in and load the internal modules in the order in which they are listed
    ///     in the Add-in Express Manager. This is the place where you can listen to Outlook events
    ///     and display your application's own UI elements.
    ///   </para>
    /// </summary>
    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        #region Allow/Block

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions; the finally
        /// block runs only after the submit has completed.
        /// </summary>
        private async void BlockSendersOfSelection(AnalyticEvents analyticEvent, OutlookEventSource eventSource, BlockPart blockPart)
        {
            // Returning here happens before the event is tracked or the selection is read, so
            // nothing needs disposing.
            if (!ValidateServiceStatus(true))
                return;

            TrackEvent(analyticEvent);
            var selectedItems = _app.Utils.GetSelectedMailItems(eventSource);

            try
            {
                var itemsToMove = new List<SafeMailItem>();
                var senders = new List<MailAddress>();
                bool containsStubbedItem = false;
                bool stubbedFlag = false;
                // One submitter both filters addresses in the loop and performs the submit later,
                // so both steps apply the same address rules.
                var submitter = new NotifyingManagedSenderSubmitter(BootstrapperFactory.Instance.WindowService, ServiceAgent.Instance);

                foreach (SafeMailItem item in selectedItems)
                {
                    // Stubbed messages cannot be blocked from the explorer
                    if (eventSource == OutlookEventSource.Explorer && item.IsStubbed(out stubbedFlag))
                    {
                        // The whole operation is abandoned on the first stubbed explorer item, so
                        // the remaining items are not examined.
                        containsStubbedItem = true;
                        break;
                    }

                    // Items whose sender is blank or not submittable are skipped entirely, so they
                    // are neither blocked nor moved; senders and itemsToMove grow together.
                    string senderAddress = item.GetSenderSmtpAddress(true);
                    if (!string.IsNullOrWhiteSpace(senderAddress) && submitter.IsSubmittableAddress(senderAddress))
                    {
                        senders.Add(new MailAddress { Address = senderAddress });
                        itemsToMove.Add(item);
                    }
                }

                // The owner handle parents the dialogs; if Utils or the window is null,
                // IntPtr.Zero is used instead.
                IWin32Window owner = eventSource == OutlookEventSource.Explorer
                    ? AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()
                    : AddInApplication.Instance.Utils?.GetCurrentInspectorHandle();
                IntPtr ownerHandle = owner != null ? owner.Handle : IntPtr.Zero;

                // This check comes before the empty-senders check, so a stubbed item reports its
                // own error even when no sender was collected.
                if (containsStubbedItem)
                {
                    BootstrapperFactory.Instance.WindowService.ShowError(Resources.ManagedSenders, Resources.UnableToBlockStubbedMessageFromExplorer, ownerHandle);
                    return;
                }

                if (!senders.Any())
                {
                    BootstrapperFactory.Instance.WindowService.ShowError(Resources.ManagedSenders, Resources.UnableToBlockAsNoExternalSender, ownerHandle);
                    return;
                }

                // Addresses are not deduplicated: two items from one sender put that address in
                // the list twice.
                if (!SpamAndBlockConfirmation.GetUserConfirmation(BootstrapperFactory.Instance.WindowService, blockPart, senders.Select(s => s.Address).ToArray(), ownerHandle))
                    return;

                // CancellationToken.None means the submit cannot be cancelled from here.
                NotifyingManagedSenderSubmitResult result = await submitter.SubmitAndNotifyAsync(null, blockPart, BlockType.Block, senders, CancellationToken.None, false);
                if (result.Success)
                {
                    BootstrapperFactory.Instance.AlertService.CreateSuccessAlert(Resources.BlockSender, result.AlertMessage);
                    // Items move to junk only after a successful submit; on failure they stay
                    // where they are.
                    MoveItemsToJunk(itemsToMove);
                }
                else
                {
                    BootstrapperFactory.Instance.AlertService.CreateErrorAlert(Resources.BlockSender, Resources.FailedToBlockSender);
                }
            }
            finally
            {
                // Every selected item is disposed, including the ones just moved, so none may be
                // used after this method.
                if (selectedItems != null)
                    selectedItems.ToList().ForEach(item => item.Dispose(false));
            }
        }

        #endregion

        /// <summary>
        /// Standard shares the value 1 with Normal, so the two names are interchangeable in
        /// comparisons.
        /// </summary>
        private enum AttachFileResult
        {
            Cancelled = 0,
            Normal = 1,
            Standard = Normal,
            Large = 2
        }

        private enum LargeFileSendResponse
        {
            CancelSend = 0,
            SendViaOutlook = 1,
            MailSent = 2,
            SendViaInlineResponse = 3
        }

        /// <summary>
        /// Values are distinct powers of two: 1, 2 and 4.
        /// </summary>
        private enum MutuallyExclusiveMenuSelected
        {
            None = 0,
            SecureMessaging = 1,
            LargeFileSend = 2,
            LargeFileReceive = 4
        }
    }

    #region event args

    /// <summary>
    /// Handled is a writable field that a handler can set, while Exception is fixed by the
    /// constructor.
    /// </summary>
    public class ExceptionEventArgs : System.EventArgs
    {
        public readonly System.Exception Exception;
        public bool Handled;
        public ExceptionEventArgs(System.Exception exception)
        {
            Exception = exception;
        }
    }

    #endregion

    public static class Ribbon
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(AddinModule));

        /// <summary>
        /// Glyph images are read from the resources of AddinModule, not from this class.
        /// </summary>
        private static readonly System.ComponentModel.ComponentResourceManager _resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));

        /// <summary>
        /// Shared by all SetGlyph calls; it is set by the static constructor and replaced by
        /// UpdateIconTheme.
        /// </summary>
        private static string _themePrefix;

        private const string WhiteDarkPrefix = "_whitedark";
        private const string MidgreyPrefix = "_midgrey";

        /// <summary>
        /// Reads the Outlook ribbon icon setting once, on first use of the class.
        /// </summary>
        static Ribbon()
        {
            var ribbonIconThemes = Framework.OutlookSettings.GetRibbonIconTheme();
            _themePrefix = GetThemePrefix(ribbonIconThemes);
        }

        /// <summary>
        /// Only the suffix changes; glyphs already assigned keep their images until SetGlyph is
        /// called on them again.
        /// </summary>
        public static void UpdateIconTheme(Framework.RibbonIconTheme ribbonIconTheme)
        {
            _themePrefix = GetThemePrefix(ribbonIconTheme);
        }

        /// <summary>
        /// Apply the glyph specified by the convention "[Control.Id].Glyph" followed by the theme prefix.
        /// </summary>
        public static void SetGlyph(this AddinExpress.MSO.ADXRibbonButton adxRibbonButton)
        {
            // For example, Id "btnBlock" with the midgrey theme gives the key
            // "btnBlock.Glyph_midgrey".
            string resourceKeyName = adxRibbonButton.Id + ".Glyph" + _themePrefix;
            adxRibbonButton.Glyph = GetGlyph(resourceKeyName);
            adxRibbonButton.Invalidate();
        }

        public static void SetGlyph(this AddinExpress.MSO.ADXRibbonSplitButton adxRibbonSplitButton)
        {
            string resourceKeyName = adxRibbonSplitButton.Id + ".Glyph" + _themePrefix;
            adxRibbonSplitButton.Glyph = GetGlyph(resourceKeyName);
            adxRibbonSplitButton.Invalidate();
        }

        public static void SetGlyph(this AddinExpress.MSO.ADXRibbonMenu adxRibbonMenu)
        {
            string resourceKeyName = adxRibbonMenu.Id + ".Glyph" + _themePrefix;
            adxRibbonMenu.Glyph = GetGlyph(resourceKeyName);
            adxRibbonMenu.Invalidate();
        }

        private static System.Drawing.Image GetGlyph(string resourceKeyName)
        {
            try
            {
                // The fixed "en" culture means the glyph never varies with the UI language; a
                // resource that is not an Image becomes null through the as cast.
                return _resourceManager.GetObject(resourceKeyName, CultureInfo.GetCultureInfo("en")) as System.Drawing.Image;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the caller then assigns a null glyph.
                if (_log.IsErrorEnabled)
                    _log.Error($"Unable to set glyph for ribbon icon with resource key: {resourceKeyName}. {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Any value other than the enum default maps to the midgrey suffix; only the default value
        /// gives whitedark.
        /// </summary>
        private static string GetThemePrefix(Framework.RibbonIconTheme ribbonIconTheme)
        {
            if (ribbonIconTheme != default(RibbonIconTheme))
                return MidgreyPrefix;

            return WhiteDarkPrefix;
        }
    }
}
