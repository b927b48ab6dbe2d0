/*
 * Runs a command from the DataContext when an ItemsControl is scrolled to its bottom.
 * OnLastItemCommand holds the name of a property on the DataContext. Setting it hooks Loaded, and
 * Loaded hooks the ScrollChanged event of the ScrollViewer found inside the control. When the
 * bottom is reached, the property is read by reflection, and if it holds an ICommand whose
 * CanExecute(null) is true, Execute(null) is called.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    public static class ScrollingBehaviour
    {
        /// <summary>
        /// Holds a property name rather than a command, so the command is looked up on whatever
        /// DataContext the control has when the bottom is reached.
        /// </summary>
        public static readonly DependencyProperty
            OnLastItemCommandProperty = DependencyProperty.RegisterAttached("OnLastItemCommand", typeof(string), typeof(ScrollingBehaviour), new PropertyMetadata(null, OnLastItemCommandChanged));
    
        public static string GetOnLastItemCommand(DependencyObject obj)
        {
            return (string)obj.GetValue(OnLastItemCommandProperty);
        }

        public static void SetOnLastItemCommand(DependencyObject obj, string value)
        {
            obj.SetValue(OnLastItemCommandProperty, value);
        }

        private static void OnLastItemCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only ItemsControl instances get the scroll hook; other targets are ignored.
            var itemsControl = sender as ItemsControl;
            if(itemsControl != null)
            {
                itemsControl.DataContextChanged += delegate { };

                // Remembers the ScrollViewer already hooked, so a repeated Loaded, such as after
                // the control is shown again, does not add a second ScrollChanged handler to the
                // same viewer.
                ScrollViewer attachedViewer = null;
                itemsControl.Loaded += (s, args) =>
                                       {
                                           var control = (ItemsControl)s;
                                           // The DataContext is read again on every scroll event,
                                           // as it may be set or replaced after Loaded.
                                           var dataContext = control.DataContext;

                                           var scrollViewer = itemsControl.GetChildByType<ScrollViewer>();
                                           if(scrollViewer != null && scrollViewer != attachedViewer)
                                           {
                                               attachedViewer = scrollViewer;
                                               scrollViewer.ScrollChanged += (o, se) =>
                                                                             {
                                                                                 // Example: with an extent of 1000 and a viewport of
                                                                                 // 300, an offset of 700 gives 700 + 300 = 1000 and
                                                                                 // the command runs. An offset of zero never fires,
                                                                                 // so the unscrolled start and content shorter than
                                                                                 // the viewport are skipped.
                                                                                 if(se.VerticalOffset > 0 && se.ExtentHeight > 0 && se.VerticalOffset + se.ViewportHeight == se.ExtentHeight)
                                                                                 {
                                                                                     // The property name is read at scroll time, so a
                                                                                     // changed OnLastItemCommand value takes effect
                                                                                     // without reloading.
                                                                                     var al = GetOnLastItemCommand(itemsControl);
                                                                                     var currentContext = itemsControl.DataContext;
                                                                                     var methodInfo = currentContext != null ? currentContext.GetType().GetProperty(al) : null;
                                                                                    
                                                                                     // A DataContext with no property of that name, or
                                                                                     // one whose value is not an ICommand, is ignored
                                                                                     // without error.
                                                                                     if(methodInfo != null)
                                                                                     {
                                                                                         var command = methodInfo.GetValue(currentContext, null) as ICommand;
                                                                                         if(command != null)
                                                                                         {
                                                                                             if(command.CanExecute(null))
                                                                                             {
                                                                                                 command.Execute(null);
                                                                                             }
                                                                                         }
                                                                                     }
                                                                                 }
                                                                             };
                                           }
                                       };
            }
        }
    }
}
