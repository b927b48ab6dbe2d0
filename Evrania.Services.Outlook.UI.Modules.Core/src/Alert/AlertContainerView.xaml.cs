using System.Windows.Controls;
using CommonServiceLocator;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Core.Alert
{
	/// <summary>
	/// The tray popup: the alerts the alert service holds, newest last. AlertService builds it while MEF composes the
	/// shared service, so the service is looked up once the popup is first shown, not in the constructor.
	/// </summary>
	public partial class AlertContainerView : UserControl
	{
		public AlertContainerView()
		{
			InitializeComponent();
			Loaded += (sender, args) => DataContext = DataContext ?? ServiceLocator.Current.GetInstance<IAlertService>();
		}
	}
}
