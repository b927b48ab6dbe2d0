/*
 * Raises a ValueChanged event whenever a property on another dependency object changes, by binding
 * this object's own Value property one-way to a path on that source. The binding pushes each
 * source change into Value, and Value's change callback raises ValueChanged with the source as
 * sender. The source is kept only through a weak reference, so the sender is null once the source
 * has been collected. Dispose removes the binding, after which source changes no longer reach
 * Value.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Serves as a notifier for changes to dependency properties-
    /// Useful in situations where specially-crafted dependency objects are useful!
    /// </summary>
    internal sealed class PropertyChangeNotifier : DependencyObject, IDisposable
    {
        #region Data

        /// <summary>
        /// Value is the binding target, so every change that arrives from the source lands here and
        /// runs OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(object),
            typeof(PropertyChangeNotifier),
            new FrameworkPropertyMetadata((object)null,
            new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Held weakly so that PropertySource reports null once the source has been collected,
        /// rather than this field keeping it reachable.
        /// </summary>
        private WeakReference _propertySource;

        #endregion

        #region Constructor

        public PropertyChangeNotifier(DependencyObject propertySource, string path)
            : this(propertySource, new PropertyPath(path))
        {
        }

        public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
            : this(propertySource, new PropertyPath(property))
        {
        }

        public PropertyChangeNotifier(DependencyObject propertySource, PropertyPath property)
        {
            if (propertySource == null)
            {
                throw new ArgumentNullException("propertySource");
            }

            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            _propertySource = new WeakReference(propertySource);
            Binding b = new Binding();
            b.Path = property;
            // One-way means changes flow from the source into Value only; setting Value directly
            // does not write back to the source.
            b.Mode = BindingMode.OneWay;
            b.Source = propertySource;
            BindingOperations.SetBinding(this, PropertyChangeNotifier.ValueProperty, b);
        }

        #endregion

        #region Properties

        public DependencyObject PropertySource
        {
            get
            {
                try
                {
                    // The `as` cast also yields null if the target is collected between the
                    // IsAlive check and the Target read, and any exception from the reference is
                    // turned into null too.
                    return _propertySource.IsAlive ? _propertySource.Target as DependencyObject : null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns/sets the value of the property
        /// </summary>
        [Description("Returns/sets the value of the property")]
        [Category("Behavior")]
        [Bindable(true)]
        public object Value
        {
            get
            {
                return this.GetValue(PropertyChangeNotifier.ValueProperty);
            }

            set
            {
                this.SetValue(PropertyChangeNotifier.ValueProperty, value);
            }
        }

        #endregion

        #region Events

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyChangeNotifier notifier = (PropertyChangeNotifier)d;
            // The callback runs only when the stored value actually differs, so a source change to
            // an equal value raises nothing.
            if (notifier.ValueChanged != null)
            {
                // The sender is the source object, not this notifier, and it can be null if the
                // source has been collected.
                notifier.ValueChanged(notifier.PropertySource, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Event raised when the value of the target property changes.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region Methods

        public void Dispose()
        {
            // Clearing returns Value to its null default; if it held a non-null value, that change
            // runs the callback and raises ValueChanged one last time.
            BindingOperations.ClearBinding(this, PropertyChangeNotifier.ValueProperty);
        }

        #endregion
    }
}
