/*
 * Code-behind for the mail preview view, exported under ViewNames.TtpMailPreviewExportName with a
 * new instance for each resolution; the view model that MEF imports is set as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.Ttp.Views

{
    /// <summary>
    /// Interaction logic for TtpMailPreviewView.xaml
    /// </summary>
    [ViewExportAttribute(ViewNames.TtpMailPreviewExportName)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TtpMailPreviewView : UserControl
    {

        public TtpMailPreviewView()
        {
            InitializeComponent();
        }

        [Import]
        public TtpMailPreviewViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
