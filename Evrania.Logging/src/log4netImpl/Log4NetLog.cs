/*
 * Adapts a log4net logger to the library's ILog. Each level method first checks that its level is
 * enabled, then SmartLog turns a format string and arguments into a call on the matching log4net
 * method. Arguments go through ParameterHelper first. A trailing Exception argument is split off
 * and passed to log4net as the exception, and the rest are formatted with a custom format
 * provider. The Level property works on the default repository's root level, not on this logger's
 * own level.
 */
using System;
using Evrania.Logging.Application;
using IFormatProvider = System.IFormatProvider;
using Exception = System.Exception;

namespace Evrania.Logging.log4netImpl
{
    /// <summary>
    /// Implementation of ILog comployting with log4net
    /// </summary>
    class Log4NetLog : ILog
    {
        /// <summary>
        /// Matches log4net's (object, Exception) overloads, so method groups such as _log.Debug
        /// bind to it directly.
        /// </summary>
        private delegate void ExceptionLogMethod(object message, Exception exception);
        /// <summary>
        /// The lambdas in the level methods, m =&gt; _log.Debug(m), pick log4net's single-object
        /// overload for this shape.
        /// </summary>
        private delegate void RegularLogMethod(string message);


        private readonly log4net.ILog _log;

        /// <summary>
        /// Format provider used when formatting log lines.
        /// </summary>
        private static readonly IFormatProvider CustomFormatProvider = new LogStringFormatProvider();


        public Log4NetLog(log4net.ILog log)
        {
            // Rejecting null here lets every other member use _log without checks.
            if (log == null) throw new ArgumentNullException();
            _log = log;
        }

        /// <summary>
        /// Example: format "x={0}" with (5, ex) logs "x=5" with ex; with (ex) alone the format is
        /// logged verbatim with ex; with no arguments the format is logged as is, so its braces are
        /// never parsed.
        /// </summary>
        private static void SmartLog(ExceptionLogMethod exceptionLogMethod, RegularLogMethod regularLogMethod, string format, object[] rawParameters)
        {
            var parameters = ParameterHelper.TransformParameters(rawParameters);
            // A null or empty transformed array takes the else branch and skips string.Format
            // entirely.
            if (parameters != null && parameters.Length > 0)
            {
                var last = parameters[parameters.Length - 1];
                var message = (last as Exception);
                if (message == null)
                {
                    //ordinary log message
                    try
                    {
                        var line = string.Format(CustomFormatProvider, format, parameters);
                        regularLogMethod(line);
                    }
                    catch (FormatException)
                    {
                        // A mismatched format still produces a line: a fixed text that contains
                        // the raw format.
                        regularLogMethod("cannot print, incorrect log line format[" + format + "]");
                    }
                }
                else
                {
                    //its an exception
                    var exception = (Exception)last;
                    // When the exception is the only argument, string.Format is not called, so
                    // braces in the format need no escaping.
                    if (parameters.Length == 1)
                    {
                        exceptionLogMethod(format, exception);
                    }
                    else
                    {
                        // The trailing exception is dropped from the arguments, so placeholders
                        // index only the remaining values.
                        var args = new object[parameters.Length - 1];
                        Array.Copy(parameters, args, parameters.Length - 1);
                        try
                        {
                            var line = string.Format(CustomFormatProvider, format, args);
                            exceptionLogMethod(line, exception);                            
                        }
                        catch (FormatException)
                        {
                            // On a format failure in this branch only the fallback text is
                            // written, through the regular method, and the exception object is not
                            // logged.
                            regularLogMethod("cannot print, incorrect log line format[" + format + "]");
                        }
                    }
                }
            }
            else
            {
                //nothing to format
                regularLogMethod(format);
            }
        }

        public void Debug(string format, params object[] args)
        {
            // The enabled check comes first, so disabled levels skip parameter transformation and
            // formatting.
            if (_log.IsDebugEnabled)
                SmartLog(_log.Debug, m => _log.Debug(m), format, args);
        }

        public void Error(string format, params object[] args)
        {
            if (_log.IsErrorEnabled)
                SmartLog(_log.Error, m => _log.Error(m), format, args);
        }

        public void Fatal(string format, params object[] args)
        {
            if (_log.IsFatalEnabled)
                SmartLog(_log.Fatal, m => _log.Fatal(m), format, args);
        }

        public void Info(string format, params object[] args)
        {
            if (_log.IsInfoEnabled)
                SmartLog(_log.Info, m => _log.Info(m), format, args);
        }

        public void Warn(string format, params object[] args)
        {
            if (_log.IsWarnEnabled)
                SmartLog(_log.Warn, m => _log.Warn(m), format, args);
        }

        public void Log(LogLevel level, string format, params object[] args)
        {
            switch (level)
            {
                // All is logged at Debug; None and any unlisted value match no case and log
                // nothing.
                case LogLevel.All:
                case LogLevel.Debug:
                    Debug(format, args);
                    break;
                case LogLevel.Error:
                    Error(format, args);
                    break;
                case LogLevel.Fatal:
                    Fatal(format, args);
                    break;
                case LogLevel.Info:
                    Info(format, args);
                    break;
                case LogLevel.Warn:
                    Warn(format, args);
                    break;
            }
        }

        public bool IsDebugEnabled
        {
            
            get { return _log.IsDebugEnabled; }
        }

        public bool IsErrorEnabled
        {
            get { return _log.IsErrorEnabled; }
        }

        public bool IsFatalEnabled
        {
            get { return _log.IsFatalEnabled; }
        }

        public bool IsInfoEnabled
        {
            get { return _log.IsInfoEnabled; }
        }

        public bool IsWarnEnabled
        {
            get { return _log.IsWarnEnabled; }
        }

        public LogLevel Level
        {
            get
            {
                // If the repository is not a log4net Hierarchy the getter returns None.
                var hierarchy = log4net.LogManager.GetRepository() as log4net.Repository.Hierarchy.Hierarchy;
                if (hierarchy != null)
                {
                    return Log4NetConvert.ToLevel(hierarchy.Root.Level);
                }
                return LogLevel.None;
            }
            set
            {
                var hierarchy = log4net.LogManager.GetRepository() as log4net.Repository.Hierarchy.Hierarchy;
                if (hierarchy != null)
                {
                    // Changing the root level affects every logger that inherits its level, not
                    // just this one.
                    hierarchy.Root.Level = Log4NetConvert.FromLevel(value);
                }
            }
        }
    }
}
