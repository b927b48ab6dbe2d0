/*
 * Code-behind for the view registered under ViewNames.DataContainerView, with each import getting
 * its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Core.DataContainer
{
	[ViewExport(ViewNames.DataContainerView)]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class DataContainerView : UserControl
	{
		/// <summary>
		/// MEF injects the view model through this write-only property, making it the DataContext
		/// for XAML bindings.
		/// </summary>
		[Import]
		private DataContainerViewModel ViewModel { set => DataContext = value; }
		public DataContainerView() { InitializeComponent(); }
	}
}
