using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Proxy
{
    /// <summary>
    /// Interaction logic for ProxyView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExportAttribute(ViewNames.ProxyView)]
    public partial class ProxyView : UserControl
    {
        public ProxyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets the shared view model after construction; it becomes the binding source.
        /// </summary>
        [Import]
        private ProxySettingsViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
