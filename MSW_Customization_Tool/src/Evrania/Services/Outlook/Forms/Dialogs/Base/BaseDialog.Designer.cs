namespace Evrania.Services.Outlook.Forms.Dialogs.Base {
    partial class BaseDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.ui_waiting_message = new Telerik.WinControls.UI.RadLabel();
            this.ui_waiting_cancel = new Telerik.WinControls.UI.RadButton();
            this.ui_waiting_dots = new Evrania.Services.Outlook.Forms.Controls.WaitingDots();
            ((System.ComponentModel.ISupportInitialize)(this.ui_waiting_message)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_waiting_cancel)).BeginInit();
            this.SuspendLayout();
            // 
            // ui_waiting_message
            // 
            this.ui_waiting_message.AutoSize = false;
            this.ui_waiting_message.BackColor = System.Drawing.Color.Transparent;
            this.ui_waiting_message.Enabled = false;
            this.ui_waiting_message.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ui_waiting_message.ForeColor = System.Drawing.Color.White;
            this.ui_waiting_message.Location = new System.Drawing.Point(-200, -200);
            this.ui_waiting_message.Name = "ui_waiting_message";
            this.ui_waiting_message.RootElement.ForeColor = System.Drawing.Color.White;
            this.ui_waiting_message.Size = new System.Drawing.Size(225, 17);
            this.ui_waiting_message.TabIndex = 0;
            this.ui_waiting_message.Text = "Interpolating the Splines...";
            this.ui_waiting_message.TextWrap = false;
            this.ui_waiting_message.Visible = false;
            // 
            // ui_waiting_cancel
            // 
            this.ui_waiting_cancel.BackColor = System.Drawing.Color.Transparent;
            this.ui_waiting_cancel.Enabled = false;
            this.ui_waiting_cancel.Location = new System.Drawing.Point(-200, -200);
            this.ui_waiting_cancel.Name = "ui_waiting_cancel";
            this.ui_waiting_cancel.Size = new System.Drawing.Size(98, 30);
            this.ui_waiting_cancel.TabIndex = 1;
            this.ui_waiting_cancel.Text = "&Cancel";
            this.ui_waiting_cancel.Visible = false;
            this.ui_waiting_cancel.Click += new System.EventHandler(this.ui_waiting_cancel_Click);
            // 
            // ui_waiting_dots
            // 
            this.ui_waiting_dots.Animating = false;
            this.ui_waiting_dots.Enabled = false;
            this.ui_waiting_dots.Location = new System.Drawing.Point(-200, -200);
            this.ui_waiting_dots.MaximumSize = new System.Drawing.Size(150, 25);
            this.ui_waiting_dots.MinimumSize = new System.Drawing.Size(150, 25);
            this.ui_waiting_dots.Name = "ui_waiting_dots";
            this.ui_waiting_dots.Size = new System.Drawing.Size(150, 25);
            this.ui_waiting_dots.TabIndex = 2;
            this.ui_waiting_dots.Visible = false;
            // 
            // BaseDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(371, 311);
            this.Controls.Add(this.ui_waiting_dots);
            this.Controls.Add(this.ui_waiting_cancel);
            this.Controls.Add(this.ui_waiting_message);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BaseDialog";
            this.Text = "Evrania Base Dialog";
            ((System.ComponentModel.ISupportInitialize)(this.ui_waiting_message)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ui_waiting_cancel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Telerik.WinControls.UI.RadLabel ui_waiting_message;
        private Telerik.WinControls.UI.RadButton ui_waiting_cancel;
        private Evrania.Services.Outlook.Forms.Controls.WaitingDots ui_waiting_dots;
    }
}
