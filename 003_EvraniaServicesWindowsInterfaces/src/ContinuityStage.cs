namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ContinuityStage
    {
        Idle,
        Running,
        Postduplication,
        PostduplicationAfterRestart
    }
}
