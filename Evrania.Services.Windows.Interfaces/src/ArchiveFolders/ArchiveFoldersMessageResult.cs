/*
 * One batch of archive messages. The caller sets TotalCount and BatchCount; neither is computed
 * from Messages.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveFolders {
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  [DataContractAttribute]
  public class ArchiveFoldersMessageResult {
    [DataMemberAttribute]
    public long TotalCount {
      get;
      set;
    }

    [DataMemberAttribute]
    public long BatchCount {
      get;
      set;
    }

    [DataMemberAttribute]
    public IEnumerable<ArchiveFoldersMessage> Messages {
      get;
      set;
    }
  }
}
