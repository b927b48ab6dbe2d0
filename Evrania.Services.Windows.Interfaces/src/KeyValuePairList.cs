/*
 * List of string pairs serialized as a collection; the Add overload builds each pair, and
 * duplicate keys and insertion order are kept.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  [CollectionDataContract]
  public class KeyValuePairList : List<KeyValuePair<string, string>> {
    public void Add(string key, string value) {
      // The argument is a KeyValuePair, so this calls List.Add rather than this overload again.
      this.Add(new KeyValuePair<string, string>(key, value));
    }
  }
}
