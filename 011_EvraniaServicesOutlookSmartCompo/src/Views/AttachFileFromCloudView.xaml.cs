using System.ComponentModel.Composition;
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
        /// MEF sets the view model through this import, and it becomes the DataContext for the XAML
        /// bindings.
        /// </summary>
        [Import]
        AttachFileFromCloudViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
