/*
 * Supplies the delivery-metadata view model with fixed sample values, so a view bound to it shows
 * a fully populated delivery record and message without real mail data.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System;
    using Infrastructure.Models;
    using Evrania.Services.Windows.Interfaces.Data;

    public class MoqExternalDeliveryMetadataViewModel : ExternalDeliveryMetadataViewModel
    {
        public MoqExternalDeliveryMetadataViewModel()
        {
            // The object initializer runs after the constructor that takes the token string, so
            // every property set below overrides whatever that constructor set. Because the long
            // texts are verbatim strings, each \n reaches the property as a backslash and an n,
            // not a line break. DateTime.Now is read separately for each timestamp, so the expiry
            // falls 30 days after its own reading and the end 10 seconds after its own reading.
            this.DeliveryMetadata = new DeliveryMetadataViewModel("BLAHBLAHTOKEN")
                                        {
                                            Recipient = new MailAddress("Sample User", "sample.user@company.example"),

                                            State = DeliveryMetadataStateNames.FirstReceived,

                                            Acknowledgement = @"You have been ack-ed!\nThis is a very long message just to see how the UI can handle such a long long message.\nPlease do not panic, because the UI should be able to handle this without a problem!\nIdeally!\n\nReally really ideal!",

                                            DeliveryEvent = @"Delivered well!\nReally really wel!\nOk!?",
                                            ExpiryDate = DateTime.Now + TimeSpan.FromDays(30),
                                            ProcessingServer = "proc-server.example",
                                            RemoteIP = "10.0.9.6",
                                            RemoteGreeting = "Yo yo yo!\nThis is the remote greeting from SERVER XYZ!\nHow is ot going today!?",
                                            RemoteHost = "remote-server.example",
                                            TransmissionDuration = 10000,
                                            TransmissionStart = DateTime.Now,
                                            TransmissionEnd = DateTime.Now + TimeSpan.FromSeconds(10),
                                            TransmissionSize = 5000,
                                            TransmissionEncrypted = false
                                        };

            this.Message = "Opps, something has happened, go grab a coffee while I try to fix it...";
        }
    }
}
