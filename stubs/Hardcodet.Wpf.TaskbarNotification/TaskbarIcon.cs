// Stub: stands in for Hardcodet.Wpf.TaskbarNotification.TaskbarIcon (a WPF tray icon): icon and tooltip in the
// notification area (through a Windows Forms NotifyIcon), a left click runs LeftClickCommand and opens TrayPopup, a
// right click opens the ContextMenu, and custom balloons are WPF elements shown in a popup above the tray until
// closed or timed out. A balloon may handle the BalloonClosing event to close itself (e.g. after a fade).
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        /// <summary>
        /// Raised on the shown balloon when it is to close; when a handler marks it handled, the balloon closes itself.
        /// </summary>
        public static readonly RoutedEvent BalloonClosingEvent =
            EventManager.RegisterRoutedEvent("BalloonClosing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        public static readonly DependencyProperty ParentTaskbarIconProperty =
            DependencyProperty.RegisterAttached("ParentTaskbarIcon", typeof(TaskbarIcon), typeof(TaskbarIcon), new PropertyMetadata(null));

        // Windows shows at most 63 characters of a tray tooltip; the NotifyIcon refuses longer text.
        private const int MaxToolTipLength = 63;

        private readonly System.Windows.Forms.NotifyIcon _notifyIcon;
        private readonly DispatcherTimer _balloonCloseTimer;
        private UIElement _trayPopup;
        private Popup _balloonPopup;
        private string _toolTipText;

        public TaskbarIcon(bool isVisible)
        {
            _notifyIcon = new System.Windows.Forms.NotifyIcon { Visible = isVisible };
            _notifyIcon.MouseClick += OnNotifyIconMouseClick;

            TrayPopupResolved = new Popup
            {
                Placement = PlacementMode.Mouse,
                StaysOpen = false,
                AllowsTransparency = true
            };

            _balloonCloseTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
            _balloonCloseTimer.Tick += (sender, args) => CloseBalloon();
        }

        public Icon Icon
        {
            get { return _notifyIcon.Icon; }
            set { _notifyIcon.Icon = value; }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                _notifyIcon.Text = value != null && value.Length > MaxToolTipLength ? value.Substring(0, MaxToolTipLength) : value;
            }
        }

        /// <summary>
        /// The element shown in TrayPopupResolved when the icon is left-clicked.
        /// </summary>
        public UIElement TrayPopup
        {
            get { return _trayPopup; }
            set
            {
                _trayPopup = value;
                if (value != null)
                {
                    SetParentTaskbarIcon(value, this);
                }

                TrayPopupResolved.Child = value;
            }
        }

        public Popup TrayPopupResolved { get; private set; }

        public ICommand LeftClickCommand { get; set; }

        public bool IsDisposed { get; private set; }

        public static TaskbarIcon GetParentTaskbarIcon(DependencyObject element)
        {
            return (TaskbarIcon)element.GetValue(ParentTaskbarIconProperty);
        }

        public static void SetParentTaskbarIcon(DependencyObject element, TaskbarIcon value)
        {
            element.SetValue(ParentTaskbarIconProperty, value);
        }

        public static void AddBalloonClosingHandler(DependencyObject element, RoutedEventHandler handler)
        {
            ((UIElement)element).AddHandler(BalloonClosingEvent, handler);
        }

        public void ShowTaskBarIcon()
        {
            _notifyIcon.Visible = true;
        }

        /// <summary>
        /// Shows the balloon in a popup at the bottom right of the work area (above the tray), closing any balloon
        /// shown before. With a timeout (milliseconds) it closes by itself unless the timer is reset.
        /// </summary>
        public void ShowCustomBalloon(UIElement balloon, PopupAnimation animation, int? timeout)
        {
            CloseBalloon();

            SetParentTaskbarIcon(balloon, this);
            balloon.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            var workArea = SystemParameters.WorkArea;

            _balloonPopup = new Popup
            {
                Child = balloon,
                AllowsTransparency = true,
                PopupAnimation = animation,
                Placement = PlacementMode.AbsolutePoint,
                StaysOpen = true,
                HorizontalOffset = workArea.Right - balloon.DesiredSize.Width - 1,
                VerticalOffset = workArea.Bottom - balloon.DesiredSize.Height - 1
            };
            _balloonPopup.IsOpen = true;

            if (timeout.HasValue)
            {
                _balloonCloseTimer.Interval = TimeSpan.FromMilliseconds(timeout.Value);
                _balloonCloseTimer.Start();
            }
        }

        public void ResetBalloonCloseTimer()
        {
            if (_balloonCloseTimer.IsEnabled)
            {
                _balloonCloseTimer.Stop();
                _balloonCloseTimer.Start();
            }
        }

        /// <summary>
        /// Closes the shown balloon; a balloon that handles BalloonClosing is left to close its own popup.
        /// </summary>
        public void CloseBalloon()
        {
            _balloonCloseTimer.Stop();

            var popup = _balloonPopup;
            _balloonPopup = null;
            if (popup == null)
            {
                return;
            }

            var closing = new RoutedEventArgs(BalloonClosingEvent, this);
            popup.Child?.RaiseEvent(closing);
            if (!closing.Handled)
            {
                popup.IsOpen = false;
                popup.Child = null;
            }
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            CloseBalloon();
            TrayPopupResolved.IsOpen = false;
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
        }

        private void OnNotifyIconMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (LeftClickCommand != null && LeftClickCommand.CanExecute(null))
                {
                    LeftClickCommand.Execute(null);
                }

                if (TrayPopupResolved.Child != null)
                {
                    TrayPopupResolved.IsOpen = true;
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right && ContextMenu != null)
            {
                ContextMenu.Placement = PlacementMode.MousePoint;
                ContextMenu.IsOpen = true;
            }
        }
    }
}
