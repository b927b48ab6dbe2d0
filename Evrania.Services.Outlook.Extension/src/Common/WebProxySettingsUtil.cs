using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.Common
{
    public static class WebProxySettingsUtil
    {
        /// <summary>
        /// True when the settings name neither a proxy host nor a user.
        /// </summary>
        public static bool IsEmpty(WebProxySettings settings)
        {
            return settings == null || (string.IsNullOrWhiteSpace(settings.Address) && string.IsNullOrWhiteSpace(settings.Username));
        }
    }
}
