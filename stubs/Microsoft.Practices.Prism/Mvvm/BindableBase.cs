// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Mvvm.BindableBase (INotifyPropertyChanged base with
// SetProperty and OnPropertyChanged by name or by property expression).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Microsoft.Practices.Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs from the stored one; returns whether it did.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T protField, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(protField, value))
            {
                return false;
            }

            protField = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body as MemberExpression;
            if (body == null)
            {
                throw new ArgumentException("The expression must name a property.", nameof(propertyExpression));
            }

            OnPropertyChanged(body.Member.Name);
        }
    }
}
