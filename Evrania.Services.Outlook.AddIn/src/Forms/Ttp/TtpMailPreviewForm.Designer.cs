using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.AddIn.Forms.Ttp
{
    partial class TtpMailPreviewForm
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private IContainer components = null;

        private System.Windows.Forms.Integration.ElementHost wpfElementHost;

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TtpMailPreviewForm));
            this.wpfElementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            //
            // wpfElementHost
            //
            this.wpfElementHost.Dock = DockStyle.Fill;
            this.wpfElementHost.Location = new Point(0, 0);
            this.wpfElementHost.Name = "wpfElementHost";
            this.wpfElementHost.Size = new Size(531, 369);
            this.wpfElementHost.TabIndex = 0;
            this.wpfElementHost.Text = Resources.Ttp_ProtectedPreview_Title; ;
            //
            // TtpMailPreviewForm
            //
            this.ClientSize = new Size(531, 369);
            this.Controls.Add(this.wpfElementHost);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(204)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Location = new Point(0, 0);
            this.Name = "TtpMailPreviewForm";
            this.Text = Resources.Ttp_ProtectedPreview_Title;
            this.ResumeLayout(false);
        }
    }
}
