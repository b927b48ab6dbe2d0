/*
 * Describes one feedback attachment by its file path, name and token strings.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IFeedbackSubmissionArtifactModel
    {
        string FilePath { get; set; }

        string Name { get; set; }

        string Token { get; set; }
    }
}
