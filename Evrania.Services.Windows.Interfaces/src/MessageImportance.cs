namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum MessageImportance
    {
        Normal,
        Low,
        High,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Medium = Normal
    }
}
