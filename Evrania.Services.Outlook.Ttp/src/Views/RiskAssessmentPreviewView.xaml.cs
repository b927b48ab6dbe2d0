/*
 * Code-behind for a plain user control that only loads its XAML layout and has no export
 * attributes or view model import.
 */
using System.Windows.Controls;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    ///     Interaction logic for RiskAssessmentPreviewView.xaml
    /// </summary>
    public partial class RiskAssessmentPreviewView : UserControl
    {
        public RiskAssessmentPreviewView()
        {
            InitializeComponent();
        }
    }
}
