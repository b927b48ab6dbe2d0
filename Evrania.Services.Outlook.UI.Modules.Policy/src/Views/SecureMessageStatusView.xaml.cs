/*
 * Code-behind for the secure message status view. It gets its view model from MEF and raises an
 * ExpandButtonClicked handler when the expander is clicked. On load it can switch its window to
 * software rendering, and it resizes the recipient list's columns whenever that list scrolls.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    [ViewExport(ViewNames.SecureMessageStatusView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SecureMessageStatusView
    {
        /// <summary>
        /// This is a public delegate field, not an event, so outside code can replace or invoke it
        /// directly.
        /// </summary>
        public EventHandler ExpandButtonClicked;

        public SecureMessageStatusView()
        {
            InitializeComponent();
            Loaded += SecureMessageStatusView_Loaded;
        }

        /// <summary>
        /// Read only in the Loaded handler, so it must be set before the view loads to have any
        /// effect.
        /// </summary>
        public bool DisableHardwareAcceleration { get; set; }

        private void SecureMessageStatusView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DisableHardwareAcceleration)
            {
                DisableHardwareAccelerationInternal();
            }
        }

        [Import]
        public SecureMessageStatusViewModel ViewModel
        {
            set 
            {
                DataContext = value;
            }
        }

        private void DisableHardwareAccelerationInternal()
        {
            // A presentation source exists only once the view is attached to a window. Without
            // one, or without a composition target, nothing changes.
            var source = PresentationSource.FromVisual(this) as HwndSource;
            var target = source?.CompositionTarget;
            if (target == null)
            {
                return;
            }

            // The render mode is set on the window's composition target, so it applies to the
            // whole hosting window and not only to this view.
            target.RenderMode = RenderMode.SoftwareOnly;
        }

        private void ExpanderButton_OnClick(object sender, RoutedEventArgs e)
        {
            ExpandButtonClicked?.Invoke(this, e);
        }

        private void SecureMessageRecipientsListView_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Runs on every scroll change of the list, not only when it is resized.
            ListViewColumnBehaviour.ResizeColumns(SecureMessageRecipientsListView);
        }
    }
}
