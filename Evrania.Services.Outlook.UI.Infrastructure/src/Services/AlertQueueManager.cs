/*
 * Shows alerts one at a time as custom balloons on a WPF tray icon and holds later ones in a keyed
 * priority queue until the shown balloon closes. Send either shows an alert at once or queues it.
 * Each balloon's Closed event pulls the next queued alert and shows it, so display runs as a chain
 * driven by balloon closings. _currentAlert and the queue are changed under _queueSync, while
 * balloons are built and shown outside the lock. The alert service is told the tray is active
 * after each display, and it receives cancel requests from progress balloons.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Hardcodet.Wpf.TaskbarNotification;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public class AlertQueueManager
    {
        private readonly IAlertService _alertService;
        private readonly TaskbarIcon _taskBarIcon;
        /// <summary>
        /// Works as a busy flag: it is non-null while a balloon is on screen, and
        /// OnBalloonControlClosed resets it to null only when it finds the queue empty.
        /// </summary>
        private AlertBase _currentAlert;
        private readonly ConcurrentPriorityQueue<int, AlertBase> _queue = new ConcurrentPriorityQueue<int, AlertBase>();
        private readonly object _queueSync = new object();
        /// <summary>
        /// Auto-close delay in milliseconds (5 × 1000 = 5000) for non-persistent standard alerts;
        /// persistent and progress alerts pass null instead, so they do not close on a timer.
        /// </summary>
        private int? _balloonTimeout = 5 * 1000;

        public AlertQueueManager(IAlertService alertService, TaskbarIcon taskbarIcon)
        {
            _alertService = alertService;
            _taskBarIcon = taskbarIcon;
        }

        public void Send(int key, AlertBase alert)
        {
            // Testing and setting _currentAlert inside one lock stops two concurrent callers from
            // both seeing an idle tray and showing two balloons at once.
            lock (_queueSync)
            {
                if (_currentAlert != null)
                {
                    _queue.Enqueue(key, alert);
                    return;
                }

                _currentAlert = alert;
            }

            // Runs outside the lock; alerts queued meanwhile are shown from OnBalloonControlClosed
            // once this balloon closes.
            ShowAlert(_currentAlert);
        }

        public void Clear()
        {
            // Drops queued alerts only; a balloon already on screen stays, and its close still
            // runs the dequeue step.
            lock (_queueSync)
            {
                _queue.Clear();
            }
        }

        public void Remove(int key, AlertBase alert)
        {
            lock (_queueSync)
            {
                // Only queued entries can be removed; the alert on screen is not in the queue.
                _queue.Remove(key, alert);
            }
        }

        private void ShowAlert(AlertBase alert)
        {
            // Anything that is not a StandardAlert is cast to ProgressAlert.
            if (alert is StandardAlert)
                ShowStandardAlert((StandardAlert)alert);
            else
                ShowProgressAlert((ProgressAlert)alert);
        }

        private void ShowStandardAlert(StandardAlert alert)
        {
            var balloon = new StandardAlertControl
            {
                ApplicationName = alert.ApplicationName,
                Title = alert.Title,
                Message = alert.Message,
                Type = (StandardAlertControlType)alert.Type,
                Response = alert.Response
            };

            // Subscribing before the balloon is shown guarantees that its close advances the
            // queue.
            balloon.Closed += OnBalloonControlClosed;
            _taskBarIcon.ShowCustomBalloon(balloon, PopupAnimation.Slide,
                alert.Persistency == AlertPersistencyMode.Persistent ? null : _balloonTimeout);
            _alertService.IsSystemTrayActive = true;
        }

        private void ShowProgressAlert(ProgressAlert progress)
        {
            var balloon = new ProgressAlertControl
            {
                ApplicationName = progress.ApplicationName,
                Title = progress.Title,
                Subject = progress.Subject,
                Type = (ProgressAlertControlType)progress.Type,
                DataContext = progress
            };

            balloon.Closed += OnBalloonControlClosed;
            balloon.CancelProgress += OnBalloonOnCancelProgress;

            // Binding all properties that can change while the progress alert is active
            balloon.SetBinding(ProgressAlertControl.SubjectProperty, new System.Windows.Data.Binding { Source = progress, Path = new System.Windows.PropertyPath("Subject") });
            balloon.SetBinding(ProgressAlertControl.ValueProperty, new System.Windows.Data.Binding { Source = progress, Path = new System.Windows.PropertyPath("Value") });
            balloon.SetBinding(ProgressAlertControl.MessageProperty, new System.Windows.Data.Binding { Source = progress, Path = new System.Windows.PropertyPath("Message") });
            balloon.SetBinding(ProgressAlertControl.IsCancellingProperty, new System.Windows.Data.Binding { Source = progress, Path = new System.Windows.PropertyPath("IsCancelling") });
            balloon.SetBinding(ProgressAlertControl.IsCancelledProperty, new System.Windows.Data.Binding { Source = progress, Path = new System.Windows.PropertyPath("IsCancelled") });

            // Passing null means no timeout, so the queue waits until this progress balloon is
            // closed.
            _taskBarIcon.ShowCustomBalloon(balloon, PopupAnimation.Slide, null);
            _alertService.IsSystemTrayActive = true;
        }

        private void OnBalloonOnCancelProgress(object sender, System.EventArgs eventArgs)
        {
            if (_alertService == null)
                return;

            var balloon = sender as ProgressAlertControl;
            // The ProgressAlert set as DataContext in ShowProgressAlert identifies which alert the
            // cancel belongs to.
            if (balloon?.DataContext is ProgressAlert)
            {
                var progressAlert = balloon.DataContext as ProgressAlert;
                _alertService.OnCancelProgress(progressAlert);
            }
        }

        private void OnBalloonControlClosed(object sender, System.EventArgs e)
        {
            KeyValuePair<int, AlertBase> alert;
            AlertBase alertBase = null;
            lock (_queueSync)
            {
                // With an empty queue the busy flag is cleared so the next Send shows at once;
                // otherwise _currentAlert stays non-null and the dequeued alert is shown after the
                // lock is released.
                if (!_queue.TryDequeue(out alert))
                {
                    _currentAlert = null;
                    return;
                }

                alertBase = alert.Value;
            }

            ShowAlert(alertBase);
        }
    }
}
