namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum BlockType
    {
        Unknown,
        ManualBlocked,
        ManualPermitted,
        Auto,
        WhiteList
    }
}
