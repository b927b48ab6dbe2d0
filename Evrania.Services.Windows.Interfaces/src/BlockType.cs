namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum BlockType
    {
        Unknown,
        ManualBlocked,
        ManualPermitted,
        Auto,
        WhiteList,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Manual,
        Carted,
        Blocked = ManualBlocked,
        Block = ManualBlocked,
        Permitted = ManualPermitted,
        Permit = ManualPermitted,
        Allow = ManualPermitted,
        WhiteListed = WhiteList,
        Whitelist = WhiteList
    }
}
