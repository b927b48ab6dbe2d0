/*
 * A WPF view that MEF exports under the cloud-attachment view name, with a new instance for each
 * import. The imported view model becomes its data context, and scrolling the attachment list to
 * its end runs the view model's next-page command.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.SmartCompose.Views
{
    [ViewExport(ViewNames.AttachFromCloudFileView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AttachFileFromCloudView : UserControl
    {

        public AttachFileFromCloudView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list was scrolled to its end: the next page of attachments is asked for.
        /// </summary>
        private void AttachmentListView_OnRequestNextPage(object sender, RoutedEventArgs e)
        {
            (DataContext as AttachFileFromCloudViewModel)?.RequestNextPageCommand.Execute(null);
        }

        /// <summary>
        /// Set-only import: MEF fills it after construction, and the view reaches the view model
        /// only through DataContext.
        /// </summary>
        [Import]
        AttachFileFromCloudViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
