/*
 * Shows a tool window pinned to the right edge of an Outlook inspector, fills it with suggestion
 * controls, and passes clicks and context-menu choices on to listeners as events. The second
 * constructor wraps the inspector and creates a SmartComposer, passing this form as its view.
 * ShowComposer must then be called to hook the inspector's close, move and resize notifications
 * and show the form. Suggestions stack in a one-column table. Every suggestion shares one context
 * menu: its Opening handler stores the clicked control in the menu's Tag, and each menu-item
 * handler reads it back from there. Closing the form unhooks the handlers and disposes the
 * composer and the inspector wrapper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Evrania.Services.Outlook.SmartCompose.Controls;
using Evrania.Services.Outlook.SmartCompose.Extensions;
using Evrania.Services.Windows.Interfaces.Data;
using MailMessage = Evrania.Services.Windows.Interfaces.Data.MailMessage;
using AddinExpress.MSO;

namespace Evrania.Services.Outlook.SmartCompose
{
    public partial class SmartComposerDialog : Form, ISmartComposerView
    {
        private readonly SmartComposer _smartComposer;
        private readonly InspectorWrapper _inspectorWrapper;

        /// <summary>
        /// Set only in ShowComposer, so it is null until that method runs.
        /// </summary>
        private NativeWindowWrapper _nativeWindowWrapper;

        public event SuggestionItemClickHandler SuggestionItemClick;
        public event SuggestionItemContextMenuClickHandler SuggestionItemContextMenuClick;
        public event EventHandler OnInspectorWindowClose;

        /// <summary>
        /// Builds only the designer controls; the inspector wrapper and composer stay null, so
        /// ShowComposer and CleanUp depend on the other constructor.
        /// </summary>
        public SmartComposerDialog()
        {
            InitializeComponent();
        }

        public SmartComposerDialog(Microsoft.Office.Interop.Outlook.Inspector inspector, string inspectorId, ADXRibbonButton adxRibbonButton, MailAddress padea)
        {
            SetStyle(ControlStyles.DoubleBuffer, true);

            InitializeComponent();

            _inspectorWrapper = new InspectorWrapper(inspector, inspectorId, adxRibbonButton);

            // Created last because it needs both the finished wrapper and this form as its view.
            _smartComposer = new SmartComposer(_inspectorWrapper, this, padea);
        }

        public void ShowComposer()
        {
            // The close handler is hooked before the form is shown, so an inspector closing at any
            // later point also closes this form.
            _inspectorWrapper.InspectorClose += OnInspectorClose;

            _nativeWindowWrapper = new NativeWindowWrapper(_inspectorWrapper.Handle);

            _nativeWindowWrapper.LocationChanged += InspectorLocationChanged;
            _nativeWindowWrapper.SizeChanged += InspectorSizeChanged;

            // Positions and sizes the form once before Show, so it first appears already beside
            // the inspector.
            UpdateDialogLocation(true);

            table_layout_panel.AutoScroll = true;
            table_layout_panel.HorizontalScroll.Visible = false;
            table_layout_panel.HorizontalScroll.Enabled = false;

            // Make room for Scrollbar
            var scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            // The right padding equals the system scroll bar width, so the vertical bar does not
            // cover the right edge of the items.
            table_layout_panel.Padding = new Padding(0,0,scrollBarWidth,0);
            
            Show();
        }

        /// <summary>
        /// The form overlaps the inspector's right edge by 7 pixels and is 7 pixels taller than it;
        /// the width is left alone. For example, an inspector at (100, 50) that is 800 wide and 600
        /// high puts the form at (893, 50), 607 high.
        /// </summary>
        private void UpdateDialogLocation(bool updateSize = true)
        {
            var parentFormLocation = _inspectorWrapper.Location;
            var parentFormSize = _inspectorWrapper.Size;

            Location = new Point(parentFormLocation.X + parentFormSize.Width - 7, parentFormLocation.Y); 
            BringToFront();

            if (!updateSize)
            {
                return;
            }

            Size = new Size(Width, parentFormSize.Height+7);
        }

        private void InspectorSizeChanged(object sender, System.EventArgs e)
        {
            UpdateDialogLocation();
        }

        private void InspectorLocationChanged(object sender, System.EventArgs e)
        {
            // A move only repositions the form; a resize (above) also sets its height.
            UpdateDialogLocation(false);
        }

        private void OnInspectorClose(object sender, System.EventArgs args)
        {
            // Close runs first, so FormClosed and CleanUp finish before listeners hear of it. The
            // sender passed is the inspector id string, not this form.
            Close();

            if (OnInspectorWindowClose != null)
            {
                OnInspectorWindowClose(_inspectorWrapper.InspectorId, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the ribbon button's pressed state, unhooks every handler, then disposes the
        /// composer and the wrapper. Any exception ends the remaining steps and is swallowed.
        /// </summary>
        private void CleanUp()
        {
            try
            {
                _inspectorWrapper.SmartComposeRibbonButtonPressed = false;
                _inspectorWrapper.InspectorClose -= OnInspectorClose;
                _nativeWindowWrapper.LocationChanged -= InspectorLocationChanged;
                _nativeWindowWrapper.SizeChanged -= InspectorSizeChanged;
                _smartComposer.Dispose();
                _inspectorWrapper.Dispose();
            }
            catch (Exception)
            {
                // Dispose already called, nothing else to clean up.
            }
        }

        /// <summary>
        /// Each item is docked to the top with zero margin and the form's width. It is wired to
        /// SuggestionItemClicked and given the shared context menu, so the Opening handler can find
        /// it through SourceControl.
        /// </summary>
        public void AddSuggestion<T>(SuggestionItem<T> suggestionItem) where T : class
        {
            suggestionItem.BackColor = BackColor;
            suggestionItem.Width = Width;
            suggestionItem.Visible = true;
            suggestionItem.Margin = new Padding(0);
            suggestionItem.Dock = DockStyle.Top;
            suggestionItem.SuggestionItemClick += SuggestionItemClicked;
            suggestionItem.ContextMenuStrip = ui_context_menu;

            table_layout_panel.Controls.Add(suggestionItem);
        }

        public void AddSuggestion<T>(IEnumerable<SuggestionItem<T>> suggestionItems) where T : class
        {
            // Reuses the sequence if it is already an array, so it is enumerated only once.
            var suggestionItemsArray = suggestionItems as SuggestionItem<T>[] ?? suggestionItems.ToArray();
            foreach (var suggestionItem in suggestionItemsArray)
            {
                suggestionItem.BackColor = BackColor;
                suggestionItem.Width = Width;
                suggestionItem.Visible = true;
                suggestionItem.Margin = new Padding(0);
                suggestionItem.Dock = DockStyle.Top;
                suggestionItem.SuggestionItemClick += SuggestionItemClicked;
                suggestionItem.ContextMenuStrip = ui_context_menu;

                table_layout_panel.Controls.Add(suggestionItem);
            }
        }

        /// <summary>
        /// Works out the item type from the sender's runtime type: a MailMessage item gives Email,
        /// a MailAttachment item gives Attachment, and a PictureBox gives PictureBox. Any other
        /// sender raises nothing.
        /// </summary>
        private void SuggestionItemClicked(object sender, MouseEventArgs e)
        {
            var messageItem = sender as SuggestionItem<MailMessage>;
            var attachmentItem = sender as SuggestionItem<MailAttachment>;

            if (messageItem != null)
            {
                //We raise the click event here so the controller can ensure the same execution order everywhere
                SuggestionItemClick?.Invoke(sender, SuggestionItemType.Email, e);
            }
            else if (attachmentItem != null)
            {
                //We raise the click event here so the controller can ensure the same execution order everywhere
                SuggestionItemClick?.Invoke(sender, SuggestionItemType.Attachment, e);
            }

            else if (sender is PictureBox)
            {
                SuggestionItemClick?.Invoke(sender, SuggestionItemType.PictureBox, e);
            }
        }

        public void RemoveSuggestion<T>(SuggestionItem<T> suggestionItem) where T : class
        {
            table_layout_panel.Controls.Remove(suggestionItem);
        }

        public void RemoveAll()
        {
            // Removes every suggestion control from the table.
            table_layout_panel.Controls.Clear();
        }

        public void ShowProgressAnimation(bool show)
        {
            // Callers may be on a worker thread. BeginInvoke queues the change on the UI thread
            // and returns without waiting for it.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(()=>{
                    ShowProgressIndicator(show);
                }));

                return;
            }

            ShowProgressIndicator(show);
        }

        private void ShowProgressIndicator(bool show)
        {
            // Disable the table layout of auto populated email states.
            table_layout_panel.Enabled = !show;

            try
            {
                // BringToFront matters because the table fills the form; without it the animation
                // would be drawn underneath the table.
                picturebox_progress_animation.Enabled = show;
                picturebox_progress_animation.Visible = show;
                picturebox_progress_animation.BringToFront();
            }
            catch (Exception)
            {
                // Mainipulating property may fail if changed too quick.
            }
        }

        private void UiContextMenuOpening(object sender, CancelEventArgs e)
        {
            var contextMenuStrip = sender as ContextMenuStrip;

            if (contextMenuStrip == null)
            {
                return;
            }

            // Tag becomes null when the right-clicked control is not a SuggestionItem. Every
            // menu-item handler below reads its target from this Tag.
            ui_context_menu.Tag = contextMenuStrip.SourceControl as SuggestionItem;
            var suggestionItemType = ui_context_menu.Tag.GetSuggestionItemType();

            // Attachment shows Attach, Save and Open. Email shows Open and both Populate items.
            // PictureBox shows Save and Open. Any other type keeps whatever visibility the menu
            // had the last time it opened.
            switch (suggestionItemType)
            {
                case SuggestionItemType.Attachment:
                    ui_context_menu_insert_item.Visible = true;
                    ui_context_menu_save_item.Visible = true;
                    ui_context_menu_open_item.Visible = true;
                    ui_context_menu_populate_recipient_fields.Visible = false;
                    ui_context_menu_populate_body_field.Visible = false;
                    break;
                case SuggestionItemType.Email:
                    ui_context_menu_insert_item.Visible = false;
                    ui_context_menu_save_item.Visible = false;
                    ui_context_menu_open_item.Visible = true;
                    ui_context_menu_populate_recipient_fields.Visible = true;
                    ui_context_menu_populate_body_field.Visible = true;
                    break;
                case SuggestionItemType.PictureBox:
                    ui_context_menu_insert_item.Visible = false;
                    ui_context_menu_save_item.Visible = true;
                    ui_context_menu_open_item.Visible = true;
                    ui_context_menu_populate_recipient_fields.Visible = false;
                    ui_context_menu_populate_body_field.Visible = false;
                    break;
            }
        }

        private void UiContextMenuInsertItemClick(object sender, EventArgs e)
        {
            // The type is read again from Tag, not from the menu item, because all five handlers
            // share the one Tag set during Opening.
            var suggestionItemType = ui_context_menu.Tag.GetSuggestionItemType();

            RaiseContextMenuClickEvent(ui_context_menu.Tag, suggestionItemType, ContextMenuAction.Attach, EventArgs.Empty);
        }

        private void UiContextMenuSaveItemClick(object sender, EventArgs e)
        {
            var suggestionItemType = ui_context_menu.Tag.GetSuggestionItemType();

            RaiseContextMenuClickEvent(ui_context_menu.Tag, suggestionItemType, ContextMenuAction.Save, EventArgs.Empty);
        }

        private void UiContextMenuPopulateRecipientFieldsClick(object sender, EventArgs e)
        {
            var suggestionItemType = ui_context_menu.Tag.GetSuggestionItemType();

            RaiseContextMenuClickEvent(ui_context_menu.Tag, suggestionItemType, ContextMenuAction.PopulateRecipientFields, EventArgs.Empty);
        }

        private void UiContextMenuPopulateBodyFieldsClick(object sender, EventArgs e)
        {
            var suggestionItemType = ui_context_menu.Tag.GetSuggestionItemType();

            RaiseContextMenuClickEvent(ui_context_menu.Tag, suggestionItemType, ContextMenuAction.PopulateBodyField, EventArgs.Empty);
        }

        private void UiContextMenuOpenItemClick(object sender, EventArgs e)
        {
            var suggestionItemType = ui_context_menu.Tag.GetSuggestionItemType();

            RaiseContextMenuClickEvent(ui_context_menu.Tag, suggestionItemType, ContextMenuAction.Open, EventArgs.Empty);
        }

        /// <summary>
        /// Returns without doing anything when no one is subscribed. The sender passed on is the
        /// suggestion control stored in Tag, not the menu item.
        /// </summary>
        private void RaiseContextMenuClickEvent(object sender, SuggestionItemType suggestionItemType, ContextMenuAction contextMenuAction, EventArgs eventArgs)
        {
            if (SuggestionItemContextMenuClick == null)
            {
                return;
            }

            SuggestionItemContextMenuClick(sender, suggestionItemType, contextMenuAction, eventArgs);
        }
        private void SmartComposerDialog_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        private void SmartComposerDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs after every close, whether it came from the inspector closing or from the user,
            // so cleanup happens in one place.
            CleanUp();
        }

        #region "Properties"

        public InspectorWrapper InspectorWrapper
        {
            get { return _inspectorWrapper; }
        }

        #endregion
    
    }
}
