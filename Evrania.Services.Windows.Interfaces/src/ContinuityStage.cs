namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ContinuityStage
    {
        Idle,
        Running,
        Postduplication,
        PostduplicationAfterRestart,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Starting,
        Mailbox,
        WaitingForService,
        HasService,
        None = Idle,
        Inactive = Idle,
        Continuity = Running,
        Active = Running,
        PostDuplication = Postduplication,
        PostduplicationInSession = Postduplication
    }
}
