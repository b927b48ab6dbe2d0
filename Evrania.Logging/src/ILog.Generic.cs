namespace Evrania.Logging
{
    /// <summary>
    /// Log named for the type T (the logger name is T's full name)
    /// </summary>
    /// <typeparam name="T">Type the log is created for</typeparam>
    public interface ILog<T> : ILog
    {
    }
}
