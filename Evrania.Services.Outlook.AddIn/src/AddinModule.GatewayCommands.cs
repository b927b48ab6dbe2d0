using System;
using System.Linq;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Mapi.Forms;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.AddIn.Forms.Panels;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Archive;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Extension.WinFormsLegacy;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.UI.Modules.Policy.Views;
using Evrania.Services.Windows.Interfaces.Data;
using Point = System.Windows.Point;
using Resources = Evrania.Services.Outlook.Assets.Resources;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.AddIn
{
    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        #region Private Methods

        /// <summary>
        /// Opens the manage-senders view from the ribbon, but only after ValidateServiceStatus
        /// succeeds.
        /// </summary>
        private void ManageSenders_Click(object sender, IRibbonControl control, bool pressed)
        {
            // Returning here skips both the analytics event and the navigation, so nothing is
            // recorded for a click that the service check refused.
            if (!ValidateServiceStatus())
            {
                return;
            }

            // The event is tracked before ActivateView runs, so it is still recorded if the
            // activation itself throws.
            TrackEvent(AnalyticEvents.OlookAddinBlockSendersOpen);

            BootstrapperFactory.Instance.ActivateView(MenuNames.ManageSenders, NavigationEventSource.AddinRibbon);
        }
        /// <summary>
        /// The three on-hold handlers differ only in the on-hold type and the analytics event they
        /// pass to DisplayOnHoldItems. This one and the drop-down variant both show personal items.
        /// </summary>
        private void PersonalOnHoldItems_Click(object sender, IRibbonControl control, bool pressed)
        {
            DisplayOnHoldItems(OnHoldType.Personal, AnalyticEvents.OlookAddinCheckOnHoldItem);
        }

        private void PersonalOnHoldItems_DropDown_Click(object sender, IRibbonControl control, bool pressed)
        {
            DisplayOnHoldItems(OnHoldType.Personal, AnalyticEvents.OlookAddinViewOnHoldItems);
        }

        private void ModeratedOnHoldItems_Click(object sender, IRibbonControl control, bool pressed)
        {
            // Moderation items get their own analytics event, which keeps them apart from the
            // personal views in the reported data.
            DisplayOnHoldItems(OnHoldType.Moderation, AnalyticEvents.OlookAddinViewModeratedOnHoldItems);
        }

        /// <summary>
        /// The ribbon click and outside callers both go through the public ShowOptions, so they
        /// share one service check and one error path.
        /// </summary>
        private void ShowOptions_Click(object sender, IRibbonControl control, bool pressed)
        {
            ShowOptions();
        }

        /// <summary>
        /// Invoke options dialog
        /// </summary>
        public void ShowOptions()
        {
            // When the service agent is not initialised, no view is attempted; the user only sees
            // a restart message.
            if (ServiceAgent.IsInitialised)
            {
                try
                {
                    TrackEvent(AnalyticEvents.OlookAddinOptionsOpen);

                    // Any exception from tracking or activation is caught below. Only its message
                    // is logged, not the stack, and the user sees an options-unavailable warning
                    // instead of a crash.
                    BootstrapperFactory.Instance.ActivateView(MenuNames.AccountOptions, NavigationEventSource.AddinRibbon);
                }
                catch (System.Exception ex)
                {
                    log.Error(ex.Message);

                    // The warning is owned by the current explorer window. If Utils or the
                    // explorer handle is null, the chain falls back to IntPtr.Zero, so the dialog
                    // still appears without an owner.
                    BootstrapperFactory.Instance.WindowService.ShowWarning(Resources.AccountOptions, Resources.OptionsCannotBeShownAtThisTime, AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero, null);
                }
            }
            else
            {
                // The two resource strings are joined with two Environment.NewLine values, which
                // puts a blank line between the problem and the advice to restart.
                BootstrapperFactory.Instance.WindowService.ShowMessage(Resources.Evrania,
                    $"{Resources.ItAppearsThatTheMSOServiceIsEitherNotInitializedOrNotRunningPlease_T}{Environment.NewLine}{Environment.NewLine}{Resources.PleaseRestartOutlookAndIfTheIssuePersistsContactYourAdministrator}"
                    , string.Empty, AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero);
            }
        }

        /// <summary>
        /// Handles the More entry of the document-policy menu by showing a modal, non-resizable
        /// dialog that lists every policy in _app.DocumentPolicies.
        /// </summary>
        private void Inspector_Ribbon_DocumentPoliciesMenu_More_Click(object sender, IRibbonControl control, bool pressed)
        {
            var parameters = new NavigationParameters
            {
                { "DocumentPolicies", _app.DocumentPolicies }
            };

            // ShowViewDialog returns the policy the user picked, or null. A null result leaves the
            // ribbon exactly as it was.
            Policy selectedDocumentPolicy = BootstrapperFactory.Instance.ShowViewDialog<Policy>(Resources.DocumentPolicies, ViewNames.DocumentPoliciesWindow, parameters, AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle(),
                sizeOption: System.Windows.SizeToContent.WidthAndHeight, resizeMode: System.Windows.ResizeMode.NoResize, helpRequestedAction: () => OnlineHelp.ShowHelp(OnlineHelpAspectId.DocumentPolices));

            if (selectedDocumentPolicy != null)
            {
                // The menu id is the fixed prefix followed by the policy ItemId. For example,
                // ItemId 7 gives an id ending in "documents_policy7".
                var selectedMenuId = $"ui_mailitem_ribbon_compose_gateway_documents_policy{selectedDocumentPolicy.ItemId}";

                // The default entry is unpressed first, so the default and the newly chosen policy
                // are never both shown as selected.
                ui_mailitem_ribbon_compose_gateway_documents_default.Pressed = false;

                SetSelectedRadioMenu(ui_mailitem_ribbon_compose_gateway_documents_default, selectedMenuId, selectedDocumentPolicy);
            }
        }

        /// <summary>
        /// Mirrors the document-policy More handler, but for stationery. The parameters carry
        /// _app.StationeryPolicies under the key "StationaryPolicies", and the help topic is the
        /// same document-policy aspect.
        /// </summary>
        private void Inspector_Ribbon_DocumentStationariesMenu_More_Click(object sender, IRibbonControl control, bool pressed)
        {
            var parameters = new NavigationParameters
            {
                { "StationaryPolicies", _app.StationeryPolicies }
            };

            Policy selectedStationeryPolicy = BootstrapperFactory.Instance.ShowViewDialog<Policy>(Resources.Stationery, ViewNames.DocumentStationariesWindow, parameters, AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle(),
                sizeOption: System.Windows.SizeToContent.WidthAndHeight, resizeMode: System.Windows.ResizeMode.NoResize, helpRequestedAction: () => OnlineHelp.ShowHelp(OnlineHelpAspectId.DocumentPolices));

            if (selectedStationeryPolicy != null)
            {
                // Built the same way as the document-policy id: the stationery prefix followed by
                // ItemId.
                var selectedMenuId = $"ui_mailitem_ribbon_compose_gateway_stationary_policy{selectedStationeryPolicy.ItemId}";

                ui_mailitem_ribbon_compose_gateway_stationary_default.Pressed = false;

                SetSelectedRadioMenu(ui_mailitem_ribbon_compose_gateway_stationary_default, selectedMenuId, selectedStationeryPolicy);
            }
        }

        /// <summary>
        /// Handles View All in the secure-send menu. The full policy list is shown in a dialog, and
        /// the choice is applied the same way a drop-down entry would be.
        /// </summary>
        private void Inspector_Ribbon_SecureMessagingMenu_More_Click(object sender, IRibbonControl control, bool pressed)
        {
            var parameters = new NavigationParameters
            {
                { "SecureMessagePolicies", _app.SecureMessagePolicies }
            };

            SecureMessagePolicy selectedSecureMessagePolicy = BootstrapperFactory.Instance.ShowViewDialog<SecureMessagePolicy>(Resources.SecureMessagePolicyView_SendSecure_Title, ViewNames.SecureMessagePoliciesWindow, parameters, AddInApplication.Instance.Utils?.GetActiveOutlookWindowHandle(),
                sizeOption: System.Windows.SizeToContent.WidthAndHeight, resizeMode: System.Windows.ResizeMode.NoResize, helpRequestedAction: () => OnlineHelp.ShowHelp(OnlineHelpAspectId.DocumentPolices));

            if (selectedSecureMessagePolicy != null)
            {
                SecureMessagePolicy selectedPolicy = selectedSecureMessagePolicy;

                // The selection is stored with its Id, its Description, and the expiry and
                // read-receipt text generated from the same policy that the drop-down uses for its
                // screen tips.
                SetSelectedSecureMessagePolicy(selectedSecureMessagePolicy.Id, selectedSecureMessagePolicy.Description, SecureMessagePolicyTextGenerator.GetSecureMessagePolicyExpiryText(selectedPolicy), SecureMessagePolicyTextGenerator.GetSecureMessagePolicyReadReceiptText(selectedPolicy));

                // Secure messaging is marked as the active member of the mutually exclusive menu
                // group before the region is shown.
                UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.SecureMessaging, false);

                // The force flag is raised only around this one ShowInspectorFormRegion call and
                // lowered right after it, so only this path sees it set.
                shouldForceShowSecureSendFormRegion = true;

                ShowInspectorFormRegion(true, InspectorRegionMode.SecureMessaging);

                shouldForceShowSecureSendFormRegion = false;
            }
        }

        /// <summary>
        /// Makes a set of toggle buttons act like radio buttons: pressing one unpresses its
        /// siblings, and the pressed one can't be unpressed by clicking it again.
        /// </summary>
        private void Inspector_Ribbon_RadioMenu_Click(object sender, IRibbonControl control, bool pressed)
        {
            var clickedMenuButton = sender as ADXRibbonButton;

            // Senders that are not ribbon buttons are ignored.
            if (clickedMenuButton == null)
            {
                return;
            }

            // Don't allow unchecking of the currently selected items, only another item can be pressed
            if (!pressed)
            {
                // Clicking the already pressed item arrives with pressed false. Setting Pressed
                // back to true keeps exactly one item selected.
                clickedMenuButton.Pressed = true;

                return;
            }

            // The sibling controls are read from the button's Collection, which needs a cast to
            // ADXRibbonCustomControl.
            var builtInContextMenu = ((ADXRibbonCustomControl)clickedMenuButton).Collection;

            // for top-level policy menu items, there won't be a Collection object
            if (builtInContextMenu == null)
            {
                return;
            }

            // Any sibling that is not an ADXRibbonButton, such as a separator, becomes null
            // through the as-cast and is skipped. The clicked button itself is never changed here.
            foreach (object item in builtInContextMenu)
            {
                var menuItem = item as ADXRibbonButton;

                if (menuItem != null && menuItem != clickedMenuButton && menuItem.Pressed)
                {
                    menuItem.Pressed = false;
                }
            }
        }

        /// <summary>
        /// Fills the secure-send drop-down when it opens. Analytics are tracked on every open that
        /// passes the service check, even when the menu is already built.
        /// </summary>
        private void Inspector_Ribbon_SendSecure_OnCreate(object sender, ADXRibbonCreateMenuEventArgs e)
        {
            if (ValidateServiceStatus())
            {
                TrackEvent(AnalyticEvents.OlookAddinSecureSendOpen);
            }

            // Once the menu has been filled, later opens return here and reuse the same buttons.
            // The flag is set only at the end of a successful fill, so a failed or skipped fill is
            // tried again on the next open.
            if (c_mailitem_ribbon_send_secure_menu_filled)
            {
                return;
            }

            try
            {
                // With the service not functional or no policy list, the method logs and returns
                // without setting the filled flag.
                if (!ServiceAgent.IsFunctional || _app.SecureMessagePolicies == null)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("Inspector_Ribbon_SendSecure_OnCreate: Service not functional, or policies unavailable.");
                    }

                    return;
                }

                // The full count is taken before truncation. It decides later whether a View All
                // entry is needed.
                var count = _app.SecureMessagePolicies.Count();

                if (log.IsDebugEnabled)
                {
                    log.Debug("Inspector_Ribbon_SendSecure_OnCreate: Retreived {0} SM Policies.", count);
                }

                // Only the first MaxDropDownPolicies policies get buttons. For example, with a
                // maximum of 5 and 8 policies, five buttons are added plus View All. With exactly
                // 5 policies, the count is not greater than the maximum, so no View All is added.
                var maxPoliciesToShow = _app.SecureMessagePolicies.Take(MaxDropDownPolicies).ToList();

                foreach (var smPolicy in maxPoliciesToShow)
                {
                    // Each entry is a toggle button that holds the policy Id in Description, uses
                    // expiry and read-receipt text as its tips, gets an id of the fixed prefix
                    // plus the policy Id, and is placed after the send-secure split control on the
                    // mail compose ribbon only.
                    var secureSendPolicyButton = new ADXRibbonButton
                    {
                        Caption = smPolicy.Description,
                        Description = smPolicy.Id,
                        ToggleButton = true,
                        ScreenTip = SecureMessagePolicyTextGenerator.GetSecureMessagePolicyExpiryText(smPolicy),
                        SuperTip = SecureMessagePolicyTextGenerator.GetSecureMessagePolicyReadReceiptText(smPolicy),
                        Id = $"ui_mailitem_ribbon_compose_gateway_secure_message_policy{smPolicy.Id}",
                        InsertAfterId = "ui_mailitem_ribbon_compose_gateway_send_secure_split",
                        Ribbons = ADXRibbons.msrOutlookMailCompose,
                        ParseMsoXmlTypeAs = ADXParseMsoXmlTypeAs.adxParseControlAddInUI
                    };

                    // Entry clicks go to Send_Secure_Menu_Click, which applies radio behaviour and
                    // then shows the secure-messaging region.
                    secureSendPolicyButton.OnClick += Send_Secure_Menu_Click;
                    e.AddControl(secureSendPolicyButton);

                    if (log.IsDebugEnabled)
                    {
                        log.Debug("Inspector_Ribbon_SendSecure_OnCreate: Policy UI entry added, SM policy [{0}] {1}", smPolicy.Id, smPolicy.Description);
                    }
                }

                // View All is added only when some policies were left out by the Take above.
                if (count > MaxDropDownPolicies)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("Inspector_Ribbon_SendSecure_OnCreate: Adding 'View All' button.");
                    }

                    // Create the 'View All' button
                    var secureSendPolicyButtonMore = new ADXRibbonButton
                    {
                        Caption = Resources.ViewAllPolicies,
                        Id = "adxRibbonButton_E6992CB7-C348-490D-931D-711F099D979C",
                        ImageTransparentColor = System.Drawing.Color.Transparent,
                        Ribbons = ADXRibbons.msrOutlookMailCompose,
                        Description = "-2"
                    };

                    secureSendPolicyButtonMore.OnClick += Inspector_Ribbon_SecureMessagingMenu_More_Click;

                    var secureSendPolicyButtonMoreSplit = new ADXRibbonMenuSeparator
                    {
                        Id = "ui_mailitem_ribbon_compose_gateway_send_secure_split_more1",
                        Ribbons = ADXRibbons.msrOutlookMailCompose
                    };
                    // The separator is added before the View All button, which places it between
                    // the policy entries and View All.
                    e.AddControl(secureSendPolicyButtonMoreSplit);
                    e.AddControl(secureSendPolicyButtonMore);
                }

                // Set only after every control was added without an exception.
                c_mailitem_ribbon_send_secure_menu_filled = true;
            }
            catch (System.Exception ex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Inspector_Ribbon_SendSecure_OnCreate: Unable to initialize SM policy menus.", ex);
                }

                // Pending window messages are processed before any warning dialog is shown.
                System.Windows.Forms.Application.DoEvents();

                // A warning appears only for these two exception types, and only when the message
                // is exactly "GetSecureMessagePolicies" by ordinal comparison. Every other failure
                // is only logged. Both warnings use the document-policies title.
                if (ex is ServiceAgentDataNotFoundException)
                {
                    // this signifies that no policies are available
                    if (string.CompareOrdinal(ex.Message, "GetSecureMessagePolicies") == 0)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowWarning(Resources.DocumentPolicies, Resources.UnableToRetrieveDocumentPoliciesBecauseTheWebRequestDidNotReturnAny_T, AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero, null);
                    }
                }
                else if (ex is ServiceAgentChannelTimeoutException)
                {
                    // this signfies a connection issue
                    if (string.CompareOrdinal(ex.Message, "GetSecureMessagePolicies") == 0)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowWarning(Resources.DocumentPolicies, Resources.UnableToRetrieveDocumentPoliciesBecauseTheRequestedConnectionHasTimed_T, AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero, null);
                    }
                }
            }
        }

        /// <summary>
        /// A drop-down policy was picked. Radio behaviour runs first, so the clicked entry is the
        /// only pressed one before the menu states and the region are updated.
        /// </summary>
        private void Send_Secure_Menu_Click(object sender, IRibbonControl control, bool pressed)
        {
            Inspector_Ribbon_RadioMenu_Click(sender, control, pressed);

            UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.SecureMessaging, false);

            shouldForceShowSecureSendFormRegion = true;

            ShowInspectorFormRegion(true, InspectorRegionMode.SecureMessaging);

            shouldForceShowSecureSendFormRegion = false;
        }

        /// <summary>
        /// The none entry only removes the SecureMessaging mode from the region. The region stays
        /// visible if another mode is still set.
        /// </summary>
        private void Send_Secure_Menu_None_Click(object sender, IRibbonControl control, bool pressed)
        {
            Inspector_Ribbon_RadioMenu_Click(sender, control, pressed);

            UpdateMutuallyExclusiveMenuStates(MutuallyExclusiveMenuSelected.SecureMessaging, false);

            ShowInspectorFormRegion(false, InspectorRegionMode.SecureMessaging);
        }

        /// <summary>
        /// Shows or hides the inspector form region for the given mode
        /// </summary>
        /// <param name="show">
        /// whether to show or hide the region
        /// </param>
        private void ShowInspectorFormRegion(bool show, InspectorRegionMode inspectorRegionMode, Inspector activeInspector = null)
        {
            // The show path can work on an inspector passed by the caller, or fetch the active one
            // itself.
            if (show)
            {
                bool releaseInspectorWhenComplete = false;

                // If no inspector is passed in, the active one is fetched, and this method becomes
                // responsible for releasing it.
                if (activeInspector == null)
                {
                    activeInspector = _app.Utils.GetActiveInspector();
                    releaseInspectorWhenComplete = true;
                }

                if (activeInspector != null)
                {
                    // The panel is applied to the inspector before the form is looked up. If there
                    // is no current form, the form for this inspector is used.
                    ui_form_inspector_panel.ApplyTo(activeInspector);
                    var form = ui_form_inspector_panel.GetCurrentForm() ?? ui_form_inspector_panel.GetForm(activeInspector);

                    if (form is IInspectorFormRegionView view)
                    {
                        // The mode is added with OR, so existing modes stay. For example, if the
                        // region already shows another mode, adding SecureMessaging leaves both
                        // set.
                        view.Mode |= inspectorRegionMode;
                    }

                    // Only release the Inspector if we've acquired it in this method, otherwise the caller should release.
                    if (releaseInspectorWhenComplete)
                    {
                        // A caller-supplied inspector is never released here; releasing it stays
                        // with that caller.
                        ComObj<object>.SafeRelease(activeInspector, true);
                    }
                }
                else if (log.IsErrorEnabled)
                {
                    log.Error("ShowInspectorFormRegion unable to get active inspector");
                }
            }
            else
            {
                // The hide path works only on the current form, not on any particular inspector.
                var builtInRibbonFormRegion = ui_form_inspector_panel.GetCurrentForm();

                if (builtInRibbonFormRegion != null)
                {
                    // Passing None hides the region outright, whatever modes are still set.
                    if (inspectorRegionMode == InspectorRegionMode.None)
                    {
                        builtInRibbonFormRegion.Hide();
                    }
                    else
                    {
                        if (builtInRibbonFormRegion is IInspectorFormRegionView view)
                        {
                            // Only the given bit is cleared. For example, if Mode is
                            // SecureMessaging plus another mode, clearing SecureMessaging leaves
                            // the other, and the region stays visible. A form that does not
                            // implement the view interface is left untouched.
                            view.Mode &= ~inspectorRegionMode;

                            // all modes are removed, show none
                            if (view.Mode == InspectorRegionMode.None)
                            {
                                builtInRibbonFormRegion.Hide();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inspector block commands act on the mail items of the current inspector. Address and
        /// domain differ only in the block part and the analytics event.
        /// </summary>
        private void Inspector_BlockAddress_Click(object button, IRibbonControl control, bool pressed)
        {
            BlockSendersForCurrentMailItems(BlockPart.Address, OutlookEventSource.Inspector, AnalyticEvents.OlookMenuItemMsgAddressesBlock);
        }

        private void Inspector_BlockDomain_Click(object button, IRibbonControl control, bool pressed)
        {
            BlockSendersForCurrentMailItems(BlockPart.Domain, OutlookEventSource.Inspector, AnalyticEvents.OlookMenuItemMsgDomainsBlock);
        }

        /// <summary>
        /// Every explorer block handler below blocks the selected senders by address or by domain.
        /// They differ only in signature and in the analytics event they record.
        /// </summary>
        private void Explorer_BlockAddress_Click(object sender)
        {
            // Used when the legacy drop down style menu was being created dynamically
            BlockSendersForCurrentMailItems(BlockPart.Address, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgAddressesBlockQuarantine);
        }

        private void Explorer_BlockAddress_2013_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the newer Ribbon UI for Outlook's of version 2013 and greater
            BlockSendersForCurrentMailItems(BlockPart.Address, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgAddressesBlockQuarantine);
        }

        /// <summary>
        /// Unlike the other address handlers, this one records
        /// OlookMenuItemMsgAddressBlockQuarantine rather than the Addresses event.
        /// </summary>
        private void Explorer_BlockAddress_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the legacy DropDown Ribbon UI for Outlook prior to 2013
            BlockSendersForCurrentMailItems(BlockPart.Address, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgAddressBlockQuarantine);
        }

        private void Explorer_BlockAddress_DropDown_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the newer Ribbon UI for Outlook's of version 2013 and greater
            BlockSendersForCurrentMailItems(BlockPart.Address, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgAddressesBlockQuarantine);
        }

        private void Explorer_BlockDomain_Click(object sender)
        {
            // Used when the legacy drop down style menu was being created dynamically
            BlockSendersForCurrentMailItems(BlockPart.Domain, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgDomainsBlockQuarantine);
        }

        private void Explorer_BlockDomain_2013_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the newer Ribbon UI for Outlook's of version 2013 and greater
            BlockSendersForCurrentMailItems(BlockPart.Domain, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgDomainsBlockQuarantine);
        }

        private void Explorer_BlockDomain_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the legacy DropDown Ribbon UI for Outlook prior to 2013
            BlockSendersForCurrentMailItems(BlockPart.Domain, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgDomainsBlockQuarantine);
        }

        /// <summary>
        /// The report handlers choose among Spam, Phishing and ManageMessage. All of them pass the
        /// explorer as the source, with a per-menu analytics event.
        /// </summary>
        private void Explorer_ReportSpam_Click(object sender)
        {
            // used when the legacy drop down style menu was being created dynamically
            ReportAsSpamForCurrentMailItems(ReportSpamType.Spam, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemSpam);
        }

        private void Explorer_ReportPhishing_Click(object sender)
        {
            // used when the legacy drop down style menu was being created dynamically
            ReportAsSpamForCurrentMailItems(ReportSpamType.Phishing, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgPhishing);
        }

        private void Explorer_ReportMessage_Click(object sender)
        {
            // used when the legacy drop down style menu was being created dynamically
            ReportAsSpamForCurrentMailItems(ReportSpamType.ManageMessage, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuMsgRmo);
        }

        private void Explorer_ReportPhishing_2013_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the newer Ribbon UI for Outlook's of version 2013 and greater
            ReportAsSpamForCurrentMailItems(ReportSpamType.Phishing, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgPhishing);
        }

        private void Explorer_ReportSpam_2013_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the newer Ribbon UI for Outlook's of version 2013 and greater
            ReportAsSpamForCurrentMailItems(ReportSpamType.Spam, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgSpam);
        }

        private void Explorer_ReportMessage_2013_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the newer Ribbon UI for Outlook's of version 2013 and greater
            ReportAsSpamForCurrentMailItems(ReportSpamType.ManageMessage, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuMsgRmo);
        }

        /// <summary>
        /// This handler records OlookMenuItemSpam, while the drop-down variant below records
        /// OlookMenuItemMsgSpam.
        /// </summary>
        private void Explorer_ReportSpam_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the legacy DropDown Ribbon UI for Outlook prior to 2013
            ReportAsSpamForCurrentMailItems(ReportSpamType.Spam, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemSpam);
        }

        private void Explorer_ReportSpam_DropDown_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the legacy DropDown Ribbon UI for Outlook prior to 2013
            ReportAsSpamForCurrentMailItems(ReportSpamType.Spam, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgSpam);
        }

        private void Explorer_ReportMessage_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the legacy DropDown Ribbon UI for Outlook prior to 2013
            ReportAsSpamForCurrentMailItems(ReportSpamType.ManageMessage, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuMsgRmo);
        }

        private void Explorer_ReportPhishing_Click(object sender, IRibbonControl control, bool pressed)
        {
            // used when targeting the legacy DropDown Ribbon UI for Outlook prior to 2013
            ReportAsSpamForCurrentMailItems(ReportSpamType.Phishing, OutlookEventSource.Explorer, AnalyticEvents.OlookMenuItemMsgPhishing);
        }

        /// <summary>
        /// The stubbing handlers come in one-argument and ribbon-signature pairs. true marks the
        /// selected items and false unmarks them.
        /// </summary>
        private void Explorer_UserStubbing_Mark_Click(object sender)
        {
            MarkSelectedItemsForStubbing(true);
        }

        private void Explorer_UserStubbing_Unmark_Click(object sender)
        {
            MarkSelectedItemsForStubbing(false);
        }

        private void Explorer_UserStubbing_Mark_2013_Click(object sender, IRibbonControl control, bool pressed)
        {
            MarkSelectedItemsForStubbing(true);
        }

        private void Explorer_UserStubbing_Unmark_2013_Click(object sender, IRibbonControl control, bool pressed)
        {
            MarkSelectedItemsForStubbing(false);
        }

        /// <summary>
        /// The inspector report commands pass OutlookEventSource.Inspector and their own analytics
        /// events, which keeps them apart from the explorer reports.
        /// </summary>
        private void Inspector_ReportSpam_Click(object sender, IRibbonControl control, bool pressed)
        {
            ReportAsSpamForCurrentMailItems(ReportSpamType.Spam, OutlookEventSource.Inspector, AnalyticEvents.OlookInspectorMsgSpam);
        }

        private void Inspector_Reportphishing_Click(object sender, IRibbonControl control, bool pressed)
        {
            ReportAsSpamForCurrentMailItems(ReportSpamType.Phishing, OutlookEventSource.Inspector, AnalyticEvents.OlookInspectorMsgPhishing);
        }
        #endregion Private Methods
    }
}
