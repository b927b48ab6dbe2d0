using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// The search features the add-in module shows, from the capabilities: quick search and the smart search panel
    /// of the main window each need their capability and every level above it (Archive, Archive.Search).
    /// </summary>
    internal static class ExtensionCapabilitiesHelpers
    {
        public static bool IsQuickSearchEnabled(ExtensionCapabilities caps)
        {
            return caps != null && caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_ARCHIVE_SEARCH_QUICK);
        }

        public static bool IsSmartSearchPanelEnabled(ExtensionCapabilities caps)
        {
            return caps != null && caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_ARCHIVE_SEARCH_SMART);
        }
    }
}
