namespace Evrania.Services.Windows.Interfaces
{
    /// <summary>
    /// The <see cref="LogPrefix.Area"/> tags under the short names the authenticator (027) and the
    /// add-in's callback binding (022) log with.
    /// </summary>
    public static class LogTag
    {
        public const string AUTH = LogPrefix.Area.Authentication;

        public const string Continuity = LogPrefix.Area.Continuity;

        public const string Host = LogPrefix.Area.Host;
    }
}
