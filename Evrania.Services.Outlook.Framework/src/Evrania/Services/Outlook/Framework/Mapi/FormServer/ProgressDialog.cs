/*
 * Shows a borderless wait dialog with an optional message and cancel button, and lets any thread
 * end it. EndModal, CreateHandle and DestroyHandle share _lock, _finished and _uiThreadID. A call
 * from a thread other than the UI thread sets _finished and, if a handle exists, marshals itself
 * to the UI thread, where it sets DialogResult. If EndModal ran before the handle was created,
 * CreateHandle throws OperationCompletedException rather than showing the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Framework.Mapi.FormServer
{
    internal class ProgressDialog : Form
    {
        private readonly ILog _log = Log.Default.GetLogger<ProgressDialog>();

        private readonly object _lock = new object();
        /// <summary>
        /// Holds the ID of the thread that created the handle, or -1 while there is none. EndModal
        /// compares the calling thread against it.
        /// </summary>
        private int _uiThreadID = -1;
        /// <summary>
        /// Set only by EndModal's background branch under _lock. CreateHandle checks it under the
        /// same lock, so an end that arrives early is not lost.
        /// </summary>
        private bool _finished;

        private IContainer components;
        private Label ui_waiting_dots;
        private Label ui_waiting_message;
        private Button ui_waiting_cancel;

        public ProgressDialog()
        {
            InitializeComponent();
            InitialiseProgressDialog();
        }

        private void InitialiseProgressDialog()
        {
            ui_waiting_cancel.Text = Evrania.Services.Outlook.Assets.Resources.Cancel;
        }

        public bool AllowCancel
        {
            get
            {
                return ui_waiting_cancel.Visible;
            }
            set
            {
                ui_waiting_cancel.Visible = value;
            }
        }

        public string Message
        {
            get
            {
                return ui_waiting_message.Text;
            }
            set
            {
                ui_waiting_message.Text = value;
                // A null or empty message hides the label.
                ui_waiting_message.Visible = !String.IsNullOrEmpty(value);
            }
        }

        public void EndModal(bool result)
        {
            // While no handle exists, _uiThreadID is -1, so every caller takes this branch,
            // including the UI thread.
            if (Thread.CurrentThread.ManagedThreadId != _uiThreadID)
            {
                _log.Debug("ProgressDialog.EndModal called from background thread, acquiring lock...");
                
                lock (_lock)
                {
                    _finished = true;

                    if (IsHandleCreated)
                    {
                        _log.Debug("ProgressDialog handle is already created, forwarding call to UI thread...");
                        // The re-entered call runs on the UI thread, where the IDs match and the
                        // else branch sets DialogResult. Holding _lock here keeps CreateHandle and
                        // DestroyHandle from running meanwhile.
                        Invoke(new Action<bool>(EndModal), result);
                    }
                }
            }
            else
            {
                _log.Debug("ProgressDialog.EndModal called from UI thread, closing dialog...");
                // true gives OK and false gives Cancel.
                DialogResult = result ? DialogResult.OK : DialogResult.Cancel;
            }
        }

        protected override void CreateHandle()
        {
            _log.Debug("ProgressDialog.CreateHandle is called, acquiring lock...");

            lock (_lock)
            {
                if (_finished)
                {
                    _log.Debug("ProgressDialog.EndModal is called before handle is created, throwing exception...");
                    // The exception leaves handle creation, so the dialog is never shown once its
                    // operation has ended.
                    throw new OperationCompletedException();
                }

                _uiThreadID = Thread.CurrentThread.ManagedThreadId;
                base.CreateHandle();
            }
        }

        protected override void DestroyHandle()
        {
            lock (_lock)
            {
                // Resets the ID so later EndModal calls take the background branch.
                _uiThreadID = -1;
                base.DestroyHandle();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a user-initiated close is cancelled; other close reasons proceed.
            e.Cancel = (e.CloseReason == CloseReason.UserClosing);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (Visible)
            {
                ui_waiting_dots.Visible = true;
            }
            else
            {
                ui_waiting_dots.Visible = false;
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressDialog));
            ui_waiting_message = new Label();
            ui_waiting_cancel = new Button();
            ui_waiting_dots = new Label();
            SuspendLayout();
            // 
            // ui_waiting_message
            // 
            ui_waiting_message.BackColor = Color.Transparent;
            ui_waiting_message.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            ui_waiting_message.ForeColor = Color.White;
            ui_waiting_message.Location = new Point(7, 55);
            ui_waiting_message.Name = "ui_waiting_message";
            ui_waiting_message.Size = new Size(142, 17);
            ui_waiting_message.TabIndex = 1;
            ui_waiting_message.Text = "Making some progress...";
            ui_waiting_message.Visible = false;
            // 
            // ui_waiting_cancel
            // 
            ui_waiting_cancel.BackColor = Color.Transparent;
            ui_waiting_cancel.DialogResult = DialogResult.Cancel;
            ui_waiting_cancel.Enabled = true;
            ui_waiting_cancel.Location = new Point(116, 83);
            ui_waiting_cancel.Name = "ui_waiting_cancel";
            ui_waiting_cancel.Size = new Size(98, 30);
            ui_waiting_cancel.TabIndex = 2;
            ui_waiting_cancel.Text = "&Cancel";
            ui_waiting_cancel.Visible = false;
            // 
            // ui_waiting_dots
            // 
            ui_waiting_dots.Location = new Point(4, 27);
            ui_waiting_dots.MaximumSize = new Size(320, 145);
            ui_waiting_dots.Text = "...";
            ui_waiting_dots.MinimumSize = new Size(320, 145);
            ui_waiting_dots.Name = "ui_waiting_dots";
            ui_waiting_dots.Size = new Size(320, 145);
            ui_waiting_dots.TabIndex = 0;
            ui_waiting_dots.TabStop = false;
            // 
            // ProgressDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            BackgroundImageLayout = ImageLayout.Center;
            CancelButton = ui_waiting_cancel;
            ClientSize = new Size(328, 185);
            ControlBox = false;
            Controls.Add(ui_waiting_cancel);
            Controls.Add(ui_waiting_message);
            Controls.Add(ui_waiting_dots);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProgressDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.Manual;
            TransparencyKey = Color.Magenta;
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Thrown by CreateHandle when EndModal ran before the handle existed.
        /// </summary>
        public class OperationCompletedException : Exception
        {
            public OperationCompletedException()
            {
            }
        }
    }
}
