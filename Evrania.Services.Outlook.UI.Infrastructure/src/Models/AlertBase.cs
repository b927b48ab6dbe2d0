using System;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// An alert in the alert list and the tray: who raised it, when, its text, its order (Priority; the queue shows
    /// higher first) and category, and what runs when the user clicks it. Properties notify, so a shown alert follows
    /// changes.
    /// </summary>
    public abstract class AlertBase : BindableBase
    {
        private Guid _id;
        private string _applicationName;
        private DateTime _timestamp;
        private string _title;
        private string _message;
        private int _priority;
        private string _category;
        private Action _response;

        public Guid ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string ApplicationName
        {
            get { return _applicationName; }
            set { SetProperty(ref _applicationName, value); }
        }

        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { SetProperty(ref _timestamp, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        public int Priority
        {
            get { return _priority; }
            set { SetProperty(ref _priority, value); }
        }

        public string Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        public Action Response
        {
            get { return _response; }
            set { SetProperty(ref _response, value); }
        }
    }

    /// <summary>
    /// An information, success, warning or error alert; a timed one closes its toast by itself, a permanent one
    /// stays until dismissed. ShowToast false keeps it out of the tray toasts.
    /// </summary>
    public class StandardAlert : AlertBase
    {
        private StandardAlertType _type;
        private AlertPersistencyMode _persistency;
        private bool _showToast;

        public StandardAlertType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        public AlertPersistencyMode Persistency
        {
            get { return _persistency; }
            set { SetProperty(ref _persistency, value); }
        }

        public bool ShowToast
        {
            get { return _showToast; }
            set { SetProperty(ref _showToast, value); }
        }
    }

    /// <summary>
    /// A running job (export, large file send, save, download, print): its subject, progress Value, and whether the
    /// user asked to cancel it (IsCancelling) and it stopped (IsCancelled).
    /// </summary>
    public class ProgressAlert : AlertBase
    {
        private string _subject;
        private double _value;
        private ProgressAlertType _type;
        private bool _isCancelling;
        private bool _isCancelled;

        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        public double Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        public ProgressAlertType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        public bool IsCancelling
        {
            get { return _isCancelling; }
            set { SetProperty(ref _isCancelling, value); }
        }

        public bool IsCancelled
        {
            get { return _isCancelled; }
            set { SetProperty(ref _isCancelled, value); }
        }
    }
}
