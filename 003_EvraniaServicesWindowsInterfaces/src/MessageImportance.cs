namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum MessageImportance
    {
        Normal,
        Low,
        High
    }
}
