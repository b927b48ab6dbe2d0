/*
 * Code-behind for the view exported into the branding region, with a new instance created for each
 * import.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Core.Branding
{
	[ViewExport(RegionName = "BrandingRegion")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class BrandingView : UserControl
	{
		/// <summary>
		/// A write-only MEF import whose setter makes the injected view model the DataContext.
		/// </summary>
		[Import]
		private BrandingViewModel ViewModel { set => DataContext = value; }
		public BrandingView() { InitializeComponent(); }
	}
}
