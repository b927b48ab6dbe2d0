/*
 * Lists the stages and outcomes an action can report.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum MethodActionStatus
    {
        NotStarted,
        Running,
        Completed,
        Incomplete,
        Failed,
        Reset,
        Saved,
        Canceled
    }
}
