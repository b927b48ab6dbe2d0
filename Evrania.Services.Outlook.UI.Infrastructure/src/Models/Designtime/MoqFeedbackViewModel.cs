/*
 * Implements IFeedbackViewModel with four settable command properties that the empty constructor
 * leaves null. MEF shares a single instance per container.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    [Export(typeof(MoqFeedbackViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoqFeedbackViewModel : IFeedbackViewModel
    {
        [ImportingConstructor]
        public MoqFeedbackViewModel()
        {
        }

        public ICommand AskAQuestionCommand { get; set; }

        public ICommand ContactSupportCommand { get; set; }

        public ICommand ShareAnIdeaCommand { get; set; }

        public ICommand SubmitTechnicalInformationCommand { get; set; }
    }
}
