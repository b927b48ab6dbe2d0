namespace Evrania.Services.Windows.Core
{
    /// <summary>
    /// Constants of the service core. The log prefixes are the tags of
    /// <see cref="Evrania.Services.Windows.Interfaces.LogPrefix.Area"/> under the names the
    /// notification handlers use.
    /// </summary>
    internal static class Constants
    {
        public static class LogPrefix
        {
            public const string MswService = Evrania.Services.Windows.Interfaces.LogPrefix.Area.MswCall;

            public const string Continuity = Evrania.Services.Windows.Interfaces.LogPrefix.Area.Continuity;
        }
    }
}
