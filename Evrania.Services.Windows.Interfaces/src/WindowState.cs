/*
 * Saved window placement: integer position and size, and whether the window is maximized.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System.Runtime.Serialization;

  [DataContract]
  public class WindowState {
    [DataMember]
    public int Left { get; set; }

    [DataMember]
    public int Top { get; set; }

    [DataMember]
    public int Width { get; set; }

    [DataMember]
    public int Height { get; set; }

    [DataMember]
    public bool IsMaximized { get; set; }
  }
}
