using System;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// The sort order the user gave the archive folders, kept as a setting of the local service: loaded once the
    /// service agent is up, written back when the mail client shuts down.
    /// </summary>
    internal sealed class ArchiveFoldersSortMapping
    {
        private const string SettingName = "ArchiveFoldersSortMapping";

        private static readonly ILog _log = Log.Default.GetLogger<ArchiveFoldersSortMapping>();

        public static ArchiveFoldersSortMapping Instance { get; } = new ArchiveFoldersSortMapping();

        private bool _loaded;

        private ArchiveFoldersSortMapping()
        {
        }

        /// <summary>The mapping as the service keeps it; null until loaded or when the service holds none.</summary>
        public string Mapping { get; set; }

        public void Load()
        {
            try
            {
                if (ServiceAgent.IsInitialised)
                {
                    Mapping = ServiceAgent.Instance.GetSetting(SettingName, null);
                    _loaded = true;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to load the archive folders sort mapping.", ex);
                }
            }
        }

        /// <summary>
        /// Writes the mapping back; nothing is written when it was never loaded, so a mapping the service holds is
        /// not overwritten by an empty one.
        /// </summary>
        public void Save()
        {
            try
            {
                if (_loaded && ServiceAgent.IsInitialised && Mapping != null)
                {
                    ServiceAgent.Instance.SetSetting(SettingName, Mapping);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to save the archive folders sort mapping.", ex);
                }
            }
        }
    }
}
