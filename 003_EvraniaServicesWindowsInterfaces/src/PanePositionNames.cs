namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum PanePositionNames
    {
        Right,
        Bottom,
        Off
    }
}
