using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    /// <summary>
    /// Interaction logic for MessageContainerListView.xaml.
    /// </summary>
    public partial class MessageContainerListView
    {
        /// <summary>
        /// Bubbling lets a parent region or view model handle paging for every list template
        /// without referencing the inner list or grid control.
        /// </summary>
        public static readonly RoutedEvent RequestNextPageEvent = EventManager.RegisterRoutedEvent("RequestNextPage", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MessageContainerListView));

        public event RoutedEventHandler RequestNextPage
        {
            add { AddHandler(RequestNextPageEvent, value); }
            remove { RemoveHandler(RequestNextPageEvent, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageContainerListView"/> class.
        /// </summary>
        public MessageContainerListView()
        {
            InitializeComponent();
        }

        public void MessageList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Fires within one unit of the bottom; a zero offset skips lists that fit without
            // scrolling, and zero extent skips empty lists.
            if ((e.VerticalOffset > 0) && (e.ExtentHeight > 0) && (e.ExtentHeight - (e.VerticalOffset + e.ViewportHeight) < 1))
            {
                // The scrolled control is passed as source so handlers can tell which template
                // asked.
                RaiseEvent(new RoutedEventArgs(RequestNextPageEvent, sender));
            }
        }

        public void MessageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list's selection is copied into the view model's SelectedListItems, which the
            // details loader and the message commands read.
            var selectedListItems = (DataContext as IDataContainerViewModel)?.SelectedListItems;
            if (selectedListItems == null)
            {
                return;
            }

            foreach (var item in e.RemovedItems.OfType<IDataItemViewModel>())
            {
                selectedListItems.Remove(item);
            }

            foreach (var item in e.AddedItems.OfType<IDataItemViewModel>())
            {
                selectedListItems.Add(item);
            }
        }
    }
}
