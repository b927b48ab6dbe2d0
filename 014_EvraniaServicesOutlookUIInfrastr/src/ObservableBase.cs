using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// Base for models with a dirty flag. Any property change notification marks the object
    /// changed.
    /// </summary>
    public abstract class ObservableBase : BindableBase, IChangeTracking
    {
        private bool _notifyingObjectIsChanged;
        private readonly object _notifyingObjectIsChangedSyncRoot = new object();

        protected ObservableBase()
        {
            PropertyChanged += OnNotifiedOfPropertyChanged;
        }

        /// <summary>
        /// IsChanged is excluded here. Without that, AcceptChanges would raise IsChanged and the
        /// handler would set the flag straight back to true.
        /// </summary>
        private void OnNotifiedOfPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null
                && !string.Equals(e.PropertyName, "IsChanged", StringComparison.Ordinal))
            {
                IsChanged = true;
            }
        }

        /// <summary>
        /// The dependent names are raised only when the value really changed. Each of them also
        /// marks the object changed.
        /// </summary>
        protected bool SetProperty<T>(
            string propertyName,
            ref T field, T newValue = default(T),
            params string[] dependantProps)
        {
            if (SetProperty(ref field, newValue, propertyName))
            {
                foreach (var prop in dependantProps)
                {
                    OnPropertyChanged(prop);
                }
                return true;
            }
            return false;
        }

        public void AcceptChanges()
        {
            IsChanged = false;
        }

        [XmlIgnore]
        public bool IsChanged
        {
            get
            {
                lock (_notifyingObjectIsChangedSyncRoot)
                {
                    return _notifyingObjectIsChanged;
                }
            }
            // Notification is raised only on a real transition, so repeated sets do not spam
            // bindings.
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
