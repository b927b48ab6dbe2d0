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
    }
}
