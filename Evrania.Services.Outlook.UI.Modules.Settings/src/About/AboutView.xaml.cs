/*
 * Code-behind for the About settings view. MEF creates a new instance for each request (NonShared)
 * and exports it under the About view name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.About
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExportAttribute(ViewNames.AboutView)]
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this private write-only import after the constructor runs, so the XAML bindings
        /// resolve against the injected view model.
        /// </summary>
        [Import]
        private AboutViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
