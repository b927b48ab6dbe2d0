/*
 * Serializable node of an archive folder tree. Each folder carries its own id, its parent's id, a
 * name, a type and, optionally, its child folders, so a tree can be sent either nested or as flat
 * nodes linked by ParentId.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveFolders {
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  [DataContractAttribute]
  public class ArchiveFoldersFolder {
    [DataMemberAttribute]
    public string Id {
      get;
      private set;
    }

    [DataMemberAttribute]
    public string ParentId {
      get;
      private set;
    }

    [DataMemberAttribute]
    public string Name {
      get;
      private set;
    }

    /// <summary>
    /// Stored as given and not derived from SubFolders: a folder built with a count of 3 and no
    /// child list still reports 3.
    /// </summary>
    [DataMemberAttribute]
    public long SubfolderCount {
      get;
      private set;
    }

    [DataMemberAttribute]
    public List<ArchiveFoldersFolder> SubFolders {
      get;
      private set;
    }

    [DataMemberAttribute]
    public FolderType FolderType {
      get;
      private set;
    }

    public ArchiveFoldersFolder() {
    }

    /// <summary>
    /// Leaves SubFolders null; use the other overload to get a child list.
    /// </summary>
    public ArchiveFoldersFolder(string id, string parentId, string name, long subFolderCount, FolderType folderType) {
      this.Id = id;
      this.ParentId = parentId;
      this.Name = name;
      this.SubfolderCount = subFolderCount;
      this.FolderType = folderType;
    }

    public ArchiveFoldersFolder(string id, string parentId, string name, long subFolderCount, FolderType folderType, IEnumerable<ArchiveFoldersFolder> subFolders) : this(id, parentId, name, subFolderCount, folderType) {
      // Copies the children into a new list, so later changes to the caller's sequence do not
      // reach this folder; a null sequence becomes an empty list.
      this.SubFolders = subFolders != null ? new List<ArchiveFoldersFolder>(subFolders) : new List<ArchiveFoldersFolder>();
    }
  }
}
