using System;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server.Exceptions;

namespace Evrania.Services.Outlook.AddIn.Exceptions
{
    /// <summary>
    /// Exception thrown when the configuration system fails to initialize.
    /// </summary>
    public sealed class AddinConfigurationException : AddinException, INotifiedException
    {
        private readonly Exception exception;

        /// <summary>
        /// The base receives an empty message, so callers see the reason through AlertMessage
        /// rather than Message.
        /// </summary>
        public AddinConfigurationException(Exception ex) : base(string.Empty, ex)
        {
            // With a null inner exception, AlertMessage stays null.
            if (ex == null) return;
            
            exception = ex;

            AlertMessage = Resources.TheConfigurationSystemFailedToInitializePleaseEnsureThatThe_T;
        }

        /// <summary>
        /// Message Displayed to the user.
        /// </summary>
        public string AlertMessage { get; private set; }

        /// <summary>
        /// Message displayed to the user.
        /// </summary>
        public string StatusMessage { get; private set; }

        /// <summary>
        /// Notification Message to be displayed to the user.
        /// </summary>
        public override string DisplayMessage
        {
            // An empty DisplayMessage keeps this exception out of the generic display text;
            // AlertMessage carries the user-facing text instead.
            get { return string.Empty; }
        }
    }
}
