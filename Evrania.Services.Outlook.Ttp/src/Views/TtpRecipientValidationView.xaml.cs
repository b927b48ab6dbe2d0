/*
 * Code-behind for the recipient validation view, exported to MEF under
 * ViewNames.TtpRecipientValidationView with a new instance for each import. The constructor builds
 * the XAML layout, and MEF then supplies the view model through the property import.
 */
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid;
using UserControl = System.Windows.Controls.UserControl;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    ///     Interaction logic for TtpRecipientValidationView.xaml
    /// </summary>
    [ViewExport(ViewNames.TtpRecipientValidationView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TtpRecipientValidationView : UserControl
    {
        public TtpRecipientValidationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Public but write-only. Assigning the view model as DataContext is this view's only link
        /// to its state.
        /// </summary>
        [Import]
        public TtpRecipientValidationViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
