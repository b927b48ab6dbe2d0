/*
 * WPF control shown in the ActiveProfileRegion; MEF imports its view model through the private
 * ViewModel property, whose setter makes it the DataContext the XAML binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Core.Profile
{
	[ViewExport(RegionName = "ActiveProfileRegion")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class ActiveProfileView : UserControl
	{
		public ActiveProfileView()
		{
			InitializeComponent();
		}

		[Import]
		ActiveProfileViewModel ViewModel
		{
			// Returns null when the DataContext is of another type.
			get { return DataContext as ActiveProfileViewModel; }
			set { DataContext = value; }
		}
	}//class ActiveProfileView
}//ns
