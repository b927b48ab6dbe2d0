/*
 * Message contract for an attachment upload: the attachment description travels as a header, so
 * the body can be the raw stream.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System.IO;
  using System.ServiceModel;

  [MessageContract]
  public class UploadAttachmentMessage {
    [MessageHeader]
    public MailAttachment Attachment { get; set; }

    [MessageBodyMember]
    public Stream UploadStream { get; set; }
  }
}
