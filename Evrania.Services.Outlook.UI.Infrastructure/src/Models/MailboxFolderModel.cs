using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Outlook.Extension.Server.Interfaces;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// A <see cref="IMailboxFolderModel"/> implementation.
    /// </summary>
    public class MailboxFolderModel : ObservableBase, IMailboxFolderModel
    {
        #region Fields
        /// <summary>
        /// Backing for the <see cref="Name"/> property.
        /// </summary>
        private string _name;
        
        /// <summary>
        /// Backing for the <see cref="FolderId"/> property.
        /// </summary>
        private string _id;

        /// <summary>
        /// Backing for the <see cref="ParentFolder"/> property.
        /// </summary>
        private IMailboxFolderModel _parentFolder;

        /// <summary>
        /// Backing for the <see cref="SubFolders"/> property.
        /// </summary>
        private IEnumerable<IMailboxFolderModel> _subFolders;

        /// <summary>
        /// Backing for the <see cref="HasSubFolders"/> property.
        /// </summary>
        private bool _hasSubFolders;

        /// <summary>
        /// Backing for the <see cref="IsRoot"/> property.
        /// </summary>
        private bool _isRoot;

        /// <summary>
        /// Backing for the <see cref="IsPst"/> property.
        /// </summary>
        private bool _isPst;
        #endregion
        #region Constructors
        /// <summary>
        /// Leaves Name and FolderId null; only the named constructors enforce non-blank values.
        /// </summary>
        public MailboxFolderModel()
        {
            
        }
        
        /// <param name="pathItem">The path item used to initialize this instance.</param>
        /// <exception cref="ArgumentNullException"><see cref="pathItem"/> was null.</exception>
        public MailboxFolderModel(PathItem pathItem)
        {
            if (pathItem == null)
            {
                throw new ArgumentNullException(nameof(pathItem));
            }

            // Values come straight from the path item without the blank-name check used by the
            // name and ID constructor.
            Name = pathItem.Name;
            FolderId = pathItem.Id;
            IsRoot = pathItem.IsRoot;
            // Written to the backing field, so no IsPst change event fires during construction.
            _isPst = pathItem.IsPst;
        }

        /// <param name="name">The name of the folder.</param>
        /// <param name="id">The unique ID of the folder.</param>
        public MailboxFolderModel(string name, string id) : this(name, id, null, null, false)
        {
            
        }

        /// <param name="name">The name of the folder.</param>
        /// <param name="id">The unique ID of the folder.</param>
        /// <param name="parent">A reference to this folder's parent (if applicable).</param>
        /// <param name="subFolders">The list of subfolders owned by this folder.</param>
        /// <param name="isRoot">Indicates whether this folder is a root folder.</param>
        public MailboxFolderModel(string name, string id, IMailboxFolderModel parent, IEnumerable<IMailboxFolderModel> subFolders, bool isRoot)
        {
            // ArgumentNullException is thrown for empty or whitespace names as well as null.
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (String.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            Name = name;
            FolderId = id;
            ParentFolder = parent;
            // Passing subfolders here makes this folder their parent through the SubFolders
            // setter.
            SubFolders = subFolders;
            // Written to the field directly, so no IsRoot change event fires.
            _isRoot = isRoot;
        }
        #endregion
        #region Properties
        /// <summary>
        /// The name of the folder.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// The unique ID of the folder.
        /// </summary>
        public string FolderId
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// A reference to this folder's parent (if applicable).
        /// </summary>
        public IMailboxFolderModel ParentFolder
        {
            get { return _parentFolder; }
            set { SetProperty(ref _parentFolder, value); }
        }

        /// <summary>
        /// The full path of this folder from the root folder that owns it.
        /// This will be formatted as Root>ParentFolder>ThisFolder.
        /// </summary>
        public string FullPath
        {
            get
            {
                // Built recursively upward. For example, Mailbox > Inbox > Projects gives
                // "Mailbox>Inbox>Projects"; a folder with no parent returns just its Name.
                return ParentFolder != null ? String.Join(">", ParentFolder.FullPath, this.Name) : this.Name;
            }
        }

        /// <summary>
        /// The list of subfolders owned by this folder.
        /// </summary>
        public IEnumerable<IMailboxFolderModel> SubFolders
        {
            get { return _subFolders; }
            protected set
            {
                // HasSubFolders is announced with SubFolders. Parents are reassigned only when the
                // collection reference actually changes.
                if (SetProperty(nameof(SubFolders), ref _subFolders, value, nameof(HasSubFolders)))
                {
                    // Each child is claimed by this folder, replacing any earlier parent link.
                    _subFolders?.ToList().ForEach(model => model.ParentFolder = this);
                }
            }
        }

        /// <summary>
        /// Indicates whether this folder is a root folder.
        /// </summary>
        public bool IsRoot
        {
            get { return _isRoot; }
            private set { SetProperty(ref _isRoot, value); }
        }

        /// <summary>
        /// Indicates whether this folder is a PST file tree root.
        /// </summary>
        public bool IsPst
        {
            get { return _isPst; }
            private set { SetProperty(ref _isPst, value); }
        }

        /// <summary>
        /// Lets you know the number of subfolders owned by this folder.
        /// </summary>
        public long SubfolderCount => SubFolders?.Count() ?? 0;

        /// <summary>
        /// Indicates whether this is a folder that can have subfolders; usually a "mid-level" folder (as opposed to root).
        /// When setting this (rather than loading subfolders automatically), it's assumed this folder is candidate for
        /// loading subfolders later and thus may give the "expand" arrow for treeview controls.
        /// </summary>
        public bool HasSubFolders
        {
            // Real subfolders always win. The stored flag only marks a folder whose children have
            // not loaded yet, so clearing it does not hide loaded children.
            get { return SubfolderCount > 0 || _hasSubFolders; }
            set { SetProperty(ref _hasSubFolders, value); }
        }
        #endregion
    }
}
