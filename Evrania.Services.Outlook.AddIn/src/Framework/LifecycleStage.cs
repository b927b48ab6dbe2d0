namespace Evrania.Services.Outlook.AddIn.Framework
{
    /// <summary>
    /// The stages AddInApplication goes through, in order.
    /// </summary>
    internal enum LifecycleStage
    {
        Created,
        Initialising,
        Initialised,
        Starting,
        Started,
        ShuttingDown
    }
}
