/*
 * Names the commands a message details view can offer, as bit flags so a whole set of commands
 * fits in one value. Each member, None included, holds its own power of two, so Reply | Forward
 * gives 10 and a mask or HasFlag picks out each command.
 */
using System;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    [Flags]
    public enum MessageDetailsItemCommandNames
    {
        None = 1,
        Reply = 2,
        ReplyAll = 4,
        Forward = 8,
        ForwardAsAttachment = 16,
        Release = 32,
        Reject = 64,
        PermitSender = 128,
        BlockSender = 256,
        BlockDomain = 512,
        ReportSpam = 1024,
        ReportPhishing = 2048,
        Download = 4096,
        Export = 8192,
        Print = 16384,
        Save = 32768,
        PopOut = 65536,
        PermitDomain = 131072,
        LfsSetExpiry = 262144,
        LfsExpire = 524288,
        LfsCancelQueuedItem = 1048576,
        LfsResendCancelledItem = 2097152,
        LfsDeleteCancelledItem = 4194304,
        LfsRestoreCancelledItem = 8388608,
        AddSender = 16777216,
        RemoveSender = 33554432,
        TrustSender = 67108864,
        /// <summary>
        /// ReportMessage is bit 27, so all members together still fit in the default int underlying
        /// type.
        /// </summary>
        ReportMessage = 134217728
    }
}
