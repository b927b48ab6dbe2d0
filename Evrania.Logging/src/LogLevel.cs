namespace Evrania.Logging
{
    /// <summary>
    /// Level to log at
    /// </summary>
    public enum LogLevel
    {
        None,
        All,
        Debug,
        Error,
        Fatal,
        Info,
        Warn,

        // The customisation tool's names for the same levels
        NONE = None,
        ERROR = Error,
        INFO = Info,
        DEBUG = Debug,
    }
}
