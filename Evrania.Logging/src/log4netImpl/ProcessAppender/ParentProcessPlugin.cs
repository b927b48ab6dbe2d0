/*
 * Turns a child process's redirected output into log events in the attached repository. Attach
 * subscribes to the child's standard output and error streams. Each stdout line that decodes as a
 * ProcessLogSink carrying the child's process id is logged as the original event. Each non-empty
 * stderr line is logged as an Error event under a logger named after the child's executable.
 * Shutdown unsubscribes both handlers before the base detach.
 */
using System;
using System.Diagnostics;
using System.IO;
using log4net.Core;
using log4net.Plugin;
using log4net.Repository;

namespace Evrania.Logging.log4netImpl.ProcessAppender
{
    internal class ParentProcessPlugin : PluginSkeleton
    {
        private readonly Process _child;
        private readonly string _childProcessName;

        public ParentProcessPlugin(Process child, string name)
            : base(name)
        {
            if (child == null)
                throw new ArgumentNullException("child");

            _child = child;
            // The executable file name, such as "tool.exe", becomes the logger name for the
            // child's stderr lines.
            _childProcessName = Path.GetFileName(child.StartInfo.FileName);
        }

        public override void Attach(ILoggerRepository repository)
        {
            base.Attach(repository);

            // set callbacks for reading output
            _child.OutputDataReceived += ChildOnOutputDataReceived;
            _child.ErrorDataReceived += ChildOnErrorDataReceived;
        }

        private void ChildOnErrorDataReceived(object sender, DataReceivedEventArgs dataReceivedEventArgs)
        {
            // has content and repository is still valid
            if (string.IsNullOrEmpty(dataReceivedEventArgs.Data) || LoggerRepository == null)
                return;

            // log as an error
            var logEvent = new LoggingEvent(typeof(Process), LoggerRepository, _childProcessName, Level.Error, dataReceivedEventArgs.Data, null);
            // Every stderr line is logged at Error level, whatever its content.
            LoggerRepository.Log(logEvent);
        }

        private void ChildOnOutputDataReceived(object sender, DataReceivedEventArgs dataReceivedEventArgs)
        {
            // expect this for normal logging
            ProcessLogSink logSink;
            // Lines that are not encoded sinks, such as plain console text or an end-of-stream
            // null, fail TryParse and are dropped. The id check also discards sinks stamped with a
            // different process id.
            if (LoggerRepository != null && ProcessLogSink.TryParse(dataReceivedEventArgs.Data, out logSink) && logSink.ProcessId == _child.Id)
            {
                LoggerRepository.Log(logSink.Log);
            }
        }

        public override void Shutdown()
        {
            _child.OutputDataReceived -= ChildOnOutputDataReceived;
            _child.ErrorDataReceived -= ChildOnErrorDataReceived;

            base.Shutdown();
        }
    }
}
