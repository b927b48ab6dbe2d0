using System;

namespace Evrania.Logging.Model
{
    /// <summary>
    /// Define the application log format
    /// </summary>
    public enum LogFormat
    {
        /// <summary>
        /// Uses the "Legacy o. Original" log format that was supported in the 1.x version of Evrania.Logging
        /// </summary>
        Legacy,

        /// <summary>
        /// Uses the legacy Evrania log format for existing Evrania C# products
        /// </summary>
        [Obsolete]
        Evrania,

        /// <summary>
        /// Uses a compact legacy Evrania log format.
        /// </summary>
        ModernMini,

        /// <summary>
        /// Uses a legacy Evrania log format, with extra custom attributes
        /// </summary>
        LegacyExtra,

        /// <summary>
        /// Legacy format with the user name as its extra attribute (see LogExtensions.AddExtraParameter)
        /// </summary>
        WithUserName = LegacyExtra,
    }
}
