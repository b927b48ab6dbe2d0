/*
 * Contract for a service that creates, holds and clears the alerts shown to the user, both
 * standard alerts by severity and progress alerts. Created alerts live in the observable Alerts
 * collection so bound views update, and the Clear methods take them out again. Cancelling a
 * progress alert goes through OnCancelProgress, which listeners observe through CancelProgress.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using CommonServiceLocator;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IAlertService : IDisposable
    {
        event Action<ProgressAlert> CancelProgress;
        void OnCancelProgress(ProgressAlert progressAlert);
        StandardAlert CreateErrorAlert(string title, string message, Action response = null);
        /// <summary>
        /// Warning and information alerts need an explicit persistency mode, while success defaults
        /// to timed and error takes none.
        /// </summary>
        StandardAlert CreateWarningAlert(string title, string message, AlertPersistencyMode persistency, Action response = null);
        StandardAlert CreateInformationAlert(string title, string message, AlertPersistencyMode persistency, Action response = null, bool showToast = true);
        StandardAlert CreateSuccessAlert(string title, string message, AlertPersistencyMode persistency = AlertPersistencyMode.Timed, Action response = null);

        ProgressAlert CreateProgressAlert(string title, string subject, string message, double value, ProgressAlertType type);

        /// <summary>
        /// Write-only, so callers can report the tray state but not read it back.
        /// </summary>
        bool IsSystemTrayActive { set; }
        ObservableCollection<AlertBase> Alerts { get; }

        void ClearStandardAlert(StandardAlert alert);
        void ClearProgressAlert(ProgressAlert progress);
        void ClearAllStandardAlerts();
    }
}
