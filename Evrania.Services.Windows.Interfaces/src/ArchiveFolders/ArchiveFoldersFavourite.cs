/*
 * Serializable record of one saved archive folder favourite: the mailbox it belongs to, its name,
 * the folder path it points at and when it was created.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveFolders {
  using System;
  using System.Runtime.Serialization;

  [DataContractAttribute]
  public class ArchiveFoldersFavourite {
    [DataMember]
    public string Mailbox {
      get;
      set;
    }

    [DataMember]
    public string Name {
      get;
      set;
    }

    [DataMember]
    public string FolderPath {
      get;
      set;
    }

    [DataMember]
    public DateTime Created {
      get;
      set;
    }
  }
}
