/*
 * Adapts the IProgressUI contract onto a WinForms ProgressDialog that each instance creates and
 * owns. Caption, message and cancel settings pass straight through to the dialog. Both the
 * modeless and modal show paths wrap the raw parent handle as an owner window, centre the dialog
 * over that window, and then display it. Hide and EndModal act on the same dialog, so they only
 * make sense after a show call.
 */
using System;
using Evrania.Mapi.Forms;
using System.Drawing;
using System.Windows.Forms;


namespace Evrania.Services.Outlook.Framework.Mapi.FormServer
{
    /// <inheritdoc />
    public class MapiProgressUI : IProgressUI
    {
        private readonly ProgressDialog _dialog;

        /// <summary>
        /// Create a new instance
        /// </summary>
        public MapiProgressUI()
        {
            _dialog = new ProgressDialog();
        }

        /// <inheritdoc />
        public Boolean AllowCancel
        {
            get { return _dialog.AllowCancel; }
            set { _dialog.AllowCancel = value; }
        }

        /// <inheritdoc />
        public String Caption
        {
            get { return _dialog.Text; }
            set { _dialog.Text = value; }
        }

        /// <inheritdoc />
        public String ProgressMessage
        {
            get { return _dialog.Message; }
            set { _dialog.Message = value; }
        }

        /// <inheritdoc />
        public void Show(IntPtr hwndParent)
        {
            // A zero handle gives null here, so the dialog is shown without an owner.
            var parentWindow = ParentWindow.FromHwnd(hwndParent);

            // Position is set before showing so the dialog first appears in its final place.
            CenterDialog(parentWindow);

            _dialog.Show(parentWindow);
        }

        /// <inheritdoc />
        public void Hide()
        {
            _dialog.Hide();
        }

        /// <inheritdoc />
        public Boolean ShowModal(IntPtr hwndParent)
        {
            var parentWindow = ParentWindow.FromHwnd(hwndParent);

            CenterDialog(parentWindow);

            try
            {
                // Only a DialogResult of OK counts as success; cancelling or any other result
                // returns false.
                return _dialog.ShowDialog(parentWindow) == DialogResult.OK;
            }
            catch (ProgressDialog.OperationCompletedException)
            {
                // If we are showing the dialog and it gets dismissed automatically, 
                // it should return that the operation was completed without showing progress messages.
                return true;
            }
        }

        /// <inheritdoc />
        public void EndModal(Boolean result)
        {
            _dialog.EndModal(result);
        }

        private void CenterDialog(ParentWindow parent)
        {
            // With no owner, the dialog is placed at (0,0).
            if (parent == null)
            {
                _dialog.Location = Point.Empty;
                return;
            }

            Rectangle parentRect = parent.WindowRectangle;
            // Example: a parent at (100,50) sized 800x600 with a 400x200 dialog gives (100+200,
            // 50+200) = (300,250). A dialog larger than its parent gets a negative offset and
            // overhangs both sides equally.
            _dialog.Location = new Point(parentRect.Left + ((parentRect.Width - _dialog.Width) / 2),
                                          parentRect.Top + ((parentRect.Height - _dialog.Height) / 2));

           
        }
    }

}
