/*
 * Keeps GridView columns marked as fill columns sized to the width that the other columns leave
 * free in a ListView's visible area. Setting IsEnabled to true on a ListView hooks its Loaded and
 * Unloaded events. On Loaded, the list's ScrollViewer is found and its ScrollChanged event is
 * hooked, and LayoutUpdated is hooked too; each of these paths ends in ResizeColumns.
 * ResizeColumns reads the headers in the header row and splits them into fill and other columns by
 * the IsFillColumn value on each GridViewColumn. It then divides the remaining viewport width
 * evenly among the fill columns. Nothing is resized while the list has no items.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    public static class ListViewColumnBehaviour
    {
        /// <summary>
        /// Marks a GridViewColumn as a fill column. ResizeColumns reads it with ReadLocalValue, so
        /// only a value set directly on the column counts, and a value that comes from a style does
        /// not.
        /// </summary>
        public static readonly DependencyProperty IsFillColumnProperty =
        DependencyProperty.RegisterAttached("IsFillColumn", typeof(bool), typeof(ListViewColumnBehaviour), new PropertyMetadata(false, OnIsFillColumnChanged));

        /// <summary>
        /// Set on a ListView to switch the behaviour on or off; the change callback adds or removes
        /// the Loaded and Unloaded handlers.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ListViewColumnBehaviour), new PropertyMetadata(false, OnIsEnabledChanged));

        public static readonly DependencyProperty IsAutoSizeColumnProperty =
        DependencyProperty.RegisterAttached("IsAutoSizeColumn", typeof(bool), typeof(ListViewColumnBehaviour), new PropertyMetadata(false, OnIsAutoSizeColumnChanged));

        /// <summary>
        /// Objects other than a ListView are ignored, so setting IsEnabled on them has no effect.
        /// </summary>
        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListView listView = d as ListView;
            if(listView != null)
            {
                if((bool)e.NewValue)
                {
                    RegisterEvents(listView);
                }
                else
                {
                    UnRegisterEvents(listView);
                }
            }
        }

        private static void RegisterEvents(ListView listView)
        {
            listView.Loaded += ListViewOnLoaded;
            listView.Unloaded += ListViewOnUnloaded;
        }

        private static void UnRegisterEvents(ListView listView)
        {
            listView.Unloaded -= ListViewOnUnloaded;
            listView.Loaded -= ListViewOnLoaded;
        }

        /// <summary>
        /// Takes both handlers off the list view when it unloads, so this class does not handle a
        /// later Loaded on the same list view.
        /// </summary>
        private static void ListViewOnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ListView listView = sender as ListView;
            if(listView != null)
            {
                listView.Unloaded -= ListViewOnUnloaded;
                listView.Loaded -= ListViewOnLoaded;
            }
        }

        /// <summary>
        /// Sizes the columns once as soon as the ScrollViewer exists, then leaves further resizing
        /// to scroll changes and layout passes.
        /// </summary>
        private static void ListViewOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ListView listView = sender as ListView;

            if(listView != null)
            {
                ScrollViewer scrollViewer = listView.GetChildByType<ScrollViewer>();
                if(scrollViewer != null)
                {
                    scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
                    ResizeColumns(listView, scrollViewer);
                }

                // Runs on every layout pass while the list has items, so fill columns follow width
                // changes of the other columns, for example when the user drags a column border.
                listView.LayoutUpdated += (o, args) =>
                                          {
                                              if(listView.HasItems)
                                              {
                                                  ResizeColumns(listView);
                                              }
                                          };
            }
        }

        private static void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs scrollChangedEventArgs)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;

            if(scrollViewer != null)
            {
                // Resizes only when the viewport width or the content extent width changed; a
                // purely vertical scroll leaves both changes at zero and is skipped.
                if(scrollChangedEventArgs.ViewportWidthChange != 0 ||
                    scrollChangedEventArgs.ViewportWidthChange == 0 && scrollChangedEventArgs.ExtentWidthChange != 0)
                {
                    // Passing null makes ResizeColumns find the ListView by looking upward from
                    // the ScrollViewer.
                    ResizeColumns(null, scrollViewer);
                }
            }
        }

        /// <summary>
        /// Public entry point that finds the ListView's ScrollViewer itself. With a null list view,
        /// the ScrollViewer stays null and nothing is resized.
        /// </summary>
        public static void ResizeColumns(ListView listView)
        {
            ScrollViewer scrollViewer = null;
            if(listView != null)
            {
                scrollViewer = listView.GetChildByType<ScrollViewer>();
            }
            ResizeColumns(listView, scrollViewer);
        }

        /// <summary>
        /// Either argument may be null as long as the other leads to it, because the ListView is
        /// looked up from the ScrollViewer when it is not given. Without a ScrollViewer there is no
        /// viewport width to fill, so the method returns without changing anything.
        /// </summary>
        private static void ResizeColumns(ListView listView, ScrollViewer scrollViewer)
        {
            double totalWidthOfAllOtherColumns;
            const double minWidth = 0;

            if(scrollViewer != null)
            {
                listView = listView ?? scrollViewer.GetParentByType<ListView>();

                if(listView != null && listView.HasItems)
                {
                    GridView gridView = listView.View as GridView;
                    if(gridView != null)
                    {
                        GridViewHeaderRowPresenter headerRowPresenter = listView.GetChildByType<GridViewHeaderRowPresenter>();
                        if(headerRowPresenter != null)
                        {
                            var headers = headerRowPresenter.GetChildrenByType<GridViewColumnHeader>();
                            if(headers != null && headers.Any())
                            {
                                // Skips headers whose Column is not one of this GridView's
                                // columns, including a header that has no column at all.
                                var availableHeaders = headers.Where(hdr => gridView.Columns.Contains(hdr.Column));
                                if(availableHeaders.Any())
                                {
                                    var fillColumnHeaders = availableHeaders.Where(hdr =>
                                    {
                                        var fillColumnValue = hdr.Column.ReadLocalValue(IsFillColumnProperty);
                                        return fillColumnValue != DependencyProperty.UnsetValue && (bool)fillColumnValue;
                                    });

                                    var otherColumnHeaders = availableHeaders.Where(hdr =>
                                    {
                                        var fillColumnValue = hdr.Column.ReadLocalValue(IsFillColumnProperty);
                                        return fillColumnValue == DependencyProperty.UnsetValue || !(bool)fillColumnValue;
                                    });
                                    // Non-fill column widths are taken from ActualWidth, the width
                                    // they were actually rendered at.
                                    totalWidthOfAllOtherColumns = otherColumnHeaders.Sum(hdr => hdr.Column.ActualWidth);

                                    if(fillColumnHeaders.Any())
                                    {
                                        // Example: a viewport of 500 with other columns of 100 and
                                        // 150 leaves 250, so two fill columns get 125 each. If the
                                        // other columns take 500 or more, fill columns are set to
                                        // minWidth, which is zero.
                                        double newWidth = scrollViewer.ViewportWidth > totalWidthOfAllOtherColumns
                                                              ? (scrollViewer.ViewportWidth - totalWidthOfAllOtherColumns) / fillColumnHeaders.Count()
                                                              : minWidth;

                                        foreach(var fillClm in fillColumnHeaders)
                                        {
                                            fillClm.Column.Width = newWidth;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool isEnabled)
        {
            obj.SetValue(IsEnabledProperty, isEnabled);
        }


        private static void OnIsFillColumnChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
        }

        public static bool GetIsFillColumn(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFillColumnProperty);
        }

        public static void SetIsFillColumn(DependencyObject obj, bool isFillColumn)
        {
            obj.SetValue(IsFillColumnProperty, isFillColumn);
        }

        private static void OnIsAutoSizeColumnChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
        }

        public static bool GeIsAutoSizeColumn(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAutoSizeColumnProperty);
        }

        public static void SetIsAutoSizeColumn(DependencyObject obj, bool isFillColumn)
        {
            obj.SetValue(IsAutoSizeColumnProperty, isFillColumn);
        }
    }
}
