/*
 * Hosts the plain notification popup: MEF imports a DefaultNotificationViewModel into the
 * write-only ViewModel property, which sets it as DataContext for bindings.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Core.Views
{
	[ViewExport(ViewNames.DefaultNotificationView)]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class DefaultNotificationView
	{
		public DefaultNotificationView()
		{
			InitializeComponent();
		}

		[Import]
		private DefaultNotificationViewModel ViewModel
		{
			set
			{
				DataContext = value;
			}
		}
    }
}
