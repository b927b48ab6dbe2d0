using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace MSW_Customization_Tool
{
    /// <summary>
    /// Help > About: the tool's name and version.
    /// </summary>
    public class AboutDialog : Form
    {
        private RadLabel ui_about_title_label;
        private RadLabel ui_about_version_label;
        private RadButton ui_about_ok_button;

        public AboutDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var assembly = Assembly.GetExecutingAssembly().GetName();

            this.ui_about_title_label = new RadLabel
            {
                Name = "ui_about_title_label",
                Text = MainForm.MessageBoxCaption + " - Installer Customization Tool",
                Font = new Font("Arial", 10F, FontStyle.Bold),
                Location = new Point(20, 20)
            };
            this.ui_about_version_label = new RadLabel
            {
                Name = "ui_about_version_label",
                Text = "Version " + assembly.Version,
                Location = new Point(20, 50)
            };
            this.ui_about_ok_button = new RadButton
            {
                Name = "ui_about_ok_button",
                Text = "OK",
                DialogResult = DialogResult.OK,
                Location = new Point(250, 85),
                Size = new Size(90, 26)
            };

            this.AcceptButton = this.ui_about_ok_button;
            this.CancelButton = this.ui_about_ok_button;
            this.ClientSize = new Size(360, 125);
            this.Controls.Add(this.ui_about_title_label);
            this.Controls.Add(this.ui_about_version_label);
            this.Controls.Add(this.ui_about_ok_button);
            this.Font = new Font("Arial", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = Evrania.Installer.ConfigTool.Properties.Resources.app_icon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
        }
    }
}
