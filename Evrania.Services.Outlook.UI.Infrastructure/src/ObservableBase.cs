/*
 * Base for bindable objects that track whether they have been modified. The constructor subscribes
 * the object to its own PropertyChanged event, so any notification for a property other than
 * IsChanged, including the dependent-property notifications raised by the SetProperty overloads,
 * sets IsChanged to true until AcceptChanges clears it. The SetProperty overloads all end in
 * Prism's BindableBase.SetProperty, which writes and notifies only when the value differs, and
 * then notify the listed dependent properties; the expression overloads turn lambdas such as () =>
 * Total into property names.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public abstract class ObservableBase : BindableBase, IChangeTracking
    {
        private bool _notifyingObjectIsChanged;
        private readonly object _notifyingObjectIsChangedSyncRoot = new object();

        protected ObservableBase()
        {
            PropertyChanged += OnNotifiedOfPropertyChanged;
        }

        private void OnNotifiedOfPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsChanged is excluded because its setter raises PropertyChanged for it; without this
            // check AcceptChanges would set it to false and this handler would set it straight
            // back to true.
            if (e != null
                && !string.Equals(e.PropertyName, "IsChanged", StringComparison.Ordinal))
            {
                IsChanged = true;
            }
        }

        /// <summary>
        /// Takes the property name first and defaults newValue; when the value is unchanged it
        /// returns false and no dependent property is notified.
        /// </summary>
        protected bool SetProperty<T>(
            string propertyName,
            ref T field, T newValue = default(T),
            params string[] dependantProps)
        {
            if (base.SetProperty(ref field, newValue, propertyName))
            {
                foreach (var prop in dependantProps)
                {
                    OnPropertyChanged(prop);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the field and, when it changed, notifies the property and then each dependent property.
        /// </summary>
        protected bool SetProperty<T>(ref T protField, T value, string propertyName, params string[] dependentPropertyNames)
        {
            if (!base.SetProperty(ref protField, value, propertyName))
            {
                return false;
            }

            foreach (var dependentPropertyName in dependentPropertyNames)
            {
                OnPropertyChanged(dependentPropertyName);
            }

            return true;
        }

        /// <summary>
        /// Sets the field of the calling property and, when it changed, notifies it and then the named dependent
        /// properties.
        /// </summary>
        protected bool SetProperty<T>(ref T protField, T value, string[] triggerNotifyForDependentProperties, [CallerMemberName] string propertyName = null)
        {
            // A null array is swapped for an empty one, so the params overload loops over nothing
            // instead of failing on null.
            return SetProperty(ref protField, value, propertyName, triggerNotifyForDependentProperties ?? new string[0]);
        }

        /// <summary>
        /// Sets the field of the calling property and, when it changed, notifies it and then the dependent property
        /// the expression names (() => OtherProperty).
        /// </summary>
        protected bool SetProperty<T>(ref T protField, T value, Expression<Func<object>> dependentProperty, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref protField, value, propertyName, GetPropertyName(dependentProperty));
        }

        /// <summary>
        /// As above, with two dependent properties.
        /// </summary>
        protected bool SetProperty<T>(ref T protField, T value, Expression<Func<object>> dependentProperty, Expression<Func<object>> otherDependentProperty, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref protField, value, propertyName, GetPropertyName(dependentProperty), GetPropertyName(otherDependentProperty));
        }

        private static string GetPropertyName(Expression<Func<object>> propertyExpression)
        {
            // A value-typed property arrives boxed: () => Convert(X).
            var body = propertyExpression.Body as UnaryExpression;
            // Example: for () => Count with an int Count the body is Convert(Count), so its
            // operand gives "Count"; for a string property the body is already the member access.
            var member = (body != null ? body.Operand : propertyExpression.Body) as MemberExpression;
            if (member == null)
            {
                // Anything else, such as a method call or a constant, is rejected.
                throw new ArgumentException("The expression must name a property.", nameof(propertyExpression));
            }

            return member.Member.Name;
        }

        public void AcceptChanges()
        {
            // Raises PropertyChanged for IsChanged only if it was true.
            IsChanged = false;
        }

        /// <summary>
        /// Kept out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public bool IsChanged
        {
            get
            {
                // Reads and writes share one lock; the setter raises PropertyChanged while holding
                // it, so handlers run inside the lock.
                lock (_notifyingObjectIsChangedSyncRoot)
                {
                    return _notifyingObjectIsChanged;
                }
            }
            protected set
            {
                lock (_notifyingObjectIsChangedSyncRoot)
                {
                    if (!Equals(_notifyingObjectIsChanged, value))
                    {
                        _notifyingObjectIsChanged = value;
                        base.OnPropertyChanged("IsChanged");
                    }
                }
            }
        }
    }
}
