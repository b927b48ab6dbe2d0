/*
 * Code-behind for the message body view, which disposes its MessagePreviewWebBrowserControl when
 * the view is unloaded and then forces a full garbage collection.
 */
using System;
using Evrania.Logging;
using System.Windows;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Controls;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    public partial class MessageDetailsItemBodyView : UserControl, IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger<MessageDetailsItemBodyView>();

        public MessageDetailsItemBodyView()
        {
            InitializeComponent();
        }

        private void MessageDetailsItemBodyView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// With this attribute the catch below also receives corrupted-state exceptions, such as
        /// access violations, so a failing browser dispose is logged rather than ending the
        /// process.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public void Dispose()
        {
            try
            {
                MessagePreviewWebBrowserControl?.Dispose();
                GC.Collect(GC.MaxGeneration);
            }
            catch (Exception exception)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to Dispose Web Browser Control. ", exception);
                }
            }
        }
    }
}
