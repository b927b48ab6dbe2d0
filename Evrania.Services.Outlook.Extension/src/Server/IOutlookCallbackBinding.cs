using System;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.Server
{
    /// <summary>
    /// Defines Outlook callback binding.
    /// </summary>
    public interface IOutlookCallbackBinding : IDisposable
    {
        /// <summary>
        /// Initiate smash collection procedure.
        /// </summary>
        /// <param name="backTrackDate">
        /// Date to how deep to back track.
        /// </param>
        /// <param name="maxStepIn">
        /// How many folders deep to step in.
        /// </param>
        void InitiateSmashCollection(DateTime backTrackDate, int maxStepIn);

        /// <summary>
        /// Create new mail message.
        /// </summary>
        /// <param name="targetFolder">
        /// Target folder to store message.
        /// </param>
        /// <param name="fullMessage">
        /// The message to store.
        /// </param>
        /// <param name="createAsRead">
        /// Create as read.
        /// </param>
        /// <returns>
        /// Message Id.
        /// </returns>
        string CreateMailMessage(
            FolderType targetFolder,
            MailMessage fullMessage,
            bool createAsRead);

        /// <summary>
        /// Perform message decryption.
        /// </summary>
        /// <param name="encryptedMailMessageContent">
        /// Encrypted message content.
        /// </param>
        /// <returns>
        /// Decrypted message byte content.
        /// </returns>
        byte[] DecryptEnvelopedCms(byte[] encryptedMailMessageContent);

        /// <summary>
        /// Toggle durable exchange monitor.
        /// </summary>
        /// <param name="monitor">
        /// Monitor service.
        /// </param>
        /// <param name="onlinePeriod">
        /// Online period.
        /// </param>
        /// <param name="offlinePeriod">
        /// Offline period.
        /// </param>
        /// <param name="pingInterval">
        /// Ping interval.
        /// </param>
        /// <param name="pingStart">
        /// Ping start.
        /// </param>
        void ToggleDurableExchangeMonitor(
            bool monitor,
            long onlinePeriod,
            long offlinePeriod,
            long pingInterval,
            long pingStart);

        /// <summary>
        /// Toggle outbox monitor.
        /// </summary>
        /// <param name="monitor">
        /// Monitor outbox.
        /// </param>
        void ToggleOutboxMonitor(bool monitor);

        /// <summary>
        /// Toggle worker is online state.
        /// </summary>
        /// <param name="online">
        /// Go online.
        /// </param>
        void ToggleOutlookIsOnline(bool online);

        /// <summary>
        /// Toggle de-duplication of DCM messages.
        /// </summary>
        /// <param name="enable">
        /// Enable mail messages de-duplication.
        /// </param>
        void ToggleMailboxDeduplicator(bool enable);

        /// <summary>
        /// Instruct the plugin of a continuity state changed event.
        /// </summary>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        void ContinuityStateChanged(ContinuityStateChangedEventArgs args);
    }
}
