using System;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Core.Views;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace Evrania.Services.Outlook.UI.Tests
{
    /// <summary>
    /// The message boxes of the window service are dialogs of the default confirmation and notification views: each
    /// view model takes its text and buttons from the navigation parameters and answers the dialog, which waits for a
    /// bool result under its view's name, as ShowDialog subscribes.
    /// </summary>
    public class DefaultDialogTests
    {
        private readonly IEventAggregator _events = new EventAggregator();
        private readonly IServiceAgent _agent = new ServiceAgent();

        private bool? AnswerOf(ViewNames viewName, Action answer)
        {
            bool? result = null;
            _events.GetEvent<PopupViewResultEvent<bool>>().Subscribe(p => result = p.Result, ThreadOption.PublisherThread, false, p => p.ViewName == viewName);
            answer();
            return result;
        }

        private static NavigationContext Navigation(ViewNames viewName, NavigationParameters parameters)
        {
            return new NavigationContext(null, new Uri(viewName.ToString(), UriKind.Relative), parameters);
        }

        [Fact]
        public void ConfirmationShowsItsButtonsAndAnswersYesOrNo()
        {
            var confirmation = new DefaultConfirmationViewModel(new RegionManager(), _events, _agent, new ProfileService(_agent));
            ((INavigationAware)confirmation).OnNavigatedTo(Navigation(ViewNames.DefaultConfirmationView, new NavigationParameters
            {
                { NavigationParameterNames.DefaultConfirmationView_Content, "Delete the message?" },
                { NavigationParameterNames.DefaultConfirmationView_ConfirmationButtons, ConfirmationButtons.YesNo }
            }));

            Assert.Equal("Delete the message?", confirmation.Message);
            Assert.Equal(Resources.General_Yes, confirmation.ConfirmButtonText);
            Assert.Equal(Resources.General_No, confirmation.DismissButtonText);
            Assert.Equal(true, AnswerOf(ViewNames.DefaultConfirmationView, () => confirmation.DefaultCommand.Execute(null)));
            Assert.Equal(false, AnswerOf(ViewNames.DefaultConfirmationView, () => confirmation.DismissCommand.Execute(null)));

            // A question's own button texts are used when no preset is given.
            var question = new DefaultConfirmationViewModel(new RegionManager(), _events, _agent, new ProfileService(_agent));
            ((INavigationAware)question).OnNavigatedTo(Navigation(ViewNames.DefaultConfirmationView, new NavigationParameters
            {
                { NavigationParameterNames.DefaultConfirmationView_Content, "Open the attachment?" },
                { NavigationParameterNames.DefaultConfirmationView_ConfirmButtonText, "Open" },
                { NavigationParameterNames.DefaultConfirmationView_DismissButtonText, "Cancel" }
            }));
            Assert.Equal("Open", question.ConfirmButtonText);
            Assert.Equal("Cancel", question.DismissButtonText);
        }

        [Fact]
        public void NotificationShowsItsDetailAndAnswersOk()
        {
            var notification = new DefaultNotificationViewModel(new RegionManager(), _events, _agent, new ProfileService(_agent));
            ((INavigationAware)notification).OnNavigatedTo(Navigation(ViewNames.DefaultNotificationView, new NavigationParameters
            {
                { NavigationParameterNames.DefaultNotificationView_Content, "The search failed." },
                { NavigationParameterNames.DefaultNotificationView_DetailContent, "The service is not running." },
                { NavigationParameterNames.DefaultNotificationView_ConfirmationButtons, ConfirmationButtons.CloseOnly }
            }));

            Assert.Equal("The search failed.", notification.Message);
            Assert.Equal("The service is not running.", notification.Detail);
            Assert.Equal(Resources.General_Close, notification.DismissButtonText);
            Assert.Equal(true, AnswerOf(ViewNames.DefaultNotificationView, () => notification.DefaultCommand.Execute(null)));
        }
    }
}
