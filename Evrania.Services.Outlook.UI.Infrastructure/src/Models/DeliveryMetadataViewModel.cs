using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The delivery of one message (Token) to one recipient: its state while it is fetched, and what the receiving
    /// server reported (acknowledgement, host, address, greeting, route, transmission times, size, encryption).
    /// </summary>
    public class DeliveryMetadataViewModel : BindableBase
    {
        private MailAddress _recipient;
        private DeliveryMetadataStateNames _state;
        private string _stateToolTip;
        private string _acknowledgement;
        private string _deliveryEvent;
        private DateTime? _expiryDate;
        private string _messageRoute;
        private string _processingServer;
        private string _remoteGreeting;
        private string _remoteHost;
        private string _remoteIp;
        private long? _transmissionDuration;
        private DateTime? _transmissionEnd;
        private DateTime? _transmissionStart;
        private bool _transmissionEncrypted;
        private long? _transmissionSize;
        private ICommand _activateDetailsCommand;
        private ICommand _copyDetailsCommand;

        public DeliveryMetadataViewModel(string token)
        {
            Token = token;
        }

        public string Token { get; }

        public MailAddress Recipient
        {
            get { return _recipient; }
            set { SetProperty(ref _recipient, value); }
        }

        public DeliveryMetadataStateNames State
        {
            get { return _state; }
            set
            {
                if (SetProperty(ref _state, value))
                {
                    OnPropertyChanged(nameof(HasDetails));
                }
            }
        }

        public string StateToolTip
        {
            get { return _stateToolTip; }
            set { SetProperty(ref _stateToolTip, value); }
        }

        /// <summary>
        /// The receiving side answered (delivered or not), so there are details to show and copy.
        /// </summary>
        public bool HasDetails
        {
            get { return State == DeliveryMetadataStateNames.Delivered || State == DeliveryMetadataStateNames.Undelivered; }
        }

        public string Acknowledgement
        {
            get { return _acknowledgement; }
            set { SetProperty(ref _acknowledgement, value); }
        }

        public string DeliveryEvent
        {
            get { return _deliveryEvent; }
            set { SetProperty(ref _deliveryEvent, value); }
        }

        public DateTime? ExpiryDate
        {
            get { return _expiryDate; }
            set { SetProperty(ref _expiryDate, value); }
        }

        public string MessageRoute
        {
            get { return _messageRoute; }
            set { SetProperty(ref _messageRoute, value); }
        }

        public string ProcessingServer
        {
            get { return _processingServer; }
            set { SetProperty(ref _processingServer, value); }
        }

        public string RemoteGreeting
        {
            get { return _remoteGreeting; }
            set { SetProperty(ref _remoteGreeting, value); }
        }

        public string RemoteHost
        {
            get { return _remoteHost; }
            set { SetProperty(ref _remoteHost, value); }
        }

        public string RemoteIP
        {
            get { return _remoteIp; }
            set { SetProperty(ref _remoteIp, value); }
        }

        public long? TransmissionDuration
        {
            get { return _transmissionDuration; }
            set { SetProperty(ref _transmissionDuration, value); }
        }

        public DateTime? TransmissionEnd
        {
            get { return _transmissionEnd; }
            set { SetProperty(ref _transmissionEnd, value); }
        }

        public DateTime? TransmissionStart
        {
            get { return _transmissionStart; }
            set { SetProperty(ref _transmissionStart, value); }
        }

        public bool TransmissionEncrypted
        {
            get { return _transmissionEncrypted; }
            set { SetProperty(ref _transmissionEncrypted, value); }
        }

        public long? TransmissionSize
        {
            get { return _transmissionSize; }
            set { SetProperty(ref _transmissionSize, value); }
        }

        public ICommand ActivateDetailsCommand
        {
            get { return _activateDetailsCommand; }
            set { SetProperty(ref _activateDetailsCommand, value); }
        }

        public ICommand CopyDetailsCommand
        {
            get { return _copyDetailsCommand; }
            set { SetProperty(ref _copyDetailsCommand, value); }
        }

        /// <summary>
        /// Puts the details on the clipboard, one "label: value" line each.
        /// </summary>
        public void CopyToClipboard()
        {
            Clipboard.SetText(ToDetailsText());
        }

        public string ToDetailsText()
        {
            var text = new StringBuilder();
            text.AppendLine($"{Resources.DeliveryMetadata_Recipient}: {Recipient}");
            text.AppendLine($"{Resources.DeliveryMetadataMessageId}: {Token}");
            text.AppendLine($"{Resources.DeliveryMetadataAcknowledgement}: {Acknowledgement}");
            text.AppendLine($"{Resources.DeliveryMetadataDeliveryEvent}: {DeliveryEvent}");
            text.AppendLine($"{Resources.DeliveryMetadataExpires}: {ExpiryDate}");
            text.AppendLine($"{Resources.DeliveryMetadataMessageRoute}: {MessageRoute}");
            text.AppendLine($"{Resources.DeliveryMetadataProcessingServer}: {ProcessingServer}");
            text.AppendLine($"{Resources.DeliveryMetadataRemoteHost}: {RemoteHost}");
            text.AppendLine($"{Resources.DeliveryMetadataRemoteIP}: {RemoteIP}");
            text.AppendLine($"{Resources.DeliveryMetadataRemoteGreeting}: {RemoteGreeting}");
            text.AppendLine($"{Resources.DeliveryMetadataTransmissionStart}: {TransmissionStart}");
            text.AppendLine($"{Resources.DeliveryMetadataTransmissionEnd}: {TransmissionEnd}");
            text.AppendLine($"{Resources.DeliveryMetadataTransmissionDuration}: {TransmissionDuration}");
            text.AppendLine($"{Resources.DeliveryMetadataTransmissionSize}: {TransmissionSize}");
            text.AppendLine($"{Resources.DeliveryMetadataTransmissionEncrypted}: {TransmissionEncrypted}");
            return text.ToString();
        }
    }
}
