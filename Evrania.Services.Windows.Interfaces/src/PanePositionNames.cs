namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum PanePositionNames
    {
        Right,
        Bottom,
        Off,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        None = Off,
        Vertical = Right
    }
}
