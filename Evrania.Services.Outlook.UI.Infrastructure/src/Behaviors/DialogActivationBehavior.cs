using System.Collections.Specialized;
using System.Windows;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    /// <summary>
    /// A region behaviour that shows the region's active view in its own window: a view that becomes active is put
    /// in a new window (CreateWindow) owned by the window of HostControl, and closing that window removes the view
    /// from the region; a view that stops being active closes its window.
    /// </summary>
    public abstract class DialogActivationBehavior : RegionBehavior
    {
        public const string BehaviorKey = "DialogActivation";

        private IWindow _contentDialog;

        /// <summary>
        /// The element that hosts the region; its window owns the dialog.
        /// </summary>
        public DependencyObject HostControl { get; set; }

        protected override void OnAttach()
        {
            Region.ActiveViews.CollectionChanged += ActiveViews_CollectionChanged;
        }

        protected abstract IWindow CreateWindow();

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                CloseContentDialog();
                PrepareContentDialog(e.NewItems[0]);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                CloseContentDialog();
            }
        }

        private void PrepareContentDialog(object view)
        {
            _contentDialog = CreateWindow();
            _contentDialog.Content = view;
            _contentDialog.Owner = HostControl == null ? null : Window.GetWindow(HostControl);
            _contentDialog.Closed += ContentDialogClosed;
            _contentDialog.Show();
        }

        private void CloseContentDialog()
        {
            if (_contentDialog == null)
            {
                return;
            }

            _contentDialog.Closed -= ContentDialogClosed;
            _contentDialog.Close();
            _contentDialog.Content = null;
            _contentDialog.Owner = null;
            _contentDialog = null;
        }

        private void ContentDialogClosed(object sender, System.EventArgs e)
        {
            var view = _contentDialog?.Content;
            _contentDialog.Closed -= ContentDialogClosed;
            _contentDialog = null;
            if (view != null && Region.Views.Contains(view))
            {
                Region.Remove(view);
            }
        }
    }
}
