/*
 * One link on a user profile: a name, a URL, and the method string that goes with it.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System.Runtime.Serialization;

  [DataContract]
  public class UserProfileLinks {
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string Method { get; set; }

    [DataMember]
    public string Url { get; set; }
  }
}
