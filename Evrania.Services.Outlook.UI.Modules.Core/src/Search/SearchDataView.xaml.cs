/*
 * Search view that lets its view model request keyboard focus through a callback installed on the
 * search data's shell composer.
 */
namespace Evrania.Services.Outlook.UI.Modules.Core.Search
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
    using System.ComponentModel.Composition;
    using Infrastructure;

    [ViewExport(ViewNames.SearchDataView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SearchDataView : UserControl
    {
        public SearchDataView()
        {
            InitializeComponent();

	        this.DataContextChanged += (obj, args) =>
	        {
				// Runs on every DataContext change; a context that is not a DataContainerViewModel
				// with a shell composer leaves any callback untouched.
				if(args.NewValue is DataContainer.DataContainerViewModel viewModel && viewModel.SearchData?.ShellComposer != null)
				{
					viewModel.SearchData.ShellComposer.Focus = () =>
					{
						// Background priority defers focusing until pending layout and rendering
						// work has run.
						Dispatcher.BeginInvoke(
							DispatcherPriority.Background, 
							new System.Action(() => SearchControl.Focus()));
					};
				}
	        };
        }
    }
}
