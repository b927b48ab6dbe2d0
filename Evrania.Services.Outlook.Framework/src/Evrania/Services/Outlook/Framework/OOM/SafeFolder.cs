/*
 * Wraps an Outlook MAPIFolder and reads or changes it through the Outlook object model, checking
 * the base wrapper's IsValid before most calls. Intermediate COM objects such as Folders and Items
 * are released once used. Folders and items handed back to callers are not wrapped, so callers
 * must release them. Name, path and store ID are read once and cached, and the hidden flag goes
 * through a short-lived SafeFolderProperties.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.Framework.OOM
{
    public class SafeFolder : SafeVstoObject
    {
        private static readonly ILog _log = Log.Default.GetLogger<SafeFolder>();
        private string _name;
        private string _path;
        private string _storeId;

        public SafeFolder(MAPIFolder obj, bool suppressRelease = false)
            : base(obj, suppressRelease)
        { }
        MAPIFolder UnsafeFolder => UnsafeItem as MAPIFolder;

        public string EntryId => IsValid && UnsafeFolder != null ? UnsafeFolder.EntryID : string.Empty;

        /// <summary>
        /// Returns the existing subfolder with this name or creates it, and the caller owns the
        /// result. The result is null when the wrapper is invalid or when both lookup and creation
        /// fail.
        /// </summary>
        public MAPIFolder CreateSubfolder(string subfolderName)
        {
            if (!IsValid)
                return null;

            Folders folders = null;
            MAPIFolder subfolder = null;
            try
            {
                folders = UnsafeFolder.Folders;
                // If the name lookup throws, for example because no folder has that name, the
                // error is only logged and the code goes on to creation.
                subfolder = folders[subfolderName];
            }
            catch (Exception exc)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to get subfolder: " + subfolderName, exc);
                }
            }

            // Creation needs the Folders collection, so when reading it failed, folders is null
            // and no creation is tried.
            if (subfolder == null && folders != null)
            {
                try
                {
                    subfolder = folders.Add(subfolderName);
                }
                catch (Exception exc)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to create subfolder: " + subfolderName, exc);
                    }
                }
            }

            ComObj<Folders>.SafeRelease(folders);

            return subfolder;
        }

        /// <summary>
        /// Each value is cached after its first non-null read. While the wrapper is invalid, null
        /// is returned and not cached, so a later call reads the folder again.
        /// </summary>
        public string Name => _name ?? (_name = IsValid ? UnsafeFolder.Name : null);
        public string Path => _path ?? (_path = IsValid ? UnsafeFolder.FolderPath : null);
        public string StoreId => _storeId ?? (_storeId = IsValid ? UnsafeFolder.StoreID : null);

        /// <summary>
        /// Walks the collection backwards from its last entry and returns the first MailItem it
        /// meets. Each skipped non-mail item is released only after the previous entry has been
        /// fetched.
        /// </summary>
        private MailItem GetLastMailItem(Items items)
        {
            if (items != null)
            {
                object obj = items.GetLast();
                while (obj != null)
                {
                    if (obj is MailItem)
                    {
                        return (MailItem)obj;
                    }
                    var previous = items.GetPrevious();
                    ComObj<object>.SafeRelease(obj);
                    obj = previous;
                }
            }
            return null;
        }

        /// <summary>
        /// Null covers every failure: an invalid wrapper, no Items, no MailItem in the folder, or a
        /// COMException while reading the time. The using blocks release both COM objects.
        /// </summary>
        public DateTime? LastMessageLastModificationTime
        {
            get
            {
                if (IsValid)
                {
                    using (var cOItems = new ComObj<Items>(UnsafeFolder.Items))
                    {
                        if (cOItems.Value != null)
                        {
                            using (var cOMailItem = new ComObj<MailItem>(GetLastMailItem(cOItems.Value)))
                            {
                                if (cOMailItem.IsValid)
                                {
                                    try
                                    {
                                        return cOMailItem.Value.LastModificationTime;
                                    }
                                    catch (System.Runtime.InteropServices.COMException cOMEx)
                                    {
                                        _log.Warn("failed to get last mod time", cOMEx);
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }
        }

        public bool Visible
        {
            get
            {
                if (IsValid)
                {
                    using (var folderProperties = new SafeFolderProperties(UnsafeItem))
                    {
                        return folderProperties.Visible;
                    }
                }
                // An invalid wrapper reports the folder as visible.
                return true;
            }
            set
            {
                if (IsValid)
                {
                    using (var folderProperties = new SafeFolderProperties(UnsafeItem))
                    {
                        folderProperties.Visible = value;
                    }
                }
            }
        }

        public object FindFirst(string filter)
        {
            Items items = UnsafeFolder.Items;
            object result = items.Find(filter);
            ComObj<object>.SafeRelease(items);
            return result;
        }
    }
}
