/*
 * Web proxy settings: whether to use the default proxy or a given address with credentials, plus
 * two flags that block updates to the proxy settings or to their security part.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System.Runtime.Serialization;

  [DataContract]
  public class WebProxySettings {
    [DataMember]
    public bool UseDefault { get; set; }

    [DataMember]
    public string Address { get; set; }

    [DataMember]
    public string Username { get; set; }

    [DataMember]
    public string Password { get; set; }

    [DataMember]
    public bool PreventWebProxySettingsUpdate { get; set; }

    [DataMember]
    public bool PreventWebProxySecurityUpdate { get; set; }
  }
}
