// Stand-in for Telerik's RadGroupBox (Telerik.WinControls.UI): a WinForms GroupBox holding a page's settings (029 MainForm).
namespace Telerik.WinControls.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
