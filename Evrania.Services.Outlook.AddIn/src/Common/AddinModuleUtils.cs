/*
 * Wraps the Outlook object model and Win32 calls the add-in needs to find the active explorer,
 * inspector and inline response and their window handles, to read the mail items selected in them,
 * and to move or inspect those items. Most methods start from the host application held by the
 * Add-in Express module and reach into Outlook COM objects. They release each intermediate object
 * through ComObj before returning, while objects handed back stay unreleased and become the
 * caller's to release. Mail items are mostly wrapped as SafeMailItem against
 * AddInApplication.Instance.Profile. Failures are mostly logged and turned into null, false, empty
 * or partial results rather than thrown, so callers must check what comes back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Windows.Interfaces.Data;
using OutlookWindowHandle = Evrania.Services.Outlook.SmartCompose.OutlookWindowHandle;

namespace Evrania.Services.Outlook.AddIn.Common
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Serves both IFindExplorerHandle and IAddinModuleUtils from one add-in module. Its
    /// per-instance state is the module, a cached add-in flag, the stub message-class set and an
    /// object id generator.
    /// </summary>
    internal class AddinModuleUtils : IFindExplorerHandle, IAddinModuleUtils
    {
        /// <summary>
        /// Its HostApplication is cast to Outlook._Application for every host lookup; set once in
        /// the constructor and never null afterwards.
        /// </summary>
        private readonly AddinExpress.MSO.ADXAddinModule _cAddin;
        private const string FileSiteAddinProgId = "imFileSite.Connect";
        /// <summary>
        /// Cache for IsFilesiteAddinInstalled: null until the first check, then it holds that first
        /// answer for the life of this instance, including a false that came from a failed lookup.
        /// </summary>
        private bool? _isFilesiteAddinInstalled;
        private const string OutlookMessageListClass = "OutlookGrid";
        private const string OutlookMessageListClass2010 = "SUPERGRID";
        private const string OutlookPreviewBodyClass = "_WwG";
        /// <summary>
        /// Capacity of the buffer passed to GetClassName in OutlookPreviewHasFocus.
        /// </summary>
        private const int OutlookClassNameMaxLength = 256;
        private static readonly ILog _log = Log.Default.GetLogger<AddinModuleUtils>();
        /// <summary>
        /// Message classes passed to SafeMailItem.Move on every move done here; lookups ignore
        /// case, so a lower-cased class name still matches.
        /// </summary>
        private readonly HashSet<string> _handleAsNormalMail = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "IPM.Note.EvraniaStub", "IPM.EvraniaStub.Note" };
        /// <summary>
        /// Hands out numeric ids per object reference for GetInspectorIdentifier; the same
        /// reference keeps its id for as long as this instance lives.
        /// </summary>
        private ObjectIDGenerator c_idgen = new ObjectIDGenerator();

        public AddinModuleUtils(AddinExpress.MSO.ADXAddinModule addin)
        {
            // Rejects a null module up front, since every host lookup below dereferences it.
            if (addin == null)
            {
                throw new ArgumentNullException("addin");
            }

            this._cAddin = addin;
        }

        /// <summary>
        /// Read from OutlookHelper on each use rather than stored, so every version check below
        /// sees the same source.
        /// </summary>
        private OutlookVersion OutlookVersion
        {
            get
            {
                return OutlookHelper.OutlookMajorVersion;
            }
        }

        public bool SupportsExplorerRibbon
        {
            get
            {
                // True for Outlook 2010 and every later version, relying on the ordering of the
                // OutlookVersion values.
                return this.OutlookVersion >= OutlookVersion.Outlook2010;
            }
        }

        public bool IsOutlook2010
        {
            get
            {
                return this.OutlookVersion == OutlookVersion.Outlook2010;
            }
        }

        /// <summary>
        /// Returns the active explorer, or null when there is no host application or the call
        /// throws; the caller owns the result and must release it.
        /// </summary>
        public Outlook.Explorer GetCurrentExplorer()
        {
            try
            {
                if (this._cAddin.HostApplication != null)
                {
                    return ((Outlook._Application)this._cAddin.HostApplication).ActiveExplorer();
                }

                return null;
            }
            catch (Exception e)
            {
                _log.Error("getting the current active explorer failed", e);
                return null;
            }
        }

        public object GetInlineResponse()
        {
            // ActiveInlineResponse is only queried from Outlook 2013 on; older versions always get
            // null.
            if (this.OutlookVersion < OutlookVersion.Outlook2013)
            {
                return null;
            }

            try
            {
                // Disposing the ComObj releases the explorer once the property is read. With no
                // explorer the wrapped value is null, the GetType call throws, and the catch logs
                // it and falls through to null.
                using (var explorer = new ComObj<Outlook.Explorer>(this.GetCurrentExplorer()))
                {
                    // The property is read late-bound through InvokeMember rather than through a
                    // typed interop member; the returned object is owned by the caller.
                    return explorer.Value.GetType().InvokeMember("ActiveInlineResponse", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, explorer.Value, null);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetInlineResponse: failed ", e);
                }
            }

            return null;
        }

        public bool IsInlineResponse(Outlook.MailItem mailItem)
        {
            var inlineResponse = this.GetInlineResponse();
            if (inlineResponse == null)
            {
                return false;
            }

            // Compares by object reference, so the result is true only when the caller's item is
            // the same runtime wrapper instance that came back as the inline response.
            var result = mailItem == inlineResponse;
            // The inline response is released in both outcomes, after the comparison, because it
            // is needed only for this check.
            ComObj<object>.SafeRelease(inlineResponse);
            return result;
        }

        /// <summary>
        /// Same pattern as GetCurrentExplorer, for the active inspector; the caller owns the
        /// result.
        /// </summary>
        public Outlook.Inspector GetActiveInspector()
        {
            try
            {
                if (this._cAddin.HostApplication != null)
                {
                    return ((Outlook._Application)this._cAddin.HostApplication).ActiveInspector();
                }

                return null;
            }
            catch (Exception e)
            {
                _log.Error("getting the current active inspector failed", e);
                return null;
            }
        }

        /// <summary>
        /// Public entry that allows exactly one retry on the COM error handled below.
        /// </summary>
        public Outlook.Inspector GetActiveInspectorFromOOM()
        {
            return this.GetActiveInspectorFromOOM(true);
        }

        private Outlook.Inspector GetActiveInspectorFromOOM(bool retryOnce)
        {
            Outlook.Inspector inspector = null;
            Outlook._Application outlookApplication = null;
            try
            {
                // Gets Outlook from the running object table instead of through the add-in module,
                // so this path does not use _cAddin.
                outlookApplication = Marshal.GetActiveObject("Outlook.Application") as Outlook._Application;
                if (outlookApplication != null)
                {
                    inspector = outlookApplication.ActiveInspector();
                }
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // Only this one error code triggers a retry, and only on the first attempt. The
                // process main window is sent WM_ACTIVATEAPP and the lookup repeats with retryOnce
                // false, so a second failure is logged instead of recursing again.
                if (retryOnce && e.ErrorCode == -2147221021)
                {
                    var proc = Process.GetCurrentProcess();
                    var mainWindowHandle = proc.MainWindowHandle;
                    Win32.SendMessage(mainWindowHandle, (uint)Win32.WM.ACTIVATEAPP, IntPtr.Zero, IntPtr.Zero);
                    return this.GetActiveInspectorFromOOM(false);
                }

                _log.Error("getting the current active inspector from OOM failed", e);
            }
            catch (Exception e)
            {
                _log.Error("getting the current active inspector from OOM failed", e);
            }
            finally
            {
                // This finally runs on every path, including after the retry returns. The
                // application object is released, then a full collection and a wait for finalizers
                // clean up runtime wrappers that are no longer referenced.
                ComObj<object>.SafeRelease(outlookApplication);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            // Null when Outlook could not be obtained, had no active inspector, or an error was
            // logged.
            return inspector;
        }

        /// <summary>
        /// Prefers the active inspector's window and falls back to the active explorer's;
        /// IntPtr.Zero when neither exists.
        /// </summary>
        public IntPtr GetActiveOutlookWindowHandle()
        {
            var window = this.GetCurrentInspectorHandle();
            if (window == null)
            {
                window = this.GetCurrentExplorerHandle();
            }

            if (window == null)
            {
                return IntPtr.Zero;
            }

            return window.Handle;
        }

        public IWin32Window GetCurrentExplorerHandle()
        {
            var explorer = this.GetCurrentExplorer();
            if (explorer == null)
            {
                return null;
            }

            try
            {
                return new OutlookWindowHandle(explorer);
            }
            finally
            {
                // Released in the finally, so the explorer is freed whether or not building the
                // OutlookWindowHandle throws.
                ComObj<object>.SafeRelease(explorer);
            }
        }

        /// <summary>
        /// Unlike the other handle methods this does not release the inspector; the caller keeps
        /// ownership.
        /// </summary>
        public IWin32Window GetInspectorHandle(Outlook.Inspector inspector)
        {
            if (inspector == null)
            {
                return null;
            }

            return new OutlookWindowHandle(inspector);
        }

        /// <summary>
        /// Any failure, including a missing host application, is swallowed and yields null.
        /// </summary>
        private Outlook.Inspector GetCurrentInspector()
        {
            try
            {
                return ((Outlook._Application)this._cAddin.HostApplication).ActiveInspector();
            }
            catch
            {
                return null;
            }
        }

        public IWin32Window GetCurrentInspectorHandle()
        {
            var inspector = this.GetCurrentInspector();
            if (inspector == null)
            {
                return null;
            }

            try
            {
                return new OutlookWindowHandle(inspector);
            }
            finally
            {
                ComObj<object>.SafeRelease(inspector);
            }
        }

        /// <summary>
        /// Returns the active inspector's item only when it is a MailItem, and the caller then owns
        /// it. A non-mail item is released here, the inspector is always released in the finally,
        /// and any exception yields null.
        /// </summary>
        public Outlook.MailItem GetCurrentMailItem()
        {
            Outlook.Inspector inspector = null;
            try
            {
                inspector = this.GetCurrentInspector();
                if (inspector == null)
                {
                    return null;
                }

                object item = inspector.CurrentItem;
                var mailItem = item as Outlook.MailItem;
                if (mailItem != null)
                {
                    return mailItem;
                }

                ComObj<object>.SafeRelease(item);
                return null;
            }
            catch
            {
                return null;
            }
            finally
            {
                ComObj<object>.SafeRelease(inspector);
            }
        }

        /// <summary>
        /// Wraps each mail item in the active explorer's selection as a SafeMailItem and releases
        /// non-mail items at once; Selection is 1-based, hence the loop bounds. If anything throws,
        /// including a missing explorer, the error is logged, wrappers already built are dropped
        /// and null is returned. Selection and explorer are released in every case.
        /// </summary>
        public IEnumerable<SafeMailItem> GetSelectedMailItems()
        {
            Outlook.Explorer explorer = null;
            Outlook.Selection selection = null;
            var mailItems = new List<SafeMailItem>();
            try
            {
                explorer = this.GetCurrentExplorer();
                selection = explorer.Selection;
                if (selection.Count > 0)
                {
                    for (var i = 1; i <= selection.Count; i++)
                    {
                        object item = selection[i];
                        var mailItem = item as Outlook.MailItem;
                        if (mailItem != null)
                        {
                            mailItems.Add(new SafeMailItem(AddInApplication.Instance.Profile, mailItem, false));
                        }
                        else
                        {
                            ComObj<object>.SafeRelease(item);
                        }
                    }
                }

                return mailItems;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetSelectedMailItems exception", e);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(selection);
                ComObj<object>.SafeRelease(explorer);
            }

            return null;
        }

        /// <summary>
        /// The event source decides where items come from. Inspector takes only the inspector's
        /// current mail item, and any other value takes the explorer selection. A null from the
        /// explorer path becomes an empty list, so this never returns null.
        /// </summary>
        public IEnumerable<SafeMailItem> GetSelectedMailItems(OutlookEventSource eventSource)
        {
            var result = new List<SafeMailItem>();

            if (eventSource == OutlookEventSource.Inspector)
            {
                var inspectorItem = this.GetCurrentMailItem();
                if (inspectorItem != null)
                {
                    result.Add(new SafeMailItem(AddInApplication.Instance.Profile, inspectorItem, false));
                }
            }
            else
            {
                var explorerItems = this.GetSelectedMailItems();
                if (explorerItems != null)
                {
                    result.AddRange(explorerItems);
                }
            }

            return result;
        }

        /// <summary>
        /// Hands the live Selection to the caller, who must release it; only the explorer is
        /// released here. Null when there is no explorer or the call fails.
        /// </summary>
        public Outlook.Selection GetCurrentlySelectedMailItems()
        {
            Outlook.Explorer explorer = null;
            try
            {
                explorer = this.GetCurrentExplorer();
                return explorer.Selection;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetSelectedMailItems exception", e);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(explorer);
            }

            return null;
        }

        /// <summary>
        /// Reads the selection only when exactly one item is selected and it is a mail item;
        /// otherwise the result is empty and direction stays None. Errors are logged and whatever
        /// was gathered so far is returned.
        /// </summary>
        public IEnumerable<string> GetSelectedMailItemEmailAddress(out SendDirection direction, bool resolve = false)
        {
            var senders = new List<string>();
            Outlook.Explorer explorer = null;
            Outlook.Selection selection = null;
            direction = SendDirection.None;
            try
            {
                explorer = this.GetCurrentExplorer();
                selection = explorer.Selection;
                if (selection.Count == 1)
                {
                    object item = selection[1];
                    var mailItem = item as Outlook.MailItem;
                    if (mailItem != null)
                    {
                        using (var mail = new SafeMailItem(AddInApplication.Instance.Profile, mailItem, false))
                        {
                            // The sender is read first, with resolve passed through. It is either
                            // the result itself or, for outgoing mail, the address excluded from
                            // the recipients.
                            var sender = mail.GetSenderSmtpAddress(resolve);
                            // An item whose root folder entry id equals the profile's Sent Items
                            // folder id counts as outgoing; anything else leaves direction as
                            // None.
                            if (mail.RootFolderEntryId == AddInApplication.Instance.Profile.SentItemsFolderEntryId)
                            {
                                direction = SendDirection.Outgoing;
                            }

                            // For outgoing mail only the To recipients are returned, skipping
                            // invalid addresses, the sender's own address and duplicates. Example:
                            // sender a@x with To a@x, b@y, b@y gives just b@y. Comparisons are
                            // ordinal and case-sensitive, and an empty To gives an empty result.
                            if (direction == SendDirection.Outgoing)
                            {
                                ICollection<MailAddress> recipients = null;
                                if (mail.To != null && mail.To.Any())
                                {
                                    recipients = mail.To;
                                }

                                if (recipients != null && recipients.Any())
                                {
                                    foreach (var recipient in recipients)
                                    {
                                        if (!MailUtils.IsAddress(recipient.Address))
                                        {
                                            continue;
                                        }

                                        if (sender == recipient.Address)
                                        {
                                            continue;
                                        }

                                        if (!senders.Contains(recipient.Address))
                                        {
                                            senders.Add(recipient.Address);
                                        }
                                    }
                                }
                            }
                            else if (MailUtils.IsAddress(sender) && !senders.Contains(sender))
                            {
                                // For incoming mail the sender's own address is the single result,
                                // provided it is a valid address.
                                senders.Add(sender);
                            }
                        }
                    }
                    else
                    {
                        // A single selected item that is not mail is released without further
                        // work.
                        ComObj<object>.SafeRelease(item);
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetSelectedMailItemSenders: Unexpected error ", e);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(selection);
                ComObj<object>.SafeRelease(explorer);
            }

            return senders;
        }

        /// <summary>
        /// Collects each item's sender SMTP address in order, dropping invalid addresses and
        /// case-sensitive duplicates. If an item throws, or items is null, the loop ends, the error
        /// is logged and the addresses gathered so far are returned.
        /// </summary>
        public string[] GetSenders(IEnumerable<SafeMailItem> items, bool resolve = false)
        {
            var senders = new List<string>();
            try
            {
                foreach (var item in items)
                {
                    var sender = item.GetSenderSmtpAddress(resolve);
                    if (MailUtils.IsAddress(sender) && !senders.Contains(sender))
                    {
                        senders.Add(sender);
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetSelectedMailItemSenders: Unexpected error ", e);
                }
            }

            return senders.ToArray();
        }

        /// <summary>
        /// Returns subjects longer than minlength, strictly: with minlength 5, "Hello" is dropped
        /// and "Hello!" kept. Errors are swallowed without logging and leave the subjects gathered
        /// so far.
        /// </summary>
        public string[] GetSelectedMailItemSubjects(int minlength = 0)
        {
            var senders = new List<string>();
            Outlook.Explorer explorer = null;
            Outlook.Selection selection = null;
            try
            {
                explorer = this.GetCurrentExplorer();
                selection = explorer.Selection;
                foreach (object item in selection)
                {
                    if (item is Outlook.MailItem)
                    {
                        Outlook.MailItem mailItem = null;
                        try
                        {
                            mailItem = (Outlook.MailItem)item;
                            if (mailItem != null && !string.IsNullOrEmpty(mailItem.Subject) && mailItem.Subject.Length > minlength)
                            {
                                senders.Add(mailItem.Subject);
                            }
                        }
                        finally
                        {
                            // Each mail item is released once its subject is read; items that are
                            // not mail are left alone in this loop.
                            ComObj<object>.SafeRelease(mailItem);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                ComObj<object>.SafeRelease(selection);
                ComObj<object>.SafeRelease(explorer);
            }

            return senders.ToArray();
        }

        /// <summary>
        /// Throws on a null destination before any lookup; event source values other than Explorer
        /// and Inspector do nothing.
        /// </summary>
        public void MoveSelectedMailItems(SafeFolder destination, OutlookEventSource eventSource = OutlookEventSource.Explorer)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            switch (eventSource)
            {
                case OutlookEventSource.Explorer:
                    this.MoveExplorerItems(destination);
                    return;
                case OutlookEventSource.Inspector:
                    this.MoveInspectorItem(destination);
                    return;
            }
        }

        /// <summary>
        /// Moves each valid item, skips the rest, and counts those for which Move returns non-null;
        /// the count is only logged. An exception stops the remaining moves and is logged rather
        /// than thrown. The caller keeps ownership of the wrappers.
        /// </summary>
        public void MoveMailItems(IEnumerable<SafeMailItem> items, SafeFolder destination)
        {
            try
            {
                var successCount = 0;
                foreach (var item in items)
                {
                    if (!item.IsValid)
                    {
                        continue;
                    }

                    var moved = item.Move(destination, this._handleAsNormalMail);
                    if (moved != null)
                    {
                        successCount++;
                    }
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("MoveMailItems: Moved {0} mail items to {1}.", successCount, destination.Name);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("MoveMailItems: failed to move mail items ", e);
                }
            }
        }

        /// <summary>
        /// Nested ComObj scopes release the selection and then the explorer when the loop ends or
        /// throws. Non-mail selection items become a null cast, a move happens only when the
        /// wrapper reports IsValid, and each wrapper is disposed after its turn.
        /// </summary>
        private void MoveExplorerItems(SafeFolder destination)
        {
            try
            {
                using (var explorerCom = new ComObj<Outlook.Explorer>(this.GetCurrentExplorer()))
                {
                    if (explorerCom.IsValid)
                    {
                        using (var selectionCom = new ComObj<Outlook.Selection>(explorerCom.Value.Selection))
                        {
                            if (selectionCom.IsValid)
                            {
                                foreach (var selectionItem in selectionCom.Value)
                                {
                                    using (var safeItem = new SafeMailItem(AddInApplication.Instance.Profile, selectionItem as Outlook.MailItem))
                                    {
                                        if (safeItem.IsValid)
                                        {
                                            safeItem.Move(destination, this._handleAsNormalMail);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("failed to move explorer items", e);
            }
        }

        /// <summary>
        /// Wraps the inspector's current mail item, which is null when there is none, and moves it
        /// only when the wrapper is valid; the using disposes it afterwards.
        /// </summary>
        private void MoveInspectorItem(SafeFolder destination)
        {
            try
            {
                using (var inspectorItem = new SafeMailItem(AddInApplication.Instance.Profile, this.GetCurrentMailItem()))
                {
                    if (inspectorItem.IsValid)
                    {
                        inspectorItem.Move(destination, this._handleAsNormalMail);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("failed to move inspector item", e);
            }
        }

        /// <summary>
        /// A null input gives null, not an empty list. includeRecipients picks XSmashWithRecipients
        /// over XSmash, and entries lacking a From or whose From address fails IsAddress are
        /// skipped. An exception ends the loop and the list built so far is returned.
        /// </summary>
        public IEnumerable<MailXSmash> GetXSmashes(IEnumerable<SafeMailItem> mailItems, bool includeRecipients)
        {
            if (mailItems == null)
            {
                return null;
            }

            var xSmashes = new List<MailXSmash>();
            try
            {
                foreach (var mailItem in mailItems)
                {
                    var xsmash = includeRecipients ? mailItem.XSmashWithRecipients : mailItem.XSmash;

                    if (xsmash == null || xsmash.From == null || !MailUtils.IsAddress(xsmash.From.Address))
                    {
                        continue;
                    }

                    xSmashes.Add(xsmash);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetXSmashes ", e);
                }
            }

            return xSmashes;
        }

        /// <summary>
        /// The out flag telling whether the id was newly assigned is ignored; only the id is used.
        /// </summary>
        private long GetObjectIdentifier(object o)
        {
            bool hasFirstBeenAssigned;
            return this.c_idgen.GetId(o, out hasFirstBeenAssigned);
        }

        /// <summary>
        /// Produces text such as "inspector:3"; the same reference always maps to the same text,
        /// which is what GetInspectorOnIdentifier matches against.
        /// </summary>
        public string GetInspectorIdentifier(object inspector)
        {
            return string.Format("inspector:{0}", this.GetObjectIdentifier(inspector));
        }

        /// <summary>
        /// Logs the attachment count and each attachment's details at debug level; a failure is
        /// also logged at debug level rather than as an error.
        /// </summary>
        public void LogMailMessageDetails(string prefix, Outlook.MailItem item)
        {
            try
            {
                using (var mailItem = new SafeMailItem(AddInApplication.Instance.Profile, item, true))
                {
                    // count of attachments
                    if (mailItem.Attachments != null)
                    {
                        int count = mailItem.Attachments.Count();
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0} -- attachment count: {1}", prefix, count);
                        }

                        if (count > 0)
                        {
                            foreach (var attachment in mailItem.Attachments)
                            {
                                if (_log.IsDebugEnabled)
                                {
                                    _log.Debug("{0} -- attachment name: [{1}], size: [{2}], extension: [{3}], contentid: [{4}], content type: [{5}], embedded: [{6}]",
                                        prefix,
                                        attachment.Name,
                                        attachment.Size,
                                        attachment.Extension,
                                        attachment.ContentId,
                                        attachment.ContentType,
                                        attachment.IsEmbedded);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Debug("logging message details failed, exception: ", e);
            }
        }

        /// <summary>
        /// Blank identifiers short-circuit to null. Otherwise it walks the host's open inspectors,
        /// 1-based, and returns the first whose generated identifier matches, unreleased and now
        /// owned by the caller. Each non-matching inspector is released, and the Inspectors
        /// collection is released when the using ends, including on the early return.
        /// </summary>
        public Outlook.Inspector GetInspectorOnIdentifier(string identifier)
        {
            if (string.IsNullOrWhiteSpace(identifier))
            {
                return null;
            }

            try
            {
                using (var inspectors = new ComObj<Outlook.Inspectors>(((Outlook._Application)this._cAddin.HostApplication).Inspectors))
                {
                    if (inspectors.IsValid)
                    {
                        for (var i = 1; i <= inspectors.Value.Count; i++)
                        {
                            Outlook.Inspector inspector = inspectors.Value[i];
                            // Identity is by object reference through the same generator, as in
                            // GetInspectorIdentifier.
                            if (this.GetInspectorIdentifier(inspector) == identifier)
                            {
                                return inspector;
                            }

                            ComObj<object>.SafeRelease(inspector);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("GetInspectorOnIdentifier: Failed to find inspector ", e);
                }
            }

            return null;
        }

        /// <summary>
        /// With no item given, the active inspector comes from the running Outlook instance, and
        /// the result is false when there is none or its item is not mail. An item passed in is
        /// left for the caller to release, while one fetched here is released after BodyFormat is
        /// read. Only olFormatRichText counts.
        /// </summary>
        public bool IsRtfEmail(Outlook.MailItem currentItem = null)
        {
            var rtfEmail = false;
            var retrived = false;
            if (currentItem == null)
            {
                var inspector = this.GetActiveInspectorFromOOM();
                // Returns false if there is no active inspector, because GetActiveInspectorFromOOM
                // returns null in that case.
                if (inspector == null)
                {
                    return false;
                }

                object item = inspector.CurrentItem;
                currentItem = item as Outlook.MailItem;
                retrived = true;
                // The inspector is released as soon as its current item has been read.
                ComObj<object>.SafeRelease(inspector);
                if (currentItem == null)
                {
                    ComObj<object>.SafeRelease(item);
                    return false;
                }
            }

            rtfEmail = currentItem.BodyFormat == Outlook.OlBodyFormat.olFormatRichText;
            if (retrived)
            {
                ComObj<object>.SafeRelease(currentItem);
            }

            return rtfEmail;
        }

        /// <summary>
        /// Reads a text resource from this assembly under the
        /// "Evrania.Services.Outlook.AddIn.Resources." prefix, so name is the remainder of the
        /// manifest name. A missing resource is logged and yields string.Empty, not null.
        /// </summary>
        public static string GetEmbeddedResource(string name)
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            using (Stream stream = currentAssembly.GetManifestResourceStream("Evrania.Services.Outlook.AddIn.Resources." + name))
            {
                if (stream != null)
                {
                    using (var sr = new StreamReader(stream))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }

            if (_log.IsErrorEnabled)
            {
                _log.Error("Embedded Resource: Unable to find {0}.", name);
            }

            return string.Empty;
        }

        /// <summary>
        /// Scans the COM add-ins only on the first call; later calls return the cached answer.
        /// </summary>
        public bool IsFilesiteAddinInstalled()
        {
            if (_isFilesiteAddinInstalled != null)
            {
                return _isFilesiteAddinInstalled.Value;
            }

            this._isFilesiteAddinInstalled = this.IsAddinInstalled(FileSiteAddinProgId);
            return this._isFilesiteAddinInstalled.Value;
        }

        /// <summary>
        /// Walks the host's COM add-ins, 1-based, and returns true for the first whose ProgId
        /// starts with progId, so a prefix also matches longer ProgIds. Each add-in is released in
        /// its own finally and the collection in the outer one, including on the early return. Any
        /// failure is logged and ends in false.
        /// </summary>
        public bool IsAddinInstalled(string progId)
        {
            Outlook._Application application = null;
            Microsoft.Office.Core.COMAddIns addins = null;
            try
            {
                application = (Outlook._Application)this._cAddin.HostApplication;
                addins = application.COMAddIns;

                for (var i = 1; i <= addins.Count; i++)
                {
                    Microsoft.Office.Core.COMAddIn addin = null;
                    try
                    {
                        addin = addins.Item(i);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("IsAddinInstalled: Addin ProgId : {0}", addin.ProgId);
                        }

                        // StartsWith without a comparison argument is culture-sensitive and
                        // case-sensitive.
                        if (addin.ProgId.StartsWith(progId))
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("IsAddinInstalled: Addin Found with ProgId : {0}", progId);
                            }

                            return true;
                        }
                    }
                    finally
                    {
                        ComObj<object>.SafeRelease(addin);
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("IsAddinInstalled: Failed while checking for FileSite add-in. Exception: {0}", e);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(addins);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("IsAddinInstalled: Addin Not Found with ProgId : {0}", progId);
            }

            return false;
        }

        /// <summary>
        /// Splits on ';', drops empty entries, trims each, and requires every entry to pass
        /// RecipientContainsDmsId. An empty or separator-only string yields no entries, so All
        /// returns true; a null string throws.
        /// </summary>
        public bool AllRecipientsAreDmsIds(string recipients)
        {
            var recipientsList = recipients.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return recipientsList.All(recipient => RecipientContainsDmsId(recipient.Trim()));
        }

        public bool RecipientContainsDmsId(string recipient)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("RecipientContainsDmsId: Checking if recipient is DMS-ID. Recipient : {0}", recipient);
            }

            var addressParts = recipient.Split(new[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
            if (addressParts.Length != 2)
            {
                return false;
            }

            var localPart = addressParts[0];
            var regex = new Regex(@"\{[^}]*\}\.[a-z|A-Z]*");
            return regex.Match(localPart).Success;
        }

        /// <summary>
        /// Takes the window with keyboard focus on the calling thread and compares its class name
        /// ordinally and case-sensitively with OutlookPreviewBodyClass. No focused window or any
        /// failure gives false.
        /// </summary>
        public bool OutlookPreviewHasFocus()
        {
            try
            {
                var controlHandle = Win32.GetFocus();
                if (controlHandle != IntPtr.Zero)
                {
                    var className = new StringBuilder(string.Empty, OutlookClassNameMaxLength);
                    Win32.GetClassName(controlHandle, className, className.Capacity);
                    return string.Equals(className.ToString(), OutlookPreviewBodyClass);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("OutlookPreviewHasFocus: Failed to find class name for window with focus. ", e);
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the first direct child of the active explorer window whose class is
        /// OutlookMessageListClass2010 on Outlook 2010 and OutlookMessageListClass otherwise.
        /// Returns IntPtr.Zero when there is no explorer window, no such child, or the call throws.
        /// </summary>
        public IntPtr GetOutlookMessageListHandle()
        {
            var explorerWindow = this.GetCurrentExplorerHandle();
            if (explorerWindow != null && explorerWindow.Handle != IntPtr.Zero)
            {
                string windowClass = this.IsOutlook2010 ? OutlookMessageListClass2010 : OutlookMessageListClass;
                try
                {
                    return Win32.FindWindowEx(explorerWindow.Handle, IntPtr.Zero, windowClass, null);
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("GetOutlookMessageListHandle: Failed to find window '{0}' ", windowClass, e);
                    }
                }
            }

            return IntPtr.Zero;
        }
    }
}
