namespace MSW_Customization_Tool {
    partial class ViewChangeFile
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.WebBrowser ui_webview;
        private Telerik.WinControls.UI.RadButton ui_close_button;
        private Telerik.WinControls.UI.RadButton ui_apply_changes_button;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewChangeFile));
            this.ui_webview = new System.Windows.Forms.WebBrowser();
            this.ui_close_button = new Telerik.WinControls.UI.RadButton();
            this.ui_apply_changes_button = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)(this.ui_close_button)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_apply_changes_button)).BeginInit();
            this.SuspendLayout();
            this.ui_webview.AllowNavigation = false;
            this.ui_webview.AllowWebBrowserDrop = false;
            this.ui_webview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ui_webview.Location = new System.Drawing.Point(12, 12);
            this.ui_webview.MinimumSize = new System.Drawing.Size(20, 20);
            this.ui_webview.Name = "ui_webview";
            this.ui_webview.ScriptErrorsSuppressed = true;
            this.ui_webview.Size = new System.Drawing.Size(827, 400);
            this.ui_webview.TabIndex = 3;
            this.ui_webview.WebBrowserShortcutsEnabled = false;
            this.ui_webview.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.ui_webview_DocumentCompleted);
            this.ui_close_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ui_close_button.Location = new System.Drawing.Point(739, 426);
            this.ui_close_button.Name = "ui_close_button";
            this.ui_close_button.Size = new System.Drawing.Size(100, 24);
            this.ui_close_button.TabIndex = 4;
            this.ui_close_button.Text = "&Close";
            this.ui_apply_changes_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ui_apply_changes_button.Location = new System.Drawing.Point(594, 426);
            this.ui_apply_changes_button.Name = "ui_apply_changes_button";
            this.ui_apply_changes_button.Size = new System.Drawing.Size(130, 24);
            this.ui_apply_changes_button.TabIndex = 5;
            this.ui_apply_changes_button.Text = "&Apply Change File";
            this.AcceptButton = this.ui_apply_changes_button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ui_close_button;
            this.ClientSize = new System.Drawing.Size(851, 462);
            this.Controls.Add(this.ui_apply_changes_button);
            this.Controls.Add(this.ui_close_button);
            this.Controls.Add(this.ui_webview);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ViewChangeFile";
            this.ShowInTaskbar = false;
            this.Text = "ViewChangeFile";
            this.Load += new System.EventHandler(this.ViewChangeFile_Load);
            this.Controls.SetChildIndex(this.ui_webview, 0);
            this.Controls.SetChildIndex(this.ui_close_button, 0);
            this.Controls.SetChildIndex(this.ui_apply_changes_button, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ui_close_button)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_apply_changes_button)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
