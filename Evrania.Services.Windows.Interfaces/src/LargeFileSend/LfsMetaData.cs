/*
 * Settings for a large file share: which mode it uses, how many days until expiry, an access
 * count, how the password is handled, and whether download notifications and receipts are sent.
 * The constructor fills in defaults for anything the caller omits; the parameterless one leaves
 * every field at its type's zero or null.
 */
namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend {
  using System;
  using System.Runtime.Serialization;

  [DataContract]
  public class LfsMetaData {
    /// <summary>
    /// LfsAndLfr is 3, the bitwise OR of LfsOnly and LfrOnly, so HasFlag(LfsOnly) is true for it.
    /// LinkedAttachments and TransferExpire take the separate bits 4 and 8 and can be combined with
    /// the others: LfsOnly | TransferExpire is 9.
    /// </summary>
    [Flags]
    public enum FileShareMode {
      LfsOnly = 1,
      LfrOnly = 2,
      LfsAndLfr = 3,
      // Names the callers in the other parts use; "A = B" names the existing value B.
      LinkedAttachments = 4,
      TransferExpire = 8,
      Send = LfsOnly,
      Request = LfrOnly,
      SendAndRequest = LfsAndLfr,
      Both = LfsAndLfr,
      DownloadOnly = LfsOnly,
      ReceiveOnly = LfrOnly,
      ReceiveAndDownload = LfsAndLfr,
      NewLink = LfrOnly
    };

    [DataMember]
    public int LargeFileExpiryDays { get; set; }

    [DataMember]
    public int AccessCount { get; set; }

    [DataMember]
    public string Password { get; set; }

    [DataMember]
    public string PasswordType { get; set; }

    [DataMember]
    public bool ShouldSendPassword { get; set; }

    [DataMember]
    public bool SendDownloadNotification { get; set; }

    [DataMember]
    public bool SendReceipt { get; set; }

    /// <summary>
    /// The parameterless constructor leaves this at 0, which matches no named flag.
    /// </summary>
    [DataMember]
    public FileShareMode LargeFileType { get; set; }

    public LfsMetaData() { }

    /// <summary>
    /// Unless given, the access count is 1, the password type is "SYSTEM", the password is sent,
    /// expiry days is 0, and neither notification nor receipt is sent.
    /// </summary>
    public LfsMetaData(
        FileShareMode largeFileType,
        int largeFileExpiryDays = 0,
        bool sendDownloadNotification = false,
        bool sendReceipt = false,
        int accessCount = 1,
        string password = "",
        string passwordType = "SYSTEM",
        bool shouldSendPassword = true) {
      LargeFileExpiryDays = largeFileExpiryDays;
      AccessCount = accessCount;
      Password = password;
      PasswordType = passwordType;
      ShouldSendPassword = shouldSendPassword;
      SendDownloadNotification = sendDownloadNotification;
      SendReceipt = sendReceipt;
      LargeFileType = largeFileType;
    }

    public override string ToString() {
      // Several names share each of the values 1, 2 and 3, so this code does not fix which alias
      // the enum formatting prints; the password is not part of this text.
      return string.Format("Type = {0}, Expiry Days = {1}, Notification = {2}, Receipt = {3}", LargeFileType, LargeFileExpiryDays, SendDownloadNotification, SendReceipt);
    }
  }
}
