// Stand-in for Telerik's RadTextBox (Telerik.WinControls.UI): a WinForms TextBox (029 MainForm and
// ValidationController: Text, Enabled, Validating).
namespace Telerik.WinControls.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class RadTextBox : TextBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
