/*
 * Stops reply, forward and resend actions on stubbed mail. Explorer selections that contain a
 * stubbed message get an error dialog and the action is cancelled. A stubbed message open in an
 * Inspector is forwarded through StubMessageHandler instead, which builds and displays its own
 * item. The nested MailItemManager attaches one item-events sink to the mail item of the active
 * inspector. When its counting flag is on, it also records expected COM reference counts per
 * inspector id and compares them with the actual counts. InitialiseRefCount must add an entry
 * before increments and decrements change it, and Reset removes the entry.
 */
using System;
using System.Collections.Generic;
using AddinExpress.MSO;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.AddIn.Modules;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.SmartCompose.Downloaders;
using Evrania.Services.Outlook.Ttp;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.UI.Modules.Policy;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Ttp;

namespace Evrania.Services.Outlook.AddIn
{
    using Outlook = Microsoft.Office.Interop.Outlook;
    using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

    public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
    {
        /// <summary>
        /// Check selected mail item and determines if it is stubbed and cannot be forwarded or replied to.
        /// </summary>
        /// <param name="mode">mail reply mode - reply, forward etc.</param>
        /// <returns>True - if there is an issue and event should be aborted.</returns>
        private bool HandleMessageFromExplorer(MailReplyMode mode)
        {
            // When the service agent is not functional, stub checks cannot be made, so the action
            // is allowed by returning false.
            if (!ServiceAgent.IsFunctional)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("HandleMessageFromExplorer: Skipping checks as ServiceAgent is not functional.");
                }

                return false;
            }

            // One stubbed message in a multi-selection is enough to cancel the action for the
            // whole selection.
            var atLeastOneItemIsStubbed = AtLeastOneSelectedMailItemIsStubbed();
            if (atLeastOneItemIsStubbed)
            {
                // Forward and ResendNewMessage share the forward dialog. Every other mode, such as
                // reply or reply-all, falls through to the reply dialog.
                if (mode == MailReplyMode.Forward || mode == MailReplyMode.ResendNewMessage)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("HandleMessageFromExplorer: Attempt to forward a stubbed message was detected.");
                    }

                    // The dialog is owned by the current explorer window. If Utils or its handle
                    // is null, the owner falls back to IntPtr.Zero.
                    BootstrapperFactory.Instance.WindowService.ShowError(
                        Resources.UnableToForwardStubbedMessageFromExplorer_Title,
                        Resources.UnableToForwardStubbedMessageFromExplorer,
                        AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero,
                        buttons: ConfirmationButtons.OK);
                }
                else
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("HandleMessageFromExplorer: Attempt to reply to a stubbed message was detected.");
                    }

                    BootstrapperFactory.Instance.WindowService.ShowError(
                        Resources.ProductName,
                        Resources.UnableToReplyStubbedMessageFromExplorer,
                        AddInApplication.Instance.Utils?.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero,
                        buttons: ConfirmationButtons.OK);
                }
                // True tells the caller to abort the Outlook action.
                return true;
            }

            if (log.IsDebugEnabled)
            {
                log.Debug("HandleMessageFromExplorer: Skipping checks as no stubbed message is selected.");
            }

            return false;
        }

        /// <summary>
        /// Check the current mail item from the Inspector and determine if actionable (forward/reply) and convert and handle to stub state.
        /// </summary>
        /// <param name="replyMode">The mail reply mode</param>
        /// <returns>True - inspector message is a stubbed message and requires handling.</returns>
        private bool HandleMessageFromInspector(MailReplyMode replyMode)
        {
            // Unlike the Explorer path, no dialog is shown here. Returning false leaves Outlook to
            // handle the action normally.
            if (!ServiceAgent.IsFunctional)
            {
                return false;
            }

            // Replies are not intercepted from an Inspector; only forward and resend are
            // redirected to the stub handler.
            if (replyMode != MailReplyMode.Forward && replyMode != MailReplyMode.ResendNewMessage)
            {
                return false;
            }

            Outlook.MailItem currentMailItem = _app.Utils.GetCurrentMailItem();
            if (currentMailItem == null)
            {
                return false;
            }

            // The SafeMailItem wrapper is disposed when the using block ends, including on the
            // early return for non-stubbed items.
            using (SafeMailItem item = new SafeMailItem(AddInApplication.Instance.Profile, currentMailItem))
            {
                if (!item.IsStubbed())
                {
                    return false;
                }

                var handler = new StubMessageHandler(currentMailItem, _app.Utils, _app.Profile, replyMode);

                // DoVerb may yield null. In that case nothing is displayed, but the method still
                // returns true because the item was stubbed.
                Outlook._MailItem verbItem = handler.DoVerb();
                if (verbItem != null)
                {
                    verbItem.Display();
                    // The displayed item's COM reference is released here because this method
                    // obtained it.
                    ComObj<object>.SafeRelease(verbItem);
                }
            }

            return true;
        }

        private void TrackEvent(AnalyticEvents analyticEvent)
        {
            // The null-conditional calls make tracking a no-op when the bootstrapper or its
            // analytics service is not available.
            BootstrapperFactory.Instance?.AnalyticService?.Track(new AnalyticsData(analyticEvent));
        }

        /// <summary>
        /// Owns one events sink that is reconnected as inspectors change. It also owns the
        /// dictionary of expected reference counts, keyed by inspector id.
        /// </summary>
        private class MailItemManager
        {
            private readonly AddInApplication _addInApplication;
            private readonly OutlookItemEventsClass _mailItemEvents;
            /// <summary>
            /// Maps an inspector id to the expected COM reference count of its mail item. Entries
            /// are created only by InitialiseRefCount and removed only by Reset.
            /// </summary>
            private readonly Dictionary<string, int> _mailItemRefCounts;
            private readonly bool _enableRefCount;

            public MailItemManager(ADXAddinModule addinModule, AddInApplication addInApplication)
            {
                _addInApplication = addInApplication;

                _mailItemEvents = new OutlookItemEventsClass(addinModule);
                _mailItemRefCounts = new Dictionary<string, int>();
                // Set only here and readonly, so with false every counting method returns before
                // touching the dictionary.
                _enableRefCount = false;
            }

            /// <summary>
            /// Queries the mail item for reference count. (for debugging)
            /// </summary>
            /// <param name="item">The Mail Item</param>
            /// <returns>Reference count</returns>
            private int GetActualRefCount(object item)
            {
                // -1 means no count is available. It is also returned for non-mail items, a
                // missing inspector and any exception.
                if (!_enableRefCount)
                {
                    return -1;
                }

                Outlook.MailItem mailItem = item as Outlook.MailItem;
                if (mailItem == null)
                {
                    return -1;
                }

                Outlook.Inspector mailItemInspector = null;
                try
                {
                    mailItemInspector = mailItem.GetInspector;
                    if (mailItemInspector != null)
                    {
                        // CurrentItem adds a reference. The value returned is what SafeRelease
                        // reports when releasing that extra reference.
                        object inspectormailItem = mailItemInspector.CurrentItem;
                        return ComObj<object>.SafeRelease(inspectormailItem);
                    }
                }
                catch (Exception e)
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("CheckMailItemCOMReferenceCount: unable to check count", e);
                    }
                }
                finally
                {
                    // The inspector came from GetInspector and is released on every path,
                    // including after an exception.
                    ComObj<object>.SafeRelease(mailItemInspector);
                }

                return -1;
            }

            /// <summary>
            /// This function returns the unique ID that outlook generates for each inspector
            /// </summary>
            /// <param name="item">Either an inspector window or a maiItem from an inspector</param>
            /// <returns>The Inspector ID</returns>
            private string GetInspectorIdFromItem(object item)
            {
                Outlook.Inspector foundInspector = null;
                bool needToCleanUpInspector = false;
                try
                {
                    if (item is Outlook.Inspector)
                    {
                        // An inspector passed in by the caller is not released here, because the
                        // caller owns that reference.
                        foundInspector = item as Outlook.Inspector;
                    }
                    else
                    {
                        // IMPORTANT: item is a COM object, so we need to cleanup to prevent reference count leak.
                        Outlook.MailItem msgObj = item as Outlook.MailItem;
                        if (msgObj != null)
                        {
                            foundInspector = msgObj.GetInspector;
                            // This inspector was obtained here, so it must be released in the
                            // finally block.
                            needToCleanUpInspector = true;
                        }
                    }

                    if (foundInspector != null)
                    {
                        return _addInApplication.Utils.GetInspectorIdentifier(foundInspector);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    if (needToCleanUpInspector)
                    {
                        ComObj<object>.SafeRelease(foundInspector);
                    }
                }

                // Empty is returned for unsupported item types, a missing inspector or any
                // swallowed exception. Callers treat a blank id as untracked.
                return string.Empty;
            }

            private void IncrementRefCount(object item)
            {
                if (!_enableRefCount)
                {
                    return;
                }

                string inspectorId = GetInspectorIdFromItem(item);
                // Only existing entries are incremented. A blank id cannot match, because
                // InitialiseRefCount never stores one.
                if (_mailItemRefCounts.ContainsKey(inspectorId))
                {
                    _mailItemRefCounts[inspectorId] += 1;
                }
            }

            private void DecrementRefCount(object item)
            {
                if (!_enableRefCount)
                {
                    return;
                }

                string inspectorId = GetInspectorIdFromItem(item);
                if (string.IsNullOrWhiteSpace(inspectorId))
                {
                    return;
                }

                if (_mailItemRefCounts.ContainsKey(inspectorId))
                {
                    // For example, an entry initialised at 3 and incremented by HookMailItemEvents
                    // to 4 returns to 3 when the events are unhooked.
                    _mailItemRefCounts[inspectorId] -= 1;
                }
            }

            /// <summary>
            /// remove tracked Reference Count
            /// </summary>
            /// <param name="item"></param>
            public void Reset(object item)
            {
                if (!_enableRefCount)
                {
                    return;
                }

                string inspectorId = GetInspectorIdFromItem(item);
                if (string.IsNullOrWhiteSpace(inspectorId))
                {
                    return;
                }

                if (_mailItemRefCounts.ContainsKey(inspectorId))
                {
                    _mailItemRefCounts.Remove(inspectorId);
                }
            }

            /// <summary>
            /// Initializes the reference count when creating a new mail item.
            /// </summary>
            /// <param name="item"></param>
            public void InitialiseRefCount(object item)
            {
                if (!_enableRefCount)
                {
                    return;
                }

                string inspectorId = GetInspectorIdFromItem(item);
                if (string.IsNullOrWhiteSpace(inspectorId))
                {
                    return;
                }

                // The expected count starts from the live count. If that count cannot be read, -1
                // is stored.
                _mailItemRefCounts[inspectorId] = GetActualRefCount(item);
            }

            // when an inspector is opened/activated, hook up events if we need to.
            public void HookMailItemEvents(Outlook.Inspector currentInspector, Outlook.MailItem currentMailItem)
            {
                if (_mailItemEvents == null)
                {
                    return;
                }

                // The mail item is compared by reference, and an unconnected sink always triggers
                // a reconnect.
                if (!_mailItemEvents.IsConnected || _mailItemEvents.ItemObj != currentMailItem)
                {
                    // Unhooking first decrements the count for the previously connected item, so
                    // each connect is paired with one decrement.
                    UnhookMailItemEvents(); // start fresh
                    // The sink connects to the inspector's CurrentItem rather than to the
                    // currentMailItem argument.
                    _mailItemEvents.ConnectTo(currentInspector.CurrentItem, true);
                    // The increment is keyed through the inspector itself, so
                    // GetInspectorIdFromItem does not release this inspector.
                    IncrementRefCount(currentInspector);
                }
            }

            // when an inspector is closed, unhook the mail item events as no longer needed.
            public void UnhookMailItemEvents()
            {
                if (_mailItemEvents != null && _mailItemEvents.IsConnected)
                {
                    // The decrement must run before RemoveConnection, while ItemObj still refers
                    // to the connected item.
                    DecrementRefCount(_mailItemEvents.ItemObj);
                    _mailItemEvents.RemoveConnection();
                }
            }

            public bool CheckRefCountIsBalanced(object item)
            {
                if (!_enableRefCount)
                {
                    return true;
                }

                // With no tracked entries there is nothing to compare, so any item counts as
                // balanced.
                if (_mailItemRefCounts.Count == 0)
                {
                    return true; // nothing to do
                }

                string inspectorId = GetInspectorIdFromItem(item);
                if (string.IsNullOrWhiteSpace(inspectorId))
                {
                    // An item whose inspector id cannot be resolved is reported as unbalanced.
                    return false;
                }

                int actualRefCount = GetActualRefCount(item);
                if (_mailItemRefCounts.ContainsKey(inspectorId))
                {
                    // This is balanced when the stored expectation equals the live count. For
                    // example, 3 stored and 3 read gives true.
                    if (_mailItemRefCounts[inspectorId] == actualRefCount)
                    {
                        return true;
                    }

                    if (log.IsErrorEnabled)
                    {
                        log.Error("** MailItemManager: MailItem COM reference count is not balanced ** - Expected = {0}, Actual = {1}.", _mailItemRefCounts[inspectorId], actualRefCount);
                    }
                }
                else if (log.IsDebugEnabled)
                {
                    // An untracked inspector returns false but is logged only at debug level, not
                    // as an error.
                    log.Debug("** MailItemManager: MailItem inspector not found in RefCount list (message may have been composed within Word).");
                }

                return false;
            }
        }
    }
}
