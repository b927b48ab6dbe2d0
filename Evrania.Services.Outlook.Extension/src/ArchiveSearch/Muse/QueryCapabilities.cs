using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Whether archive search and archive folders are open to the user; resolved again each time the capabilities
    /// change, read anywhere through <see cref="Instance"/>.
    /// </summary>
    public sealed class QueryCapabilities
    {
        public static QueryCapabilities Instance { get; } = new QueryCapabilities();

        private QueryCapabilities()
        {
        }

        public bool IsArchiveSearchEnabled { get; private set; }

        public bool IsArchiveFoldersEnabled { get; private set; }

        public void ResolveCapabilities(ExtensionCapabilities caps)
        {
            if (caps == null)
            {
                caps = ExtensionCapabilities.Empty;
            }

            IsArchiveSearchEnabled = caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_ARCHIVE_SEARCH);
            IsArchiveFoldersEnabled = caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_ARCHIVE_FOLDERS);
        }
    }
}
