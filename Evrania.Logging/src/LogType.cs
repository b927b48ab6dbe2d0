using System;

namespace Evrania.Logging
{
    /// <summary>
    /// Types of log handlers that are supported
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Log handler for file output
        /// </summary>
        File,

        /// <summary>
        /// Log handler for console output
        /// </summary>
        [Obsolete("Win32 API dependency prevents correct usage with NUnit. Use ManagedColoredConsole instead.")]
        ColoredConsole,

        /// <summary>
        /// Route log to external handler
        /// </summary>
        Routed,

        /// <summary>
        /// Log to debug window
        /// </summary>
        Trace,

        /// <summary>
        /// Log using the udp packet stream appender (obsolete)
        /// </summary>
        [Obsolete("UDP appenders not supported anymore")]
        Udp,

        /// <summary>
        /// Log using remote ipc appending to a remote logging manager
        /// </summary>
        Remote,

        /// <summary>
        /// Log process output using a synchronised pipe stream
        /// </summary>
        Process,

        /// <summary>
        /// Log to console display output in same window
        /// </summary>
        Console,

        /// <summary>
        /// Log to console with colours for message types
        /// </summary>
        ManagedColoredConsole,

        /// <summary>
        /// Rolling file log (the service's name for File)
        /// </summary>
        FileRoller = File,

        /// <summary>
        /// The add-in's log: traced to the debug output (the add-in's name for Trace)
        /// </summary>
        NLog = Trace,
    }
}
