using System;

namespace Evrania.Services.Outlook.Extension.Views
{
    /// <summary>
    /// What the form region of a mail window shows. The compose parts are flags that add up (large file send,
    /// large file request, send secure); the read parts each stand alone. Several names mean one part: the name a
    /// caller uses says where it comes from (ribbon button, region, form).
    /// </summary>
    [Flags]
    public enum InspectorRegionMode
    {
        None = 0,
        Default = None,

        // Compose: large file send, large file request (receive), send secure.
        LargeFileSendForm = 1,
        LargeFileReceiveFrom = 2,
        LargeFileSendFormContainsReceiveFrom = LargeFileSendForm | LargeFileReceiveFrom,
        SecureMessageComposeForm = 4,

        LargeFileSend = LargeFileSendForm,
        LfsFormRegion = LargeFileSendForm,
        SecureFileSend = LargeFileSendForm,
        SingleLargeFileSend = LargeFileSendForm,
        Downgrade = LargeFileSendForm,
        LargeFileReceive = LargeFileReceiveFrom,
        LfrFormRegion = LargeFileReceiveFrom,
        SecureFileReceive = LargeFileReceiveFrom,
        SecureMessaging = SecureMessageComposeForm,
        Banner = SecureMessageComposeForm,

        // Read: a sent secure message (its details or its attachment view), stubbed or not; a stubbed or recalled mail.
        SecureMessage = 8,
        SecureMessageStubbing = 16,
        SecureMessageAttachmentView = 32,
        SecureMessageAttachmentViewStubbing = 64,
        Stubbed = 128,
        Recalled = 256
    }
}
