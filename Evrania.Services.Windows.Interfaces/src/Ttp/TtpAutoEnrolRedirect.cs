/*
 * Result of an automatic enrolment redirect: the URL to follow, the URL it resolved to, and a
 * cookie given both as a parsed Cookie and as raw text.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Ttp {
  using System.Net;
  using System.Runtime.Serialization;

  [DataContract]
  public class TtpAutoEnrolRedirect {

    [DataMember]
    public string RedirectUrl { get; set; }

    [DataMember]
    public Cookie Cookie { get; set; }
    
    [DataMember]
    public string CookieRaw { get; set; }

    [DataMember]
    public string ResolvedUrl { get; set; }
  }
}
