/*
 * Outcome of recalling one secure message: the request id it concerns, whether it succeeded and
 * any error text. Neither constructor checks its arguments, so Error may be set or null whatever
 * Success says.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Ttp {
  using System.Runtime.Serialization;

  [DataContract]
  public class TtpRecallMessageResult {
    [DataMember]
    public string SecureRequestId { get; set; }

    [DataMember]
    public bool Success { get; set; }

    [DataMember]
    public string Error { get; set; }

    public TtpRecallMessageResult() {
    }

    public TtpRecallMessageResult(string secureRequestId, bool success, string error) {
      this.SecureRequestId = secureRequestId;
      this.Success = success;
      this.Error = error;
    }
  }
}
