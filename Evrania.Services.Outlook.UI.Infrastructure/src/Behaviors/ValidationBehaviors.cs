/*
 * Exposes whether an element has validation errors as a bindable true or false value. Setting
 * OnHasErrorEnabled to true adds a handler for the Validation.Error event, which WPF raises for
 * bindings that have NotifyOnValidationError set. The handler keeps a per-element error count in
 * the private ErrorCount attached property and writes whether that count is above zero to
 * OnHasErrorTargetProperty. It then asks the CommandManager to re-evaluate command CanExecute
 * states.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    public class ValidationBehaviors
    {
        /// <summary>
        /// Typed as object with a default of false; the change callback reads the new value as a
        /// bool.
        /// </summary>
        public static readonly DependencyProperty OnHasErrorEnabledProperty =
            DependencyProperty.RegisterAttached("OnHasErrorEnabled", typeof(object), typeof(ValidationBehaviors),
                                                new FrameworkPropertyMetadata(false, OnHasErrorEnabledChanged));

        /// <summary>
        /// Registered to bind two-way by default, so a binding in markup pushes the computed flag
        /// back to its source without setting Mode.
        /// </summary>
        public static readonly DependencyProperty OnHasErrorTargetPropertyProperty = DependencyProperty.RegisterAttached("OnHasErrorTargetProperty",
                                                                                                                          typeof(object),
                                                                                                                          typeof(ValidationBehaviors),
                                                                                                                          new FrameworkPropertyMetadata(null,
                                                                                                                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                                                                                                        OnHasErrorTargetPropertyChanged));

        private static void OnHasErrorTargetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static bool GetOnHasErrorTargetProperty(DependencyObject obj)
        {
            return (bool)obj.GetValue(OnHasErrorTargetPropertyProperty);
        }

        public static void SetOnHasErrorTargetProperty(DependencyObject obj, object value)
        {
            obj.SetValue(OnHasErrorTargetPropertyProperty, value);
        }

        private static void OnHasErrorEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only UIElement and ContentElement senders get the handler; other objects are
            // ignored.
            if(sender is UIElement || sender is ContentElement)
            {
                if((bool)e.NewValue)
                {
                    Validation.AddErrorHandler(sender, ValidationErrorHandler);
                }
                else
                {
                    Validation.RemoveErrorHandler(sender, ValidationErrorHandler);
                }
            }
        }

        /// <summary>
        /// Private, so the count is stored on the element and only this handler reads or changes
        /// it.
        /// </summary>
        private static readonly DependencyProperty ErrorCountProperty =
            DependencyProperty.RegisterAttached("ErrorCount", typeof(int), typeof(ValidationBehaviors), new PropertyMetadata(0));

        /// <summary>
        /// Validation.Error bubbles, so errors from child elements arrive here too, with the sender
        /// being the element that carries the handler. The flag is true while any reported error
        /// remains: Added increments a count, Removed decrements it.
        /// </summary>
        private static void ValidationErrorHandler(object sender, ValidationErrorEventArgs args)
        {
            var element = sender as DependencyObject;
            var count = (int)element.GetValue(ErrorCountProperty);
            // Example: two Added events give a count of 2, and the flag stays true after one
            // Removed. A Removed with no matching Added would give -1, and that is clamped to 0.
            count += args.Action == ValidationErrorEventAction.Added ? 1 : -1;
            if(count < 0)
            {
                count = 0;
            }
            element.SetValue(ErrorCountProperty, count);
            var hasErrors = count > 0;
            SetOnHasErrorTargetProperty(element, hasErrors);
            // Raises CommandManager.RequerySuggested, so command sources re-query CanExecute and
            // can update their enabled state to match the new error state.
            CommandManager.InvalidateRequerySuggested();
        }

        public static bool GetOnHasErrorEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(OnHasErrorEnabledProperty);
        }

        public static void SetOnHasErrorEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(OnHasErrorEnabledProperty, value);
        }
    }
}
