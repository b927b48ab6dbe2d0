/*
 * Reads the UseFolderOffset app setting. A value bool.TryParse accepts, such as "false" in any
 * case, decides the result, while a missing or unparsable setting yields true.
 */
using System.Configuration;

namespace Evrania.Services.Outlook.Extension.Common
{
    internal class ConfigUtils
    {
        public static bool UseFolderOffset()
        {
            var settings = ConfigurationManager.AppSettings;
            var useFolderOffsetStr = settings["UseFolderOffset"];
            var enabled = false;
            if (bool.TryParse(useFolderOffsetStr, out enabled))
            {
                return enabled;
            }
            // Defaults to enabled.
            return true;
        }
    }
}
