/*
 * Walks the profile's inbox and its subfolders depth first, handing every mail item found to a
 * caller-supplied callback. The public Scan resolves the inbox through the profile and passes it
 * to the private recursive Scan, which visits a folder's items from last to first and then
 * recurses into each child folder that ShouldScan accepts. Item-level failures are logged as
 * warnings and skipped. Folder-level failures abandon the rest of that folder and its subtree.
 */
using System;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;

namespace Evrania.Services.Outlook.Framework
{
    public class FolderScanner
    {
        /// <summary>
        /// Returning false stops only the remaining items of the current folder; its subfolders are
        /// still scanned. scannedInFolder counts every item, mail or not, visited earlier in the
        /// same folder, so the first item gets 0.
        /// </summary>
        public delegate bool OnScanSafeItem(SafeFolder folder, SafeMailItem message, int scannedInFolder);

        private readonly ILog _log = Log.Default.GetLogger<FolderScanner>();
        private readonly OutlookProfile _profile;

        public FolderScanner(OutlookProfile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(@"profile");
            }
            _profile = profile;
        }

        public void Scan(OnScanSafeItem scanCallback)
        {
            var outlook = Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderInbox;
            var knownFolder = _profile.GetKnownFolder(outlook);
            Scan(knownFolder, scanCallback);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. It is applied only to child folders, so the inbox
        /// passed in by the public Scan is always scanned.
        /// </summary>
        public static bool ShouldScan(SafeFolder folder)
        {
            if (folder.Name == "RSS Feeds" || folder.Name == "Sync Issues")
            {
                return false;
            }
            return true;
        }

        private void Scan(SafeFolder folder, OnScanSafeItem scanCallback)
        {
            // Declared outside the try so the catch can log it; it stays null if reading
            // folder.Path itself throws.
            string path = null;
            try
            {
                path = folder.Path;
                if (_log.IsDebugEnabled)
                {
                    _log.Debug(@"scanning {0}", path);
                }

                using (
                    var items =
                        new ComObj<Microsoft.Office.Interop.Outlook.Items>(((Microsoft.Office.Interop.Outlook.MAPIFolder)folder.UnsafeItem).Items)
                )
                {
                    // When the item collection is not valid, the items are skipped but the
                    // subfolder walk below still runs.
                    if (items.IsValid)
                    {
                        var count = 0;
                        // GetLast/GetPrevious walks items from the end backwards. count++ runs in
                        // the increment clause, so non-mail items advance the count too.
                        for (var item = items.Value.GetLast(); item != null; item = items.Value.GetPrevious(), count++)
                        {
                            // We care about filtering out garbage
                            var message = item as Microsoft.Office.Interop.Outlook.MailItem;
                            if (message != null)
                            {
                                // The wrapper is disposed right after the callback returns, so
                                // callbacks must not keep mailItem beyond the call.
                                using (var mailItem = new SafeMailItem(_profile, message, false))
                                {
                                    try
                                    {
                                        // break leaves only this folder's item loop; control
                                        // continues with the subfolders.
                                        if (!scanCallback(folder, mailItem, count))
                                        {
                                            _log.Debug(@"scanning in this folder interrupted");
                                            break;
                                        }
                                    }
                                    // We catch this exception, but just log below noting it wasn't an important error
                                    catch (Exception e)
                                    {
                                        _log.Warn(@"unexpected error processing item in Scan() but don't worry that's fine",
                                            e);
                                    }
                                }
                            }
                            else
                            {
                                // Clean up the COM reference
                                ComObj<object>.SafeRelease(item);
                            }
                        }
                    }
                }

                using (
                    var folders =
                        new ComObj<Microsoft.Office.Interop.Outlook.Folders>(((Microsoft.Office.Interop.Outlook.MAPIFolder)folder.UnsafeItem).Folders)
                )
                {
                    // Each recursive call has its own try/catch, so a failing subfolder does not
                    // stop its siblings. A failure while enumerating this collection itself does
                    // end the sibling walk.
                    foreach (Microsoft.Office.Interop.Outlook.MAPIFolder mapiFolder in folders.Value)
                    {
                        using (var folderInFolder = new SafeFolder(mapiFolder, false))
                        {
                            if (ShouldScan(folderInFolder))
                            {
                                Scan(folderInFolder, scanCallback);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches anything thrown outside the per-item handler, logs it at debug level
                // with whatever path was read, and returns without rethrowing.
                _log.Debug(@"couldn't scan folder " + path, e);
            }
        }
    }
}
