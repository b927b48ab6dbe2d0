// Stand-in for Telerik's RadButton (Telerik.WinControls.UI): a WinForms Button (029 MainForm, BaseDialog,
// ViewChangeFile: Click, PerformClick, DialogResult).
namespace Telerik.WinControls.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class RadButton : Button, ISupportInitialize
    {
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
