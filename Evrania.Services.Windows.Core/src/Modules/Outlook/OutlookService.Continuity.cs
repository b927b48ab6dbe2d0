namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using Evrania.Services.Windows.Core.Modules.Outlook.Continuity;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Model.Configuration;

    /// <summary>
    /// Continuity: the session's <see cref="ContinuityModule"/>, started at sign-in when the
    /// account's capabilities enable continuity, and the smash store it checks duplicates against.
    /// </summary>
    internal partial class OutlookService
    {
        public ContinuitySettings GetContinuitySettings()
        {
            var continuity = _continuity;
            if (continuity != null)
            {
                return continuity.Settings;
            }

            return SettingsReader.ReadSettings(new CapabilitiesContainer(_msoService.Capabilities ?? new ClientCapability[0]), Config);
        }

        /// <summary>
        /// Enters or leaves continuity at the user's request and returns whether the session is
        /// now in continuity; false when continuity is not running for the session.
        /// </summary>
        public bool ToggleContinuityActive(bool active)
        {
            var continuity = _continuity;
            if (continuity == null)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: ToggleContinuityActive, continuity is not running for this session.", "CONT");
                return false;
            }

            continuity.Active = active;
            return continuity.Active;
        }

        public void ToggleExchangeOnline(bool isOnline)
        {
            var continuity = _continuity;
            if (continuity != null)
            {
                continuity.NotifyExchangeOnline(isOnline);
            }
        }

        public void WorkOfflineChanged(bool online)
        {
            var continuity = _continuity;
            if (continuity != null)
            {
                continuity.WorkOfflineChanged(online);
            }
        }

        public SmashInfo GetSmashInfo(string smash)
        {
            return _persistence.GetSmashInfo(SessionId, smash);
        }

        /// <summary>
        /// The add-in's answer to the continuity module's InitiateSmashCollection; the smashes are
        /// stored and the online inbox monitor may proceed.
        /// </summary>
        public void NotifySmashCollectionComplete(string[] smashesCollected)
        {
            var continuity = _continuity;
            if (continuity != null)
            {
                continuity.FinishSmashCollection(smashesCollected);
            }
        }
    }
}
