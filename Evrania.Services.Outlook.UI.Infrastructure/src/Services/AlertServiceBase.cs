/*
 * Abstract base for the alert service that declares every member of IAlertService and IDisposable
 * as abstract, so derived classes supply alert creation, the Alerts collection, clearing,
 * cancellation and disposal.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public abstract class AlertServiceBase : IAlertService, IDisposable
    {
        public abstract void Dispose();

        public abstract event Action<ProgressAlert> CancelProgress;

        /// <summary>
        /// AlertQueueManager calls this when a progress balloon raises CancelProgress, passing the
        /// alert taken from the balloon's DataContext.
        /// </summary>
        public abstract void OnCancelProgress(ProgressAlert progressAlert);

        /// <summary>
        /// Error alerts take no persistency argument, while success alerts default to Timed.
        /// </summary>
        public abstract StandardAlert CreateErrorAlert(string title, string message, Action response = null);

        public abstract StandardAlert CreateWarningAlert(string title, string message, AlertPersistencyMode persistency, Action response = null);

        public abstract StandardAlert CreateInformationAlert(string title, string message, AlertPersistencyMode persistency, Action response = null, bool showToast = true);

        public abstract StandardAlert CreateSuccessAlert(string title, string message, AlertPersistencyMode persistency = AlertPersistencyMode.Timed, Action response = null);

        public abstract ProgressAlert CreateProgressAlert(string title, string subject, string message, double value, ProgressAlertType type);

        /// <summary>
        /// Write-only; AlertQueueManager sets it to true each time it puts a balloon on the tray.
        /// </summary>
        public abstract bool IsSystemTrayActive { set; }

        public abstract ObservableCollection<AlertBase> Alerts { get; }

        public abstract void ClearStandardAlert(StandardAlert alert);

        public abstract void ClearProgressAlert(ProgressAlert progress);

        public abstract void ClearAllStandardAlerts();
    }
}
