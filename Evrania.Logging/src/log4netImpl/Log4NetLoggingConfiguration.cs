/*
 * Configures logging at runtime on the default log4net Hierarchy. Each LogType is represented by a
 * root appender whose name is the enum name. Enable drops any existing one, builds a new appender
 * from positional untyped extra arguments and attaches it. The selected LogFormat chooses the
 * layout pattern for appenders created afterwards, while UDP always uses its own pattern. Named
 * parameters are stored in log4net's per-thread context properties and reach log lines through %X
 * pattern entries, and file log locations are also passed to a FileLogCleaner together with an age
 * policy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Util;
using Evrania.Logging.Application;
using Evrania.Logging.log4netImpl.RemoteIpc;
using Evrania.Logging.Model;


namespace Evrania.Logging.log4netImpl
{
    class Log4NetLoggingConfiguration : ILoggingConfiguration
    {        
        /// <summary>
        /// %5level pads the level name to five characters, and %logger{1} prints only the last
        /// segment of the logger name.
        /// </summary>
        const string DefaultLinePattern = "%date{dd-MM-yyyy HH:mm:ss,fff} %5level [%2thread] %message (%logger{1})%n";//this is an equivalent of legacyformat
        /// <summary>
        /// %X{extra} prints the per-thread "extra" property that LogExtensions.AddExtraParameter
        /// sets through AddParameter.
        /// </summary>
        const string DefaultWithExtraLinePattern = "%date{dd-MM-yyyy HH:mm:ss,fff} %5level [%2thread] [%X{extra}] %message (%logger{1})%n";
        /// <summary>
        /// The columns come from the per-thread properties aCode to eCode that McLogConfiguration
        /// sets; unset ones print log4net's null text, which the static constructor makes empty.
        /// </summary>
        const string EvraniaLinePattern = "%5level|%d{dd-MM-yyyy HH:mm:ss,fff}|%2thread|%X{bCode}|%X{cCode}|%X{dCode}|%X{aCode}|%X{eCode}|%logger{1}|%m%n";
        /// <summary>
        /// Has no newline and uses ';' and '|' separators, which is the shape
        /// UdpListener.ParseChunk splits apart.
        /// </summary>
        const string UdpAppenderLinePattern = "%thread;%logger;%level|%message";
        const string ModernMiniPattern = "%5level|%d{ddMMyyyy HH:mm:ss,fff}|%2thread|%X{extra}|%logger{1}|%m%n";
        /// <summary>
        /// Holds the Legacy pattern until LogFormat is assigned.
        /// </summary>
        private string _linePattern = DefaultLinePattern;
        private LogFormat _format;
        /// <summary>
        /// Receives the locations of file logs and the age policy; see AddLogFilesManagementRoot
        /// and SetMaxFileAge.
        /// </summary>
        private readonly FileLogCleaner _cleaner = new FileLogCleaner();

        /// <summary>
        /// Initializes statics, sets log4net empty texts to be empty strings
        /// </summary>
        static Log4NetLoggingConfiguration()
        {
            // With empty null and not-available texts, an unset context property adds nothing
            // between its separators instead of log4net's default placeholder text.
            log4net.Util.SystemInfo.NullText = String.Empty;
            log4net.Util.SystemInfo.NotAvailableText = String.Empty;
        }

        /// <summary>
        /// Members below assume that the default repository is a log4net Hierarchy; for any other
        /// repository type the cast yields null.
        /// </summary>
        private static Hierarchy Hierarchy { get { return log4net.LogManager.GetRepository() as Hierarchy; } }

        public ILogManager GetLogManager()
        {
            return new Log4NetLogManager();
        }

        public bool IsEnabled(LogType lt)
        {
            var name = lt.ToString();
            // Appenders are matched by name only, across the appenders that the hierarchy reports.
            foreach (var appender in Hierarchy.GetAppenders())
            {
                if (appender.Name == name)
                    return true;
            }
            return false;
        }
        public void Enable(LogType lt, params object[] extra)
        {
            // Re-enabling replaces the old appender, so a second Enable for File with a new path
            // closes the first file appender before the new one is added.
            if (IsEnabled(lt))
                Disable(lt);
            var appender = CreateAppender(lt, extra);                        
            Hierarchy.Root.AddAppender(appender);
            Hierarchy.Configured = true;//workaround for a unexplained bug...
        }
        public void Disable(LogType lt)
        {
            if (IsEnabled(lt))
            {
                // RemoveAppender by name detaches the appender only from the root logger.
                var app = Hierarchy.Root.RemoveAppender(lt.ToString());
                if (app != null)
                {
                    // Closing releases what the appender holds, such as an open log file.
                    app.Close();
                }
                Hierarchy.Configured = true;//workaround for a unexplained bug...
            }                
        }

        public LogType[] GetEnabled()
        {
            var appenders = Hierarchy.GetAppenders();
            var list = new List<LogType>();
            foreach (var appender in appenders)
            {
                try
                {
                    // The parse ignores case; appenders whose names match no LogType are skipped
                    // rather than failing the call.
                    var logType = (LogType)Enum.Parse(typeof (LogType), appender.Name, true);
                    list.Add(logType);
                }
                catch (ArgumentException)
                {
                    continue;
                }
            }
            return list.ToArray();
        }

        public LogLevel RootLogLevel
        {
            get { return Log4NetConvert.ToLevel(Hierarchy.Root.Level); }
            set { Hierarchy.Root.Level = Log4NetConvert.FromLevel(value); }
        }

        public void AddParameter(string name, string value)
        {
            // Because ThreadContext properties are per thread, a value appears only in lines
            // logged from the thread that set it.
            ThreadContext.Properties[name] = value;
        }

        public string GetParameter(string name)
        {
            var parameter = ThreadContext.Properties[name];
            // Non-string values are returned through ToString, and a name that was never set
            // yields null.
            return parameter != null ? parameter.ToString() : null;
        }

        public Evrania.Logging.Model.LogFormat LogFormat
        {
            get { return _format; }
            set
            {
                _format = value;
                // The pattern is read in CreateAppender, so a new format applies only to log types
                // enabled afterwards; values not listed keep the previous pattern.
                switch (_format)
                {
                    case LogFormat.Legacy:
                        _linePattern = DefaultLinePattern;
                        break;
                    case LogFormat.LegacyExtra:
                        _linePattern = DefaultWithExtraLinePattern;
                        break;
                    case LogFormat.Evrania:
                        _linePattern = EvraniaLinePattern;
                        break;
                    case LogFormat.ModernMini:
                        _linePattern = ModernMiniPattern;
                        break;
                }
            }
        }

        public void AddLogFilesManagementRoot(string fullPath)
        {
            _cleaner.AddRootFromDirectory(fullPath);
        }

        public void SetMaxFileAge(TimeSpan maxAge, FileAgePolicy agePolicy)
        {
            // Only passes the age and policy on; the cleaner's behaviour decides which files are
            // affected.
            _cleaner.SetPolicy(maxAge, agePolicy);
        }

        public event Action<FileInfo> CleanerCallback
        {
            add { _cleaner.FileCallback += value; }
            remove { _cleaner.FileCallback -= value; }
        }

        private IAppender CreateAppender(LogType logType, object[] extra)
        {
            IAppender appender;
            switch (logType)
            {
                case LogType.File:
                    // File extras are positional: path (string), max size (long), max backups
                    // (int), date pattern (string), append (bool); only the path is required.
                    if (extra == null || extra.Length == 0 || !(extra[0] is string))
                        throw new ArgumentException("File log requires at least full path to the file");

                    //extract
                    var fileName = extra[0] as string;
                    // The type tests are exact, so a size passed as an int, such as 1000 rather
                    // than 1000L, falls back to -1, and -1 becomes long.MaxValue below, which
                    // leaves the size unlimited.
                    var maxFileSize = extra.Length > 1 && extra[1] is long ? (long)extra[1] : -1;
                    var maxBackup = extra.Length > 2 && extra[2] is int ? (int)extra[2] : -1;
                    var dateRoll = extra.Length > 3 && extra[3] is string ? (string)extra[3] : null;
                    // Append defaults to true when there is no fifth entry; EnableSizedRollingLog
                    // and the obsolete EnableRollingLog pass only four extras.
                    var append = extra.Length > 4 && extra[4] is bool ? (bool)extra[4] : true;


                    // Passes the file path to the cleaner so that its location is included in the
                    // file management.
                    _cleaner.AddRootFromFile(fileName);
                    // PreserveLogFileNameExtension keeps the extension at the end of rolled file
                    // names, and a Threshold of All leaves filtering to the logger levels.
                    var rfa = new ExtendedRollingFileAppender
                    {
                        //behavior
                        File = fileName,
                        Threshold = Level.All,
                        PreserveLogFileNameExtension = true,
                        //default settings
                        MaxFileSize = maxFileSize == -1 ? long.MaxValue : maxFileSize,
                    };
                    // When the value is -1, log4net's own default backup count is kept.
                    if (maxBackup != -1)
                    {
                        rfa.MaxSizeRollBackups = maxBackup;
                    }
                    // A date pattern switches to non-static names, so the date part becomes part
                    // of the file name; without one the name stays fixed and only size rolling
                    // applies.
                    if (dateRoll != null)
                    {
                        rfa.DatePattern = dateRoll;
                        rfa.StaticLogFileName = false;
                    }
                    else
                        rfa.StaticLogFileName = true;
                    rfa.AppendToFile = append;
                    appender = rfa;
                    break;
                // This variant uses log4net's console colour flags, with HighIntensity for
                // brighter text; the managed variant below uses System.ConsoleColor.
                case LogType.ColoredConsole:
                    var cca = new ColoredConsoleAppender();
                    cca.AddMapping(new ColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Error,
                            ForeColor = ColoredConsoleAppender.Colors.Red | ColoredConsoleAppender.Colors.HighIntensity
                        });
                    cca.AddMapping(new ColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Fatal,
                            BackColor = ColoredConsoleAppender.Colors.White,
                            ForeColor = ColoredConsoleAppender.Colors.Red | ColoredConsoleAppender.Colors.HighIntensity
                        });
                    cca.AddMapping(new ColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Debug,
                            ForeColor = ColoredConsoleAppender.Colors.Cyan | ColoredConsoleAppender.Colors.HighIntensity
                        });
                    cca.AddMapping(new ColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Info,
                            ForeColor = ColoredConsoleAppender.Colors.Green | ColoredConsoleAppender.Colors.HighIntensity
                        });
                    cca.AddMapping(new ColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Warn,
                            ForeColor = ColoredConsoleAppender.Colors.Yellow
                        });
                    appender = cca;
                    break;
                case LogType.ManagedColoredConsole:
                    var cca2 = new ManagedColoredConsoleAppender();
                    cca2.AddMapping(new ManagedColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Error,
                            ForeColor = System.ConsoleColor.Red
                        });
                    cca2.AddMapping(new ManagedColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Fatal,
                            BackColor = System.ConsoleColor.White,
                            ForeColor = System.ConsoleColor.Red
                        });
                    cca2.AddMapping(new ManagedColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Debug,
                            ForeColor = System.ConsoleColor.Cyan
                        });
                    cca2.AddMapping(new ManagedColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Info,
                            ForeColor = System.ConsoleColor.Green
                        });
                    cca2.AddMapping(new ManagedColoredConsoleAppender.LevelColors
                        {
                            Level = Level.Warn,
                            ForeColor = System.ConsoleColor.Yellow
                        });
                    appender = cca2;
                    break;
                case LogType.Console:
                    appender = new ConsoleAppender();
                    break;
                case LogType.Routed:
                    appender = new RoutedAppender();
                    break;
                case LogType.Trace:
                    appender = new MiniTraceAppender();
                    break;
                // Unlike File, the first extra here is an int port; when it is absent or not an
                // int, 3249 is used, which is UdpListener's default.
                case LogType.Udp:
                    appender = new UdpAppender
                              {
                                  RemoteAddress = IPAddress.Loopback,
                                  RemotePort = extra.Length == 0 || !(extra[0] is int) ? 3249 : (int)extra[0],
                              };
                    break;
                // Remote requires exactly (bool, Guid): true builds the server appender, which is
                // given this Hierarchy, and false builds the client appender; both use the same
                // sink name.
                case LogType.Remote:
                    if (extra == null || extra.Length != 2)
                        throw new ArgumentException("2 extra parameters required");
                    if (!(extra[0] is bool))
                        throw new ArgumentException("first parameters must be of type " + typeof(bool).FullName);
                    if (!(extra[1] is Guid))
                        throw new ArgumentException("second parameter must be of type " + typeof(Guid).FullName);

                    var sink = (bool)extra[0];
                    var guid = (Guid)extra[1];
                    appender = sink ? (IAppender)new RemoteIpcServerAppender(guid, RemoteIpcAppenderSink.RemoteSinkName, Hierarchy) : new RemoteIpcClientAppender(guid, RemoteIpcAppenderSink.RemoteSinkName);
                    break;
                // Process requires exactly (Process, bool): false builds the child appender, and
                // true builds the parent appender, which is also given this Hierarchy.
                case LogType.Process:
                    if (extra == null || extra.Length != 2)
                        throw new ArgumentException("two extra parameters are required");
                    if (!(extra[0] is System.Diagnostics.Process))
                        throw new ArgumentException("first parameters must be of type " + typeof (System.Diagnostics.Process).FullName);
                    if (!(extra[1] is bool))
                        throw new ArgumentException("second parameter must be of type " + typeof (bool).FullName);

                    var process = (System.Diagnostics.Process)extra[0];
                    appender = !(bool)extra[1] ? (IAppender)new ProcessAppender.ChildProcessAppender(process) : new ProcessAppender.ParentProcessAppender(process, Hierarchy);
                    break;
                default:
                    // An unhandled type returns null and skips the naming and layout step below.
                    appender = null;
                    break;
            }
            if (appender != null)
            {
                // IsEnabled, Disable and GetEnabled later find the appender by this name.
                appender.Name = logType.ToString();                
                var pl = new PatternLayout();
                if (appender is UdpAppender)
                {
                    pl.ConversionPattern = UdpAppenderLinePattern;
                }
                else
                {
                    pl.ConversionPattern = _linePattern;
                }
                
                ((AppenderSkeleton)appender).Layout = pl;
                // The layout is activated first so that its pattern is parsed before the appender
                // applies its own settings, such as opening the file for File.
                pl.ActivateOptions();
                ((IOptionHandler)appender).ActivateOptions();
            }
            return appender;
        }
    }
}
