/*
 * Runs inside a child process and sends each log event to the parent through standard output. Each
 * event is fixed, wrapped together with the current process id in a ProcessLogSink, base64-encoded
 * and written as one line, which the parent-side plugin reads back from the redirected output.
 * ActivateOptions must run first to open the writer; until it succeeds, events are dropped.
 */
using System;
using System.Diagnostics;
using System.IO;
using log4net.Appender;
using log4net.Core;
using log4net.Util;

namespace Evrania.Logging.log4netImpl.ProcessAppender
{
    internal class ChildProcessAppender : AppenderSkeleton
    {
        private static readonly Type DeclaringType = typeof(ChildProcessAppender);
        private readonly Process _current;
        private StreamWriter _outputWriter;

        public ChildProcessAppender(Process current)
        {
            if (current == null)
                throw new ArgumentNullException("current");

            _current = current;
        }

        public override void ActivateOptions()
        {
            base.ActivateOptions();

            try
            {
                // AutoFlush pushes each line to the parent as soon as it is written instead of
                // holding it in the buffer.
                _outputWriter = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
            }
            catch (Exception e)
            {
                LogLog.Warn(DeclaringType, "failed to activate the process appender", e);
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            if (_outputWriter == null || loggingEvent == null)
                return;

            // avoid circular logging
            if (!string.IsNullOrEmpty(loggingEvent.LoggerName) && loggingEvent.LoggerName.StartsWith(DeclaringType.Name, StringComparison.InvariantCultureIgnoreCase))
                return;

            try
            {
                // FixFlags.All makes the event capture its volatile data now, so the serialised
                // copy carries the message, thread and properties.
                loggingEvent.Fix = FixFlags.All;
                var logSink = new ProcessLogSink(_current.Id, loggingEvent);
                _outputWriter.Write(logSink.Encode());
                // The newline ends the record, so the parent receives each event as one output
                // line.
                _outputWriter.WriteLine();
            }
            catch (Exception e)
            {
                LogLog.Debug(DeclaringType, "failed to sync log message", e);
            }
        }
    }
}
