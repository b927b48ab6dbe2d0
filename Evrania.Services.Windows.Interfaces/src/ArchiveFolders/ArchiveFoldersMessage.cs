/*
 * Archive message record that adds a sender, an attachment flag and a normalized subject to the
 * fields it gets from MailMessage.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveFolders {
  using System;
  using System.Runtime.Serialization;

  [DataContractAttribute]
  public class ArchiveFoldersMessage : MailMessage {
    public ArchiveFoldersMessage() {
    }

    /// <summary>
    /// Token is inherited from MailMessage.
    /// </summary>
    public ArchiveFoldersMessage(string mtoken) {
      this.Token = mtoken;
    }

    [DataMemberAttribute]
    public MailAddress Sender {
      get;
      set;
    }

    [DataMemberAttribute]
    public bool HasAttachments {
      get;
      set;
    }

    /// <summary>
    /// Has no DataMember attribute, so under the data contract this value is not sent with the
    /// other fields.
    /// </summary>
    public String NormalizedSubject {
      get;
      set;
    }
  }
}
