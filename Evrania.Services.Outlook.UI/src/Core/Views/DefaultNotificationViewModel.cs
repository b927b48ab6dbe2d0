/*
 * Backs a notification popup. When navigated to, it reads a message, detail text and a button
 * choice from the navigation parameters and exposes them as bindable properties. The button choice
 * only sets the dismiss button's caption, which falls back to OK when the choice is absent or
 * unrecognized. Its default command publishes a true result tagged with the default notification
 * view name.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Core.Views
{
	/// <summary>
	/// Non-shared, so each import gets its own instance and one popup's text never carries into
	/// another.
	/// </summary>
	[Export(typeof(DefaultNotificationViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class DefaultNotificationViewModel : NavigationAwareViewModelBase
	{
		private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<DefaultNotificationViewModel>();

		#region Fields

		protected ICommand _defaultCommand;
		protected string _message;
		protected string _detail;
		protected string _dismissButtonText;

		#endregion

		#region Ctor

		public DefaultNotificationViewModel()
		{ }

		[ImportingConstructor]
		public DefaultNotificationViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService) :
			base(regionManager, eventAggregator, service, profileService)
		{ }

		#endregion

		public string Message
		{
			get { return _message; }
			set { SetProperty(ref _message, value); }
		}

		public string Detail
		{
			get { return _detail; }
			set { SetProperty(ref _detail, value); }
		}

		public string DismissButtonText
		{
			get { return _dismissButtonText; }
			set { SetProperty(ref _dismissButtonText, value); }
		}

		public virtual ICommand DefaultCommand
		{
			get
			{
				// Created lazily on first read and cached, so every binding gets the same command
				// instance. Its can-execute always returns true, so the command is never disabled.
				return _defaultCommand ?? (_defaultCommand = new DelegateCommand(() =>
				{
					EventAggregator.GetEvent<PopupViewResultEvent<bool>>().Publish(new PopupViewResultPayload<bool>(ViewNames.DefaultNotificationView, true));
				},
				() =>
				{
					return true;
				}));
			}
		}

		protected override void OnNavigatedTo(NavigationContext navigationContext)
		{
			if (navigationContext != null)
			{
				// A missing or non-string parameter becomes null through the as cast, which clears
				// any earlier message.
				var message = navigationContext.Parameters[NavigationParameterNames.DefaultNotificationView_Content] as string;
				Message = message;

				var detail = navigationContext.Parameters[NavigationParameterNames.DefaultNotificationView_DetailContent] as string;
				Detail = detail;

				// Casting to a nullable gives null for a missing or differently typed parameter
				// instead of throwing.
				var buttons = (navigationContext.Parameters[NavigationParameterNames.DefaultNotificationView_ConfirmationButtons] as ConfirmationButtons?);

				if (buttons != null)
				{
					switch (buttons.Value)
					{
						case ConfirmationButtons.OKCancel:
							DismissButtonText = Resources.General_Cancel.ToString();
							return;

						case ConfirmationButtons.CloseOnly:
							DismissButtonText = Resources.General_Close.ToString();
							return;

						case ConfirmationButtons.OKOnly:
						// Enum values not listed above also get the OK caption.
						default:
							DismissButtonText = Resources.General_Ok.ToString();
							return;
					}
				}

				// Reached only when no button choice was passed, because every switch branch
				// returns.
				DismissButtonText = Resources.General_Ok.ToString();
			}
		}
	}
}
