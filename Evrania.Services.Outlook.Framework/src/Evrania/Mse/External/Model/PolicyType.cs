namespace Evrania.Mse.External.Model
{
    /// <summary>
    /// The kinds of policy an item's policy property can carry.
    /// </summary>
    public enum PolicyType
    {
        UserInitiatedStubbing = 1,
        MessageExport = 2
    }
}
