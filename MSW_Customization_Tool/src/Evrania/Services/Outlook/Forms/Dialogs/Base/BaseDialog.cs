/*
 * A form base class that can cover itself with a busy overlay and run work off the UI thread,
 * reporting back on the UI thread. ActivateBusyIndicator snapshots the client area into a grayed,
 * washed bitmap with the overlay image centred on it. It then moves the three waiting controls
 * from their parking spot at (-200,-200) onto the overlay, and saves and hides every other
 * top-level child; DeactivateBusyIndicator reverses all of this. While IsBusy is set,
 * OnPaintBackground draws the snapshot and WndProc drops some window messages. The
 * BeginBackgroundTask overloads route work through Execute, which catches exceptions into
 * BackgroundError and later hands an AsyncCompletedEventArgs (error, cancel flag, state) to a
 * completion on the scheduler captured in the constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Threading.Tasks;
using Evrania.Services.Outlook.Extension.AsyncOperations;
using Evrania.Services.Outlook.Forms.Common;
using Evrania.Services.Outlook.Forms.Controls;

namespace Evrania.Services.Outlook.Forms.Dialogs.Base {
    public partial class BaseDialog : Form {

        #region - P/Invoke -

        /// <summary>
        /// Used only by GetDialogSnapshot to copy the window's current pixels into a bitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        static protected extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("user32.dll")]
        static protected extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        static protected extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImportAttribute("user32.dll")]
        private static extern bool ReleaseCapture();

        private readonly IntPtr HT_CAPTION = new IntPtr(0x2);
        private const uint WM_NCLBUTTONDOWN = 0xA1;

        #endregion

        #region - Private Variables -

        /// <summary>
        /// Drawn in place of the normal background while busy; null when idle or when no snapshot
        /// could be taken, and then OnPaintBackground falls back to the brush.
        /// </summary>
        private Bitmap c_busy_background;
        /// <summary>
        /// Read and written only through IsBackgroundTaskCancelled, under t_locker, because the
        /// worker and the UI thread both touch it.
        /// </summary>
        private bool c_background_task_cancelled;
        /// <summary>
        /// Keyed by Control.Name, so the children must have distinct names: Dictionary.Add throws
        /// on a duplicate key while the busy indicator is being activated.
        /// </summary>
        private Dictionary<string, ChildState> c_inherited_controls;

        /// <summary>
        /// Captured after InitializeComponent, on the constructing thread, so completions and
        /// ModifyBusyIndicator updates are marshalled back to that thread.
        /// </summary>
        private System.Threading.Tasks.TaskScheduler _uiTaskScheduler;

        private struct ChildState {
            public bool Enabled;
            public bool Visible;
        }
        #endregion

        #region - Static Variables -

        /// <summary>
        /// Static, so all dialogs share one lock, but each dialog still has its own cancel flag.
        /// </summary>
        private static object t_locker = new Object();
        /// <summary>
        /// Gainsboro at alpha 120 of 255, shared by every dialog, lightens whatever is drawn
        /// beneath it.
        /// </summary>
        private static SolidBrush s_busy_brush = new SolidBrush(Color.FromArgb(120, Color.Gainsboro));
        /// <summary>
        /// Loaded once and then shared. Both ActivateBusyIndicator and GetDialogSnapshot read its
        /// size, so they rely on the constructor having run outside design mode.
        /// </summary>
        private static Bitmap s_busy_overlay = null;

        #endregion

        #region - Public Methods -

        public BaseDialog() {
            InitializeComponent();
            InitialiseBaseDialog();
            _uiTaskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();            
        }

        #endregion

        #region - Internal Methods -

        private void InitialiseBaseDialog() {
            //enable antiflicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            //enable tooltips
            SetStyle(ControlStyles.EnableNotifyMessage, true);
            // Applies the styles set above; OnNotifyMessage is only raised because
            // EnableNotifyMessage is set.
            UpdateStyles();

            //sort waitingui.
            IsBusy = false;
            // In the designer the overlay image is not loaded, so the busy methods must not be
            // called there.
            if (DesignMode) {
                return;
            }

            if (s_busy_overlay == null) {
                s_busy_overlay = global::Evrania.Installer.ConfigTool.Properties.Resources.busy_center;
            }
        }

        #endregion

        #region - Protected Properties -

        /// <summary>
        /// The setter is private, so only Activate/DeactivateBusyIndicator change it; derived
        /// classes can only read it.
        /// </summary>
        protected bool IsBusy {
            get;
            private set;
        }

        #endregion

        #region - Protected Methods -

        protected override void OnNotifyMessage(Message m) {
            //Remove WM_ERASEBKGND Messages
            if (m.Msg != 0x14) {
                base.OnNotifyMessage(m);
            }
        }
        protected override void WndProc(ref Message m) {
            // While busy, one message type is dropped for two specific wParam values and another
            // is dropped outright, so they never reach the default handling; every other message
            // passes through.
            if (IsBusy) {
                if (m.Msg == 0x112) {
                    int i = m.WParam.ToInt32();
                    if (i == 0xF020 || i == 0xF000) {
                        return;
                    }
                } else if (m.Msg == 0xA3) {
                    return;
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            // The busy branch never calls base, so the normal background is replaced rather than
            // painted over.
            if (!IsBusy) {
                base.OnPaintBackground(e);
                return;
            }

            Graphics graphics = e.Graphics;
            Rectangle rect = e.ClipRectangle;
            if (c_busy_background != null) {
                graphics.DrawImageUnscaled(c_busy_background, 0, 0);
            } else {
                // Used when no snapshot exists (no handle, or the native calls are unavailable):
                // only a translucent wash over the clip rectangle.
                graphics.FillRectangle(s_busy_brush, rect);
            }
        }

        protected virtual void ActivateBusyIndicator() {
            // Default: empty message with the cancel button enabled.
            ActivateBusyIndicator(string.Empty, true);
        }

        protected virtual void ActivateBusyIndicator(String message) {
            ActivateBusyIndicator(message, true);
        }

        protected virtual void ActivateBusyIndicator(string message, bool cancel) {
            // Pending messages, paints included, are processed first so the snapshot copies the
            // dialog as it currently looks.
            Application.DoEvents();

            //clone the entire dialog as it currently exists.
            c_busy_background = GetDialogSnapshot();

            //move controls into position.
            SuspendLayout();

            Point point = new Point();

            // Integer maths that puts the cancel button's bottom-right corner 28 px inside the
            // overlay's bottom-right corner. With the designer size 371x311, a 98-wide button and,
            // say, a 300-wide overlay: X = 185 + 150 - 126 = 209, so the button's right edge is
            // 307 = 335 - 28.
            point.X = ClientRectangle.Width / 2 + s_busy_overlay.Width / 2 - (ui_waiting_cancel.Width + 28);
            point.Y = ClientRectangle.Height / 2 + s_busy_overlay.Height / 2 - (ui_waiting_cancel.Height + 28);
            ui_waiting_cancel.Location = point;

            // The dots and the message are offset from the overlay's top-left corner. They use the
            // same halving as GetDialogSnapshot, so they line up with the image drawn there.
            point.X = ClientRectangle.Width / 2 - s_busy_overlay.Width / 2 + 23;
            point.Y = ClientRectangle.Height / 2 - s_busy_overlay.Height / 2 + 44;
            ui_waiting_dots.Location = point;
            ui_waiting_dots.ActivateAnimation();

            point.X = ClientRectangle.Width / 2 - s_busy_overlay.Width / 2 + 26;
            point.Y = ClientRectangle.Height / 2 - s_busy_overlay.Height / 2 + 72;
            ui_waiting_message.Location = point;
            ui_waiting_message.Text = message;

            // This shows and enables all three waiting controls; the next line must come after it
            // to override only the cancel button's Enabled state.
            SetChildControlsActive(false);
            ui_waiting_cancel.Enabled = cancel;

            ResumeLayout();

            //show the busy indicator.
            IsBusy = true;
            // IsBusy is set only after layout, and then the repaint goes through the busy branch
            // of OnPaintBackground.
            Invalidate();
        }

        /// <summary>
        /// Safe to call from any thread because it only queues the change on the UI scheduler. It
        /// returns before the change is applied, skips it if the dialog has been disposed, and
        /// swallows exceptions from the update.
        /// </summary>
        protected virtual void ModifyBusyIndicator(string message, bool cancel) {
            Evrania.Services.Outlook.Extension.AsyncOperations.AsyncOperationFactory.Instance.
                CreateUiOperation(delegate()
                {
                    //try/catch protects against disposed exceptions
                    //if our UI is being dismissed.
                    if (this.IsDisposed)
                    {
                        return;
                    }
                    try
                    {
                        UIModifyBusyIndicatorUI(message, cancel);
                    }
                    catch { }
                }, this)
                .Execute(_uiTaskScheduler);
        }

        private void UIModifyBusyIndicatorUI(string message, bool cancel)
        {
            ui_waiting_message.Text = message;
            // Enabled is written only when it actually changes.
            if (ui_waiting_cancel.Enabled != cancel)
            {
                ui_waiting_cancel.Enabled = cancel;
            }
        }

        /// <summary>
        /// Also called by the cancel button. A second call restores no children, because the saved
        /// state is cleared at the end of the first call.
        /// </summary>
        protected virtual void DeactivateBusyIndicator() {
            //Clear the busy state.
            c_busy_background = null;

            //move controls into position.
            SuspendLayout();

            Point point = new Point(-200, -200);
            ui_waiting_cancel.Location = point;
            ui_waiting_dots.Location = point;
            ui_waiting_message.Location = point;

            ui_waiting_dots.DeactivateAnimation();
            SetChildControlsActive(true);

            ResumeLayout();

            //restore normal dialog...
            IsBusy = false;
            Invalidate();
            // Processes the invalidation so the restored dialog repaints at once, not after the
            // caller returns.
            Application.DoEvents();
        }

        private void SetChildControlsActive(bool active) {
            // The waiting controls always take the opposite state to active.
            ui_waiting_cancel.Visible = !active;
            ui_waiting_cancel.Enabled = !active;

            ui_waiting_dots.Visible = !active;
            ui_waiting_dots.Enabled = !active;

            ui_waiting_message.Visible = !active;
            ui_waiting_message.Enabled = !active;

            ChildState current;

            if (!active) {
                // A fresh dictionary on every activation. Two activations without a deactivation
                // in between would save the already-hidden state, so calls must be paired.
                c_inherited_controls = new Dictionary<string, ChildState>();
                foreach (Control child in InheritedControls) {
                    c_inherited_controls.Add(child.Name, new ChildState() { Enabled = child.Enabled, Visible = child.Visible });
                    child.Enabled = false;
                    child.Visible = false;
                }
            } else {
                // With no saved state (no earlier activation), the children are left as they are.
                if (c_inherited_controls != null) {
                    foreach (Control child in InheritedControls) {
                        if (c_inherited_controls.TryGetValue(child.Name, out current)) {
                            try {
                                child.Enabled = current.Enabled;
                                child.Visible = current.Visible;
                            } catch (Exception) {
                                // Ignore exceptions we can't do much.
                            }
                        } else {
                            // A child added while busy has no saved entry and is forced enabled
                            // and visible.
                            child.Enabled = true;
                            child.Visible = true;
                        }
                    }
                }
                c_inherited_controls = null;
            }
        }

        /// <summary>
        /// Re-enumerates Controls lazily on each use, yielding only top-level children; nested
        /// controls follow their parent's visibility.
        /// </summary>
        private IEnumerable<Control> InheritedControls {
            get {
                foreach (Control child in Controls) {
                    if (child != ui_waiting_cancel && child != ui_waiting_dots && child != ui_waiting_message) {
                        yield return child;
                    }
                }
            }
        }

        private void ui_waiting_cancel_Click(object sender, EventArgs e) {
            // Only sets the flag: the running work continues until it polls
            // IsBackgroundTaskCancelled, and its completion still runs later, reporting Cancelled
            // as true.
            IsBackgroundTaskCancelled = true;
            DeactivateBusyIndicator();
        }

        /// <summary>
        /// Returns null if the handle is not created yet, or without the native calls. The bitmap is owned by the caller and is
        /// replaced on the next activation.
        /// </summary>
        private Bitmap GetDialogSnapshot() {
            // Without a window handle there is nothing to copy, so null is returned.
            if (IsHandleCreated) {
              try {
                // GetDC on the dialog's handle gives its client-area DC, which is released
                // straight after the copy.
                IntPtr hDesktop = GetDC(Handle);
                Bitmap background = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
                using (Graphics g = System.Drawing.Graphics.FromImage(background)) {
                    IntPtr hDest = g.GetHdc();
                    BitBlt(hDest, 0, 0, background.Width, background.Height, hDesktop, 0, 0, 0x00CC0020);
                    ReleaseDC(Handle, hDesktop);
                    g.ReleaseHdc(hDest);
                    // Order matters: gray the copy, wash it with the brush, then draw the overlay
                    // on top so the overlay stays in full colour.
                    ImageUtils.Grayscale(background);
                    g.FillRectangle(s_busy_brush, 0, 0, background.Width, background.Height);
                    g.DrawImage(s_busy_overlay, background.Width / 2 - s_busy_overlay.Width / 2, background.Height / 2 - s_busy_overlay.Height / 2);
                }
                return background;
              } catch (EntryPointNotFoundException) {
                // No user32/gdi32 (Mono off Windows): no snapshot, the busy wash is painted instead.
              } catch (DllNotFoundException) {
              }
            }
            return null;
        }
        #endregion

        #region - Private Background Task Handling -

        /// <summary>
        /// Set on the worker thread when the work throws and read by the completion; Execute resets
        /// it to null.
        /// </summary>
        private Exception BackgroundError {
            get;
            set;
        }

        protected bool IsBackgroundTaskCancelled {
            get {
                bool lockTaken = false;
                try {
                    System.Threading.Monitor.Enter(t_locker, ref lockTaken);
                    return c_background_task_cancelled;
                } finally {
                    if(lockTaken)
                        System.Threading.Monitor.Exit(t_locker);
                }
            }
            set {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(t_locker, ref lockTaken);
                    c_background_task_cancelled = value;
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(t_locker);
                }
            }
        }

        /// <summary>
        /// Resets the error and the cancel flag so a previous run's result cannot leak into this
        /// one. The passed task must not have been started yet, because Start throws otherwise.
        /// </summary>
        protected void Execute(System.Threading.Tasks.Task async, Action<System.Threading.Tasks.Task> cont) {
            BackgroundError = null;
            IsBackgroundTaskCancelled = false;

            // The continuation runs whether the task succeeds, faults or is cancelled, then queues
            // cont on the UI scheduler.
            async.ContinueWith(delegate(System.Threading.Tasks.Task t) {
                Evrania.Services.Outlook.Extension.AsyncOperations.AsyncOperationFactory.Instance.
                    CreateUiOperation(delegate() {
                        cont(t);
                    }, this)
                    .Execute(_uiTaskScheduler);
            });

            // Started only after the continuation is attached.
            async.Start();
        }

        /// <summary>
        /// Uses the virtual BackgroundTask/BackgroundTaskCompleted pair. The completion is skipped
        /// once the dialog is disposed, and its exceptions are swallowed.
        /// </summary>
        protected void BeginBackgroundTask(Object state) {
            this.Execute( new System.Threading.Tasks.Task(delegate() {
                try {
                    BackgroundTask(state);
                } catch (Exception ex) {
                    this.BackgroundError = ex;
                }
            }), delegate(System.Threading.Tasks.Task _) {
                Evrania.Services.Outlook.Extension.AsyncOperations.AsyncOperationFactory.Instance.
                    CreateUiOperation(delegate() {
                        //try/catch protects against disposed exceptions
                        //if our UI is being dismissed.
                        if (this.IsDisposed) {
                            return;
                        }
                        try {
                            BackgroundTaskCompleted(new AsyncCompletedEventArgs(BackgroundError, IsBackgroundTaskCancelled, state));
                        } catch {
                        }
                    }, this)
                    .Execute(_uiTaskScheduler);

            });
        }

        /// <summary>
        /// A derived class using the object-state overload must override both methods, because the
        /// defaults throw.
        /// </summary>
        protected virtual void BackgroundTask(object state) {
            throw new NotImplementedException("BackgroundTask must be implement to call this function");
        }

        protected virtual void BackgroundTaskCompleted(AsyncCompletedEventArgs args) {
            throw new NotImplementedException("BackgroundTaskCompleted must be implement to call this function");
        }

        /// <summary>
        /// Unlike the object-state overload, completed has no disposed check here and its
        /// exceptions are not caught.
        /// </summary>
        protected void BeginBackgroundTask<T>(T state, Action<T> task, Action<AsyncCompletedEventArgs> completed) {
            this.Execute(new System.Threading.Tasks.Task( (Action)delegate() {
                try {
                    task(state);
                } catch (Exception ex) {
                    this.BackgroundError = ex;
                }
            }),  delegate(System.Threading.Tasks.Task _) {
                completed(new AsyncCompletedEventArgs(BackgroundError, IsBackgroundTaskCancelled, state));
            });
        }

        protected void BeginBackgroundTask(Action task, Action<AsyncCompletedEventArgs> completed) {
            this.Execute(new System.Threading.Tasks.Task((Action)delegate() {
                try {
                    task();
                } catch (Exception ex) {
                    this.BackgroundError = ex;
                }
            }), delegate(System.Threading.Tasks.Task _) {
                // UserState is always null for this overload.
                completed(new AsyncCompletedEventArgs(BackgroundError, IsBackgroundTaskCancelled, null));
            });
        }

        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
            // Set after base.OnClosing regardless of e.Cancel, so a closing that a handler cancels
            // still flags the background work as cancelled.
            IsBackgroundTaskCancelled = true;
        }
        #endregion
    }
}
