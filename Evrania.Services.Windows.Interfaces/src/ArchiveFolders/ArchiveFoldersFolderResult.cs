/*
 * Result of a folder listing: the folders and a top-level count, both set by the caller; nothing
 * here keeps TopLevelCount equal to the size of Folders.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveFolders {
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  [DataContractAttribute]
  public class ArchiveFoldersFolderResult {
    [DataMemberAttribute]
    public long TopLevelCount {
      get;
      set;
    }

    [DataMemberAttribute]
    public List<ArchiveFoldersFolder> Folders {
      get;
      set;
    }
  }
}
