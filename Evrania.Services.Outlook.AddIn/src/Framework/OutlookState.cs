/*
 * Reports Exchange cache, connection and profile state for the wrapped profile. Every property
 * returns false when the profile is null, so a missing profile reads as offline and invalid.
 */
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.Framework;

namespace Evrania.Services.Outlook.AddIn.Framework
{
    public partial class OutlookState : IMailApplicationState
    {
        private readonly OutlookProfile _profile;

        public OutlookState(OutlookProfile profile)
        {
            _profile = profile;
        }

        public bool IsCachedMode => _profile != null && _profile.IsCachedExchangeMode;

        public bool IsConnected => _profile != null && _profile.IsExchangeOnline;

        /// <summary>
        /// Inverts the offline flag.
        /// </summary>
        public bool IsNetworkConnected => _profile != null && !_profile.IsExchangeNetworkOffline;

        public bool IsProfileValid => _profile != null && _profile.IsPadeaValid;
    }
}
