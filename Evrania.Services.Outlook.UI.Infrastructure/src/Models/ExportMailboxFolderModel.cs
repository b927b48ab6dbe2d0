using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrania.Services.Outlook.Extension.Server.Interfaces;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Mailbox folder belonging to an export for UI classification.
    /// </summary>
    public class ExportMailboxFolderModel : MailboxFolderModel, IExportMailboxFolderModel
    {
        #region Fields
        /// <summary>
        /// Backing for the <see cref="IsSelected"/> property.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Backing for the <see cref="IsLoadingSubFolders"/> property.
        /// </summary>
        private bool _isLoadingSubFolders;

        /// <summary>
        /// Backing for the <see cref="IsExpanded"/> property.
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        /// Object used for locking in <see cref="AddSubFolder(IExportMailboxFolderModel)"/> since subfolders are loading asynchronously.
        /// </summary>
        private object _subFolderLock = new object();
        #endregion
        #region Constructors
        /// <summary>
        /// Parameterless form leaves name, ID and PathItem unset; the base version skips the name
        /// and ID checks.
        /// </summary>
        public ExportMailboxFolderModel()
        {

        }

        /// <param name="pathItem">The path item used to initialize this instance.</param>
        /// <exception cref="ArgumentNullException"><see cref="pathItem"/> was null.</exception>
        public ExportMailboxFolderModel(PathItem pathItem) : base(pathItem)
        {
            // The base constructor has already run and thrown on null, so this check only repeats
            // it.
            if (pathItem == null)
            {
                throw new ArgumentNullException(nameof(pathItem));
            }
            PathItem = pathItem;
        }

        /// <param name="name">The name of the folder.</param>
        /// <param name="id">The unique ID of the folder.</param>
        public ExportMailboxFolderModel(string name, string id) : base(name, id)
        {

        }

        /// <param name="name">The name of the folder.</param>
        /// <param name="id">The unique ID of the folder.</param>
        /// <param name="subfolders">The subfolders owned by this folder.</param>
        public ExportMailboxFolderModel(string name, string id, IEnumerable<IExportMailboxFolderModel> subfolders) 
            : base(name, id, null, subfolders, false)
        {

        }
        #endregion
        #region Properties
        /// <summary>
        /// Is this folder selected for export.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Selecting a folder expands its parent, and that parent's setter expands its own
                // parent, so the whole chain up to the root opens. The non-short-circuit & still
                // reads both sides, which is harmless here.
                if ((ParentFolder != null) & value)
                {
                    ((IExportMailboxFolderModel)ParentFolder).IsExpanded = true;
                }
                // FolderSelected fires on any real change, including a change back to false, but
                // never when the same value is set again.
                if (SetProperty(ref _isSelected, value))
                {
                    FolderSelected?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// The path item associated with this folder.
        /// </summary>
        public PathItem PathItem { get; set; }

        /// <summary>
        /// Indicates whether the folder element in the UI is currently expanded or not.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Expanding walks up the tree the same way, so a child can never be expanded under
                // a collapsed parent.
                if ((ParentFolder != null) & value)
                {
                    ((IExportMailboxFolderModel)ParentFolder).IsExpanded = true;
                }

                // FolderExpanded fires only on a change to true; collapsing raises the property
                // change but no event.
                if (SetProperty(ref _isExpanded, value) && _isExpanded)
                {
                    FolderExpanded?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Indicates whether the subfolders are being loaded asynchronously.
        /// </summary>
        public bool IsLoadingSubFolders
        {
            get { return _isLoadingSubFolders; }
            set { SetProperty(ref _isLoadingSubFolders, value); }
        }
        #endregion
        #region Methods
        public void ClearSubFolders()
        {
            // Parent links are cleared before the collection is emptied, so removed folders stop
            // reporting this folder in their FullPath.
            SubFolders?.ToList().ForEach(model => model.ParentFolder = null);

            (SubFolders as ObservableCollection<IMailboxFolderModel>)?.Clear();

            // HasSubFolders is computed from SubfolderCount, so it has to be raised by hand after
            // the clear.
            OnPropertyChanged(nameof(HasSubFolders));
        }

        /// <summary>
        /// Add a new subfolder.
        /// </summary>
        /// <param name="subFolder">The subfolder to add.</param>
        /// <returns>True if added sucessfully, otherwise false.</returns>
        public bool AddSubFolder(IExportMailboxFolderModel subFolder)
        {
            // Subfolders can arrive from several loads at once; the lock keeps the duplicate check
            // and the add as one step.
            lock (_subFolderLock)
            {
                // A null subfolder, or one with an empty or blank FolderId, is turned away and
                // nothing changes.
                if (String.IsNullOrWhiteSpace(subFolder?.FolderId))
                {
                    return false;
                }

                // A folder built without subfolders starts with a null collection and gets one on
                // the first add.
                if (SubFolders == null)
                {
                    SubFolders = new ObservableCollection<IMailboxFolderModel>();
                }

                // Duplicates are matched by FolderId with ordinal equality, so "Inbox" and "inbox"
                // both go in. If an existing entry has a null FolderId, this throws.
                if (SubFolders.Any(model => model.FolderId.Equals(subFolder.FolderId)))
                {
                    return false;
                }

                (SubFolders as ObservableCollection<IMailboxFolderModel>).Add(subFolder);
                // Setting the parent after the add keeps the upward expand and select chain
                // working for the new child.
                subFolder.ParentFolder = this;

                OnPropertyChanged(nameof(HasSubFolders));

                return true;
            }
        }

        /// <summary>
        /// Add ALL subfolders.
        /// </summary>
        /// <param name="subfolders">The list of subfolders to add.</param>
        /// <returns>Always returns false.</returns>
        public bool AddSubFolders(IEnumerable<IExportMailboxFolderModel> subfolders)
        {
            // Null or empty input does nothing. Items that are null, blank or duplicates are
            // skipped one by one through AddSubFolder.
            if (subfolders != null && subfolders.Any())
            {
                foreach (var folder in subfolders)
                {
                    AddSubFolder(folder);
                }
            }

            // The result never shows whether anything was added; callers have to check SubFolders.
            return false;
        }
        #endregion
        #region Events
        /// <summary>
        /// Fires when <see cref="IsSelected"/> is set to true.
        /// </summary>
        public event Action<IExportMailboxFolderModel> FolderSelected;

        /// <summary>
        /// Fires when <see cref="IsExpanded"/> is set to true.
        /// </summary>
        public event Action<IExportMailboxFolderModel> FolderExpanded; 
        #endregion
    }
}
