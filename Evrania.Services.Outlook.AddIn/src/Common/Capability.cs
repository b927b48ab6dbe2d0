using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// The capability paths the add-in module checks by name (the paths of CapabilityConstants).
    /// </summary>
    internal static class Capability
    {
        public const string Gateway_Transport = CapabilityConstants.ENABLE_GATEWAY_TRANSPORT;

        public const string GatewayTransportCCMV2 = CapabilityConstants.ENABLE_GATEWAY_TRANSPORT_CCM_V2;

        public const string Gateway_OnHoldItems_Personal = CapabilityConstants.ENABLE_GATEWAY_ONHOLDITEMS_PERSONAL;

        public const string Gateway_OnHoldItems_Moderated = CapabilityConstants.ENABLE_GATEWAY_ONHOLDITEMS_MODERATED;

        public const string Continuity_Mailbox_ReceivedItems = CapabilityConstants.ENABLE_CONTINUITY_MAILBOX_RECEIVEDITEMS;

        public const string Continuity_Mailbox_SentItems = CapabilityConstants.ENABLE_CONTINUITY_MAILBOX_SENTITEMS;

        public const string Application_LargeFileSend = CapabilityConstants.LARGEFILESHARE;
    }
}
