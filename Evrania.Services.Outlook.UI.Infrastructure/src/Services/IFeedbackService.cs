/*
 * Contract for gathering user feedback: it holds the submission data, opens the feedback view,
 * sets its context and launches external links.
 */
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.ComponentModel;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IFeedbackService : INotifyPropertyChanged, IDisposable
	{
		IFeedbackSubmissionModel FeedbackData { get; set; }

        void ActivateContainerAsync();
		void LaunchExternalLink(string url);
		void SetContext();
	}
}
