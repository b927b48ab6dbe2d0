/*
 * Handles Outlook inspector, explorer and send events for the add-in and keeps the compose ribbon
 * in step with whichever compose window is active. Inspector activation hooks the mail item's
 * events through _mailItemManager. It then uses the shared fields c_last_inspector_activated and
 * c_inspector_to_deactivate to run the compose deactivate handler for the previous unsent window
 * and restore ribbon state for the new one. Ribbon helpers turn button pressed and enabled states
 * into string tags and back, and index 3 of a radio menu serves as the custom-policy slot. On
 * send, ProcessItemSend applies gateway headers, secure-message and BCC rules, and large file send
 * handling. The result lets Outlook send, cancels the send, or closes the window and hard-deletes
 * an item the add-in sent itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Mapi.Forms;
using Evrania.Mapi.Utils;
using System.ServiceModel;
using Evrania.Services.Outlook.UI.Core;
using CommonServiceLocator;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.Extension.Gateway;
using System.Windows.Interop;
using Evrania.Services.Outlook.UI.Modules.Policy;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;

using System.Xaml;
using Evrania.Services.Outlook.Extension.Views;
using System.Windows.Controls;
using Evrania.Services.Outlook.Extension;
using WindowsLIbs = Evrania.Services.Windows.Interfaces;
using System.Linq;
using Evrania.Services.Outlook.Ttp;
using Microsoft.Office.Interop.Outlook;
using Evrania.Services.Outlook.Framework.OOM;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.AddIn
{
    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        #region Event Handler
        /// <summary>
        /// Deduplicates repeated activations of the same window. Example: activate A, then B: on B
        /// the identifier differs from "A", so last becomes "B", A is deactivated if unsent,
        /// to-deactivate becomes "B", and B is activated. Activating B again only resets
        /// to-deactivate to "B" and returns.
        /// </summary>
        private void OutlookEvents_InspectorActivate(object sender, object inspector, string folderName)
        {
            // Until the application has started, every inspector event is ignored.
            if (!_app.Started)
            {
                return;
            }

            // Declared outside the try so the finally block releases the CurrentItem reference on
            // every exit path, including the early returns.
            object mailItem = null;
            try
            {
                // Get a real reference to the Outlook Inspector that had its selection changed
                Inspector eventInspector = GetEventInspector(inspector);
                if (eventInspector == null)
                {
                    return;
                }

                mailItem = eventInspector.CurrentItem;
                MailItem eventMailItem = mailItem as MailItem;
                // Appointments, contacts and other non-mail items leave the ribbon state
                // untouched.
                if (eventMailItem == null)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("OutlookEvents_InspectorActivate: mailItem == null");
                    }
                    return;
                }
                // Hooking happens before the identifier check, so it runs on every activation of a
                // mail window, including repeated activations of the same one.
                _mailItemManager.HookMailItemEvents(eventInspector, eventMailItem);

                string identifier = _app.Utils.GetInspectorIdentifier(inspector);
                if (identifier == c_last_inspector_activated)
                {
                    c_inspector_to_deactivate = c_last_inspector_activated;
                    return;
                }
                c_last_inspector_activated = identifier;

                if (!string.IsNullOrEmpty(c_inspector_to_deactivate) && c_inspector_to_deactivate != c_last_inspector_activated)
                {
                    // Looks up the previous window by its stored identifier. The lookup result is
                    // used only when the wrapper reports it as valid, for example when that window
                    // still exists.
                    using (var lastInspector = new ComObj<Inspector>(_app.Utils.GetInspectorOnIdentifier(c_inspector_to_deactivate), true))
                    {
                        if (lastInspector.IsValid)
                        {
                            object lastMailItem = lastInspector.Value.CurrentItem;
                            MailItem lastMail = lastMailItem as MailItem;
                            // Only unsent compose windows get the deactivate call; read windows
                            // for received mail are skipped.
                            if (lastMail != null && lastMail.Sent == false)
                            {
                                OutlookEvents_MailComposeDeactivate(lastInspector.Value);
                            }
                            // The previous window's CurrentItem is a separate COM reference from
                            // its inspector, so it is released here on its own.
                            ComObj<object>.SafeRelease(lastMailItem);
                        }
                    }
                }
                // Remembers the current window so that the next activation of a different window
                // deactivates this one.
                c_inspector_to_deactivate = c_last_inspector_activated;

                // Sent items open in a read window, so only unsent drafts have their compose
                // ribbon state restored.
                if (!eventMailItem.Sent)
                {
                    OutlookEvents_MailComposeActivate(eventInspector);
                }
            }
            catch (Exception err)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("OutlookEvents_InspectorActivate, unexpected exception: ", err);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(mailItem);
            }
        }

        /// <summary>
        /// Restores the saved ribbon state for the given compose inspector. Any exception is logged
        /// and swallowed so it does not escape into Outlook's event dispatch.
        /// </summary>
        private void OutlookEvents_MailComposeActivate(Inspector inspector)
        {
            if (!_app.Started)
            {
                return;
            }
            try
            {
                RestoreComposeRibbonState(inspector);
            }
            catch (Exception err)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("OutlookEvents_MailComposeActivate, unexpected exception: ", err);
                }
            }
        }

        private void OutlookEvents_InspectorClose(object sender, object inspector, string folderName)
        {
            if (!_app.Started)
            {
                return;
            }

            // The three toggles are cleared and the single large file send region is hidden before
            // the inspector lookup. They are therefore reset even when the closing inspector
            // cannot be resolved.
            try
            {
                ui_mailitem_ribbon_compose_toggle_smart_compose.Pressed = false;
                ui_mailitem_ribbon_compose_request_lfr.Pressed = false;
                ui_mailitem_ribbon_compose_toggle_lfs.Pressed = false;
                ShowInspectorFormRegion(false, InspectorRegionMode.SingleLargeFileSend);

                // Unhooked before any lookup, so the manager stops tracking the closing item even
                // if a later step fails.
                _mailItemManager.UnhookMailItemEvents();

                Inspector eventInspector = GetEventInspector(inspector);
                if (eventInspector == null)
                {
                    return;
                }

                // RemoveRibbonState returns how many windows still hold ribbon state. At zero the
                // last-activated identifier is cleared, so the next activation counts as new even
                // if it reuses an identifier.
                int remaining = RemoveRibbonState(eventInspector);
                if (remaining == 0)
                {
                    c_last_inspector_activated = string.Empty;
                }
            }
            catch (Exception err)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("OutlookEvents_InspectorClose, unexpected exception: ", err);
                }
            }
        }

        /// <summary>
        /// Runs for every new inspector without checking whether the application has started, so
        /// opening any window resets the smart compose toggle.
        /// </summary>
        private void Adx_Outlook_Events_NewInspector(object sender, object inspector, string folderName)
        {
            //deactivate smart compose when Reply/Reply all/Forward
            ui_mailitem_ribbon_compose_toggle_smart_compose.Pressed = false;
        }
        #endregion

        #region Menu Handling Code

        // Ribbon Menu Helper Functions
        // =====================================
        private string GetSelectedRadioMenuTag(ADXRibbonButton menu)
        {
            if(menu == null)
            {
                throw new ArgumentNullException("menu");
            }
            // Returns the menu's own Id when it has no child collection. Otherwise the first
            // pressed child decides the tag. A pressed child at index 3, the custom slot, builds
            // "_policy" plus its Tag. Example: menu "sec_default" with child Id "sec_default_x"
            // and Tag 42 gives "sec_policy42".
            ADXRibbonControlCollection childMenuControlCollection = menu.Collection;
            if(childMenuControlCollection == null)
            {
                return menu.Id;
            }

            for(int i = 0; i < childMenuControlCollection.Count; i++)
            {
                ADXRibbonButton radioButton = childMenuControlCollection[i] as ADXRibbonButton;
                if(radioButton == null)
                {
                    continue;
                }

                if(radioButton.Pressed)
                {
                    if(i == 3)
                    {
                        if(radioButton.Id.Contains("_default"))
                        {
                            return menu.Id.Replace("_default", "_policy") + radioButton.Tag.ToString();
                        }
                        else
                        {
                            // For a custom child whose Id has no "_default", the tag is the Id cut
                            // at its last "_policy" plus "_policy" and the Tag. When no "_policy"
                            // is found after position 0, the method falls through and returns the
                            // child's Id.
                            int lastPolicyIndex = radioButton.Id.ToLower().LastIndexOf("_policy");
                            if(lastPolicyIndex > 0)
                            {
                                return radioButton.Id.Substring(0, lastPolicyIndex) + "_policy" + radioButton.Tag.ToString();
                            }
                        }
                    }

                    return radioButton.Id;
                }
            }

            // With no pressed child, the policy stored for this menu by SetSelectedPolicy supplies
            // the tag. Failing that, the plain menu Id is returned.
            Policy crPolicy = GetSelectedPolicy(menu.Id);
            if(crPolicy != null)
            {
                return menu.Id.Replace("_default", "_policy") + crPolicy.ItemId.ToString();
            }

            return menu.Id;
        }

        private void SetSelectedPolicy(string menuId, Policy selectedPolicy)
        {
            // A null policy is ignored, so any earlier entry for the menu stays in place. Callers
            // cannot clear a stored policy through this method.
            if(selectedPolicy != null)
            {
                // The dictionary is created lazily on the first non-null policy. An existing key
                // is removed first so that Add does not throw on a duplicate.
                if(_selectedPolicies == null)
                    _selectedPolicies = new Dictionary<string, Policy>();

                if(_selectedPolicies.ContainsKey(menuId))
                {
                    _selectedPolicies.Remove(menuId);
                }
                _selectedPolicies.Add(menuId, selectedPolicy);
            }
        }
        private Policy GetSelectedPolicy(string menuId)
        {
            // Returns null both when no policy has ever been stored and when this menu Id has no
            // entry.
            if(_selectedPolicies != null && _selectedPolicies.ContainsKey(menuId))
                return _selectedPolicies[menuId];
            else
                return null;
        }

        private void SetSelectedSecureMessagePolicy(string policyId, string caption, string tooltip, string supertip)
        {
            // Matches buttons by their Description against the policy ID. Every matching button
            // gets the new caption and tips and is pressed, and every other button is unpressed.
            ADXRibbonButton targetControl = null;
            foreach(var radioControl in this.ui_mailitem_ribbon_compose_gateway_secure_menu.Controls)
            {
                ADXRibbonButton radioButton = radioControl as ADXRibbonButton;
                if(radioButton == null)
                {
                    continue;
                }

                if(radioButton.Description == policyId)
                {
                    radioButton.Caption = caption;
                    radioButton.ScreenTip = tooltip;
                    radioButton.SuperTip = supertip;
                    radioButton.Pressed = true;

                    targetControl = radioButton;
                }
                else
                {
                    radioButton.Pressed = false;
                }
            }

            // We didn't find any existing controls. use the menu item at index 2 to display the chosen selection
            if(targetControl == null && this.ui_mailitem_ribbon_compose_gateway_secure_menu.Controls.Count > 2)
            {
                // The fallback button takes the policy ID as its Description, so a later call with
                // the same ID finds it in the loop above. With two or fewer controls nothing ends
                // up pressed.
                targetControl = (ADXRibbonButton)this.ui_mailitem_ribbon_compose_gateway_secure_menu.Controls[2];
                targetControl.Description = policyId;
                targetControl.Caption = caption;
                targetControl.ScreenTip = tooltip;
                targetControl.SuperTip = supertip;
                targetControl.Pressed = true;
            }

        }

        private string GetSelectedSecureMessagePolicyTag()
        {
            // Returns exactly the same value as GetSelectedSecureMessagePolicy.
            return GetSelectedSecureMessagePolicy();
        }

        private string GetSelectedSecureMessagePolicy()
        {
            // Returns the Description of the first pressed button, even when it is empty. Returns
            // null when nothing is pressed. The Caption fallback applies only to the debug log
            // text.
            string result = null;
            foreach(var radioControl in this.ui_mailitem_ribbon_compose_gateway_secure_menu.Controls)
            {
                ADXRibbonButton radioButton = radioControl as ADXRibbonButton;
                if(radioButton == null)
                {
                    continue;
                }

                if(radioButton.Pressed)
                {
                    if(log.IsDebugEnabled)
                    {
                        log.Debug("{0}: GetSelectedSecureMessagePolicy: User-selected policy ID = {1}.", "CCM", string.IsNullOrWhiteSpace(radioButton.Description) ? radioButton.Caption : radioButton.Description);
                    }
                    result = radioButton.Description;
                    return result;
                }
            }

            if(log.IsDebugEnabled)
            {
                log.Debug("{0}: GetSelectedSecureMessagePolicy: No user-selected policy was found.", "CCM");
            }
            return result;
        }

        public bool SecureMessagePolicyIsSelected
        {
            get
            {
                // False both when no button is pressed and when the pressed button has a blank
                // Description.
                string result = GetSelectedSecureMessagePolicy();
                return !string.IsNullOrWhiteSpace(result);
            }
        }

        private void SetSelectedRadioMenu(ADXRibbonButton menu, string tag, Policy selectedPolicy = null)
        {
            if(menu == null)
            {
                throw new ArgumentNullException("menu");
            }

            // The policy is stored before the buttons change; a null policy leaves any stored one
            // in place.
            SetSelectedPolicy(menu.Id, selectedPolicy);

            // If called with a valid root menu and a tag, select that tag in a menu of radiobuttons
            bool hasFoundDefaultPolicies = false;
            ADXRibbonControlCollection childMenuControlCollection = menu.Collection;
            if(childMenuControlCollection != null)
            {
                // Tag matching here is exact and case-sensitive, unlike the case-insensitive
                // compare in SetButtonPressedStateTag. Every non-matching button is unpressed.
                for(int i = 0; i < childMenuControlCollection.Count; i++)
                {
                    ADXRibbonButton radioButton = childMenuControlCollection[i] as ADXRibbonButton;
                    if(radioButton == null)
                    {
                        continue;
                    }

                    if(radioButton.Id == tag)
                    {
                        radioButton.Pressed = true;
                        hasFoundDefaultPolicies = true;
                        // A match at index 3 is the custom slot, so it does not count as a default
                        // policy and the custom caption and Tag are still refreshed below.
                        if(i == 3)
                        {
                            hasFoundDefaultPolicies = false;
                        }
                    }
                    else
                    {
                        radioButton.Pressed = false;
                    }
                }
            }

            // A default entry matched and is already pressed, so the custom slot is left alone.
            if(hasFoundDefaultPolicies)
            {
                return;
            }

            // A custom policy was selected so use the 'custom policy' radiomenu, find the custom menu, select it, and add the caption and 
            // policy ID that belong to the policy selected
            if(selectedPolicy == null)
            {
                // Without a policy, a tag that matched nothing leaves every radio button
                // unpressed.
                return;
            }

            if(childMenuControlCollection != null)
            {
                // The custom slot is expected at index 3. Its Tag takes the policy's ItemId, which
                // GetSelectedRadioMenuTag later appends after "_policy".
                ADXRibbonButton customRadioButton = childMenuControlCollection[3] as ADXRibbonButton;
                if(customRadioButton != null)
                {
                    customRadioButton.Caption = selectedPolicy.Description;
                    customRadioButton.Tag = selectedPolicy.ItemId;
                    customRadioButton.Pressed = true;
                }
            }
        }

        // This function returns either 'null' if the given Button isn't pressed or a menu name if it was
        private string GetButtonPressedStateTag(ADXRibbonButton button)
        {
            if(button == null)
            {
                throw new ArgumentNullException("button");
            }

            // Pairs with SetButtonPressedStateTag, so pressed state survives as a string tag.
            // Example: a pressed button gives its Id, and setting that Id back presses it again; a
            // null tag unpresses it.
            if(button.Pressed)
            {
                return button.Id;
            }

            return null;
        }

        // This function presses the button whose menu Id matches the given tag
        private void SetButtonPressedStateTag(ADXRibbonButton button, string tag)
        {
            if(button == null)
            {
                throw new ArgumentNullException("button");
            }

            // The compare ignores case. A null tag never equals a non-null Id, so passing null
            // turns the button off.
            button.Pressed = (String.Compare(button.Id, tag, true) == 0) ? true : false;
        }

        // This function returns either 'null' if the given Button isn't enabled or a menu name if it was
        private string GetButtonEnabledStateTag(ADXRibbonButton button)
        {
            if(button == null)
            {
                throw new ArgumentNullException("button");
            }

            // Same round-trip scheme as the pressed-state pair, applied to the Enabled flag.
            if(button.Enabled)
            {
                return button.Id;
            }

            return null;
        }

        // This function enables the button whose menu Id matches the given tag
        private void SetButtonEnabledStateTag(ADXRibbonButton button, string tag)
        {
            if(button == null)
            {
                throw new ArgumentNullException("button");
            }

            // Enabled only when the tag equals the Id ignoring case; any other tag, including
            // null, disables the button.
            button.Enabled = (String.Compare(button.Id, tag, true) == 0) ? true : false;
        }

        // This function returns either 'null' if the given Button isn't enabled or a menu name if it was
        private string GetMenuEnabledStateTag(ADXRibbonMenu menu)
        {
            if(menu == null)
            {
                throw new ArgumentNullException("button");
            }

            // Menu variant of the enabled-state tag: returns the Id when the menu is enabled,
            // otherwise null.
            if(menu.Enabled)
            {
                return menu.Id;
            }

            return null;
        }

        // This function enables the button whose menu Id matches the given tag
        private void SetMenuEnabledStateTag(ADXRibbonMenu menu, string tag)
        {
            if(menu == null)
            {
                throw new ArgumentNullException("button");
            }

            // Enabled only on a case-insensitive match with the menu Id; a null tag disables the
            // menu.
            menu.Enabled = (String.Compare(menu.Id, tag, true) == 0) ? true : false;
        }
        #endregion

        #region Item Send Handler
        private void OutlookEvents_ItemSend(object sender, ADXOlItemSendEventArgs e)
        {
            // Brackets the send workflow with reference-count tracking for this item. The balance
            // check and Reset run after ProcessItemSend returns.
            _mailItemManager.InitialiseRefCount(e.Item);

            // Setting Cancel stops Outlook's own send, so ProcessItemSend returns true to let
            // Outlook proceed and false to stop it.
            e.Cancel = !(ProcessItemSend(e.Item));

            _mailItemManager.CheckRefCountIsBalanced(e.Item);
            _mailItemManager.Reset(e.Item);
        }

        private bool ProcessItemSend(object item)
        {
            // Every early exit that returns true lets Outlook send the item unchanged: application
            // not started, not a MailItem, service agent not initialised, or a send coming from
            // the outbox monitor.
            if (!_app.Started)
            {
                return true;
            }

            MailItem mailItem = item as MailItem;
            if (mailItem == null)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ItemSend: Not a MailItem.  Skipping send workflow.");
                }
                return true;
            }

            // Unhooking happens before the service agent check, so it runs for every mail item
            // sent once the application has started.
            _mailItemManager.UnhookMailItemEvents();
            _mailItemManager.CheckRefCountIsBalanced(item);

            if (!ServiceAgent.InstanceInitialised)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ItemSend: ServiceAgent Instance not Initialised.  Skipping send workflow.");
                }
                return true;
            }

            using (SafeMailItem mail = new SafeMailItem(AddInApplication.Instance.Profile, mailItem))
            {
                // Items re-sent by the outbox monitor pass straight through without running the
                // send workflow again.
                if (mail.SendCalledFromOutboxMonitor)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ItemSend: Send called from OutboxMonitor.  Skipping send workflow.");
                    }
                    return true;
                }
            }

            _mailItemManager.CheckRefCountIsBalanced(item);

            // For inline responses, only the large file send check runs; gateway headers,
            // secure-message rules and the banner are not applied.
            if (_app.Utils.IsInlineResponse(mailItem))
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ItemSend: Inline response found.  GPDs/LFS etc. will NOT be applied. Skipping send workflow.");
                }
                var ilrResult = HandleAsLargeFileShare(mailItem, false, false, true);
                // Only a SendViaInlineResponse result cancels, with a warning. Every other result
                // lets Outlook send the inline reply.
                if (ilrResult == LargeFileSendResponse.SendViaInlineResponse)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ItemSend: An LFS email detected within inline response. Cancelling the send.");
                    }
                    BootstrapperFactory.Instance.WindowService.ShowWarning(
                        Assets.Resources.LargeFileSend,
                        Assets.Resources.InlineResponseDoesNotSupportLFSMessage,
                        null
                        );
                    return false;
                }
                else
                {
                    return true;
                }
            }

            _mailItemManager.CheckRefCountIsBalanced(item);

            bool result = false;
            try
            {
                // The boolean result is passed later into HandleAsLargeFileShare as its second
                // argument.
                result = SetGatewayPolicyHeaders(mailItem);
            }
            catch (ArgumentNullException ane)
            {
                // ArgumentNullException is caught before ArgumentException because it derives from
                // it; in the reverse order this branch would be unreachable. Both branches cancel
                // the send. Exception types other than these two are not caught here.
                if (ane.ParamName == GatewayPolicies.AccountCodeParamName)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("ItemSend: Unable to set gateway policy headers because the user account code is null. Cancelling mail-send ", ane);
                    }
                }
                else
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("ItemSend: Unable to set gateway policy headers. Cancelling mail-send ", ane);
                    }
                }

                BootstrapperFactory.Instance.WindowService
                    .ShowError(Assets.Resources.SecurityAndDeliveryOptions, ane.Message, null, ConfirmationButtons.OK, null);

                return false;
            }
            catch (ArgumentException ae)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("ItemSend: Unable to set gateway policy headers. Cancelling mail-send ", ae);
                }

                BootstrapperFactory.Instance.WindowService.ShowError(
                    Assets.Resources.SecurityAndDeliveryOptions,
                    Assets.Resources.SecurityAndDeliveryFailedToApply,
                    null,
                    ConfirmationButtons.OK,
                    null);

                return false;
            }
            _mailItemManager.CheckRefCountIsBalanced(item);
            bool toggleState = false;
            bool hasSecureMessagePolicy = false;
            using (SafeMailItem mail = new SafeMailItem(AddInApplication.Instance.Profile, mailItem))
            {
                // toggleState is true when either signing or encryption is set on the item and
                // feeds the large file send decision below.
                toggleState = mail.Sign || mail.Encrypt;
                hasSecureMessagePolicy = mail.SecureMessagePolicy != null;
            }

            // Mail gets blocked when we are sending mail with secure messaging and a BCC recipient. BCC does not work with secure messaging
            if(hasSecureMessagePolicy && !string.IsNullOrWhiteSpace(mailItem.BCC))
            {
                // if FileSite Add-in is installed and all recipients are DMS-IDs, try removing BCC as a quick resolution
                if( AddInApplication.Instance.Utils.IsFilesiteAddinInstalled() && AddInApplication.Instance.Utils.AllRecipientsAreDmsIds(mailItem.BCC))
                {
                    if(log.IsDebugEnabled)
                    {
                        log.Debug("ProcessItemSend: FileSite Add-in is installed and BCC contains DMS-ID(s). Removing BCC to let Secure Message get through.");
                    }
                    // if that leaves us with no 'CC' or 'To', cancel send with a warning to the user
                    if(string.IsNullOrWhiteSpace(mailItem.To) && string.IsNullOrWhiteSpace(mailItem.CC))
                    {
                        if(log.IsDebugEnabled)
                        {
                            log.Debug("ProcessItemSend: Send cancelled as all BCC recipients are DMS-IDs, and no recipients specified in To/CC fields.");
                        }
                        BootstrapperFactory.Instance.WindowService.ShowInformation(
                            Assets.Resources.Evrania,
                            Assets.Resources.OnlyFilesiteIDRecipientWarning,
                            null
                            );
                        // return false so we don't send the mail
                        return false;
                    }
                    else
                    {
                        // otherwise clean it up to let the mail continue with ' TO/CC/Secure Message Policy'
                        // remove the BCC and continue with send
                        mailItem.BCC = string.Empty;
                    }
                }
                else
                {
                    // Outside the FileSite DMS-ID case, any BCC together with a secure message
                    // policy cancels the send.
                    if(log.IsDebugEnabled)
                    {
                        log.Debug("ProcessItemSend: Send cancelled as Secure Message policy was detected with BCC recipients.");
                    }
                    BootstrapperFactory.Instance.WindowService.ShowInformation(
                        Assets.Resources.SecureMessaging,
                        Assets.Resources.SecureMessageIncompatibleWithBcc,
                        null
                        );
                    // cancel the actual send
                    return false;
                }
            }

            _mailItemManager.CheckRefCountIsBalanced(item);
            // Maps the large file send outcome to Outlook's send decision. CancelSend keeps the
            // window open. MailSent means the add-in already sent the mail, so the item is closed
            // and deleted. SendViaOutlook applies the secure banner and lets Outlook send. Any
            // other value, such as SendViaInlineResponse, is logged and cancels.
            LargeFileSendResponse sendResult = HandleAsLargeFileShare(mailItem, result, toggleState, false);
            _mailItemManager.CheckRefCountIsBalanced(item);
            switch (sendResult)
            {
                case LargeFileSendResponse.CancelSend:
                    {
                        // leave inspector open to allow the user to modify the email
                        return false;
                    }

                case LargeFileSendResponse.MailSent:
                    {
                        //  cancel the outlook send op and close the mail window (The inspector) because we have sent it ourselves.
                        CloseInspectorAndDeleteMailItem(mailItem);
                        return false;
                    }

                case LargeFileSendResponse.SendViaOutlook:
                    {
                        // The banner is applied only on the path where Outlook itself sends the
                        // item.
                        ApplySecureMessageBanner(mailItem);
                        return true;
                    }
                default:
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error("ProcessItemSend: Unknown LargeFileSendResponse {0}.", sendResult);
                        }
                        return false;
                    }
            }
        }

        private void CloseInspectorAndDeleteMailItem(MailItem mailItem)
        {
            // The inspector is resolved first, possibly by opening an inline response in its own
            // window, because it must be found while the item still exists.
            Inspector eventInspector = GetOrActivateInspector(mailItem);

            // Tracking for the item is reset before the close is scheduled. The close then runs on
            // a pool thread after a 500 ms delay while the hard delete runs here at once, so the
            // delete usually happens before the window closes.
            _mailItemManager.Reset(mailItem);
            Task.Run(
                () => CloseMailInspector(eventInspector));

            using (SafeMailItem safeMailItem = new SafeMailItem(AddInApplication.Instance.Profile, mailItem, false))
            {
                safeMailItem.HardDelete(AddInApplication.Instance.Profile);
            }
        }

        private Inspector GetOrActivateInspector(MailItem mailitem)
        {// Inline response feature was introduced in Outlook 2013
            // Returns the active inspector as is when there is one. Only when none is active, the
            // profile reports Outlook 2013 or later, and the item is an inline response, is the
            // item displayed non-modally and the active inspector queried again. The result can
            // still be null.
            Inspector activeInspector = _app.Utils.GetActiveInspector();
            if (activeInspector == null && _app.Profile.OutlookVersion >= OutlookVersion.Outlook2013 && _app.Utils.IsInlineResponse(mailitem))
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("GetOrActivateInspector: Inline response found.");
                }
                mailitem.Display(false);
                activeInspector = _app.Utils.GetActiveInspector();
            }
            return activeInspector;
        }

        private void LogInspectorStatus(_Inspector activeInspector)
        {
            try
            {
                // Does all its work only at debug level. The CurrentItem reference is released
                // straight away, and any exception is logged at debug so status logging never
                // breaks the close path.
                if (log.IsDebugEnabled)
                {
                    bool comError;
                    bool hasEditor = this.HasHTMLEditor(activeInspector, out comError);

                    object mailItem = activeInspector.CurrentItem;
                    bool hasMailItem = mailItem != null;
                    if (mailItem != null)
                    {
                        ComObj<object>.SafeRelease(mailItem);
                    }

                    log.Debug("LFS: LogInspectorStatus, Editor Type = {0}, HTMLEditor = {1} (COM Error = {2}), MailItem = {3}",
                        activeInspector.EditorType.ToString(),
                        hasEditor,
                        comError,
                        hasMailItem);
                }
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Unexpected exception while logging stuff: ", e);
                }
            }
        }

        private bool HasHTMLEditor(_Inspector inspector, out bool comError)
        {
            comError = false;
            try
            {
                // Reading HTMLEditor can throw a COM error. That case returns false with comError
                // set, so callers can tell "no HTML editor" apart from "the query failed".
                return !(inspector.HTMLEditor == null);
            }
            catch (Exception)
            {
                comError = true;
                return false;
            }
        }
        #endregion

        #region Explorer Selection Update handler
        private void OutlookEvents_ExplorerSelectionChange(object sender, object explorer)
        {
            // Selection changes are ignored until capabilities are available; the explorer object
            // is passed on to EnableSpamPhishing.
            if (this.CurrentCapabilities == null)
            {
                return;
            }

            this.EnableSpamPhishing(this.CurrentCapabilities, explorer);
        }
        #endregion

        #region IAddInAppUiEvents Members


        /// <summary>
        /// Close and release a MailItem's Inspector 
        /// </summary>
        /// <param name="inspector">Which Inspector to close</param>
        private void CloseMailInspector(object inspector)
        {
            // Give Outlook some time to internally update everything to deal with the new message
            Thread.Sleep(500);
            // Runs on a pool thread from CloseInspectorAndDeleteMailItem. It returns without
            // action when the object cannot be resolved to an inspector.
            _Inspector mailInspector = GetEventInspector(inspector);
            if (mailInspector == null)
            {
                return;
            }

            object mailItem = null;
            try
            {
                LogInspectorStatus(mailInspector);

                mailItem = mailInspector.CurrentItem;
                if (mailItem != null)
                {
                    // The window is closed with olDiscard, dropping unsaved changes, and only when
                    // it still holds an item.
                    mailInspector.Close(OlInspectorClose.olDiscard);
                }
            }
            catch (Exception err)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("LFS: CloseActiveInspector, unable to close ", err);
                }
            }
            finally
            {
                // Release the MailItem and COM reference to the inspector
                int miCount = ComObj<object>.SafeRelease(mailItem);
                int insCount = ComObj<object>.SafeRelease(mailInspector);

                // Logs when references remain after release. Example: miCount 0 and insCount 1
                // logs. Because of the grouping, a leftover inspector reference is logged even
                // when error logging is disabled.
                if (insCount > 0 || ((miCount > 0) && log.IsErrorEnabled))
                {
                    log.Error("** CloseMailInspector: RCW counts do not balance, MailItem: {0}, Inspector: {1}", miCount, insCount);
                }
            }
        }
        #endregion

        #region UI Menu Specific Event Handling Code

        private bool UserSelectedLfr()
        {
            // Reflects the compose ribbon toggle directly; OutlookEvents_InspectorClose resets it
            // to unpressed.
            return ui_mailitem_ribbon_compose_request_lfr.Pressed;
        }

        private bool UserSelectedLfs()
        {
            // Reads the large file send toggle, which OutlookEvents_InspectorClose also resets to
            // unpressed when a window closes.
            return ui_mailitem_ribbon_compose_toggle_lfs.Pressed;
        }
        #endregion
    }
}
