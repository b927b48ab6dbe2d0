/*
 * Declares four settable feedback commands: asking a question, contacting support, sharing an idea
 * and submitting technical information.
 */
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IFeedbackViewModel
    {
        #region Public Properties

        ICommand AskAQuestionCommand { get; set; }

        ICommand ContactSupportCommand { get; set; }

        ICommand ShareAnIdeaCommand { get; set; }

        ICommand SubmitTechnicalInformationCommand { get; set; }

        #endregion
    }

    #endregion

    
}
