/*
 * Sets up the parent side of child-process logging. It takes a child Process that has not been
 * started and has both output streams redirected, and registers a ParentProcessPlugin in the
 * repository so the child's lines are logged there. The appender never writes events itself:
 * PreAppendCheck and FilterEvent return false, so events routed to it are discarded.
 * ActivateOptions adds the plugin and subscribes to the child's exit. When the child exits, the
 * appender closes itself, which shuts down and removes the plugin, and then removes itself from
 * the root logger by name.
 */
using System;
using System.Diagnostics;
using System.IO;
using log4net.Appender;
using log4net.Core;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Util;

namespace Evrania.Logging.log4netImpl.ProcessAppender
{
    internal class ParentProcessAppender : AppenderSkeleton
    {
        private static readonly Type DeclaringType = typeof(ParentProcessAppender);
        private readonly Process _child;
        private readonly ILoggerRepository _repository;
        private ParentProcessPlugin _parentPlugin;
        /// <summary>
        /// Decided once in the constructor; when false, ActivateOptions does nothing and no plugin
        /// is created.
        /// </summary>
        private readonly bool _validChildProcess;
        private readonly string _appenderName;

        public ParentProcessAppender(Process child, ILoggerRepository repository)
        {
            if (child == null)
                throw new ArgumentNullException("child");

            if (repository == null)
                throw new ArgumentNullException("repository");

            _child = child;
            _repository = repository;
            _parentPlugin = null;
            _validChildProcess = VerifyChildProcess();
            // The name is the child's executable file name, an underscore and a new GUID, for
            // example "tool.exe_" followed by the GUID text; for an invalid child the GUID part is
            // empty. The same name is the plugin's name and is used to remove this appender from
            // the root logger.
            _appenderName = string.Format("{0}_{1}", Path.GetFileName(child.StartInfo.FileName), _validChildProcess ? Guid.NewGuid().ToString() : string.Empty);
        }

        /// <summary>
        /// Output redirection requires UseShellExecute to be false and has to be configured before
        /// Start, so a child that is already running fails the check.
        /// </summary>
        private bool VerifyChildProcess()
        {
            if (_child.StartInfo.UseShellExecute)
            {
                LogLog.Warn(DeclaringType, "process logging will be disabled (UseShellExecute parameter needs to be false)");
                return false;
            }

            if (!_child.StartInfo.RedirectStandardOutput)
            {
                LogLog.Warn(DeclaringType, "process logging will be disabled (RedirectStandardOutput parameter needs to be true)");
                return false;
            }

            if (!_child.StartInfo.RedirectStandardError)
            {
                LogLog.Warn(DeclaringType, "process logging will be disabled (RedirectStandardError parameter needs to be true)");
                return false;
            }

            // IsRunning is false for a Process that has not been started, because reading its Id
            // throws InvalidOperationException.
            if (IsRunning(_child))
            {
                LogLog.Warn(DeclaringType, "process logging will be disabled (process already started)");
                return false;
            }

            return true;
        }

        public override void ActivateOptions()
        {
            // activate only if valid and not already activated
            if (!_validChildProcess || _parentPlugin != null)
                return;

            // enable raised events
            if (!_child.EnableRaisingEvents)
            {
                LogLog.Debug(DeclaringType, "setting child process EnableRaisingEvents to true");
                // The Exited event is raised only when EnableRaisingEvents is true, and the
                // shutdown in ChildOnExited depends on it.
                _child.EnableRaisingEvents = true;
            }

            // process exit callback
            _child.Exited += ChildOnExited;

            // create plugin and add to logger repository
            _parentPlugin = new ParentProcessPlugin(_child, _appenderName);
            // Adding the plugin to the PluginMap attaches it to the repository, and that attach
            // step subscribes the plugin to the child's output events.
            _repository.PluginMap.Add(_parentPlugin);
        }

        protected override void OnClose()
        {
            // There is nothing to undo when the appender was never activated or is already closed.
            if (_parentPlugin == null)
                return;

            // Unsubscribing first keeps a later exit event from running the close sequence against
            // a removed plugin.
            _child.Exited -= ChildOnExited;
            _parentPlugin.Shutdown();
            _repository.PluginMap.Remove(_parentPlugin);
            _parentPlugin = null;
        }

        /// <summary>
        /// Only acts when the repository is a log4net Hierarchy, because removing the appender by
        /// name needs the Hierarchy's Root logger.
        /// </summary>
        private void ChildOnExited(object sender, EventArgs eventArgs)
        {
            try
            {
                var repository = _repository as Hierarchy;
                if (repository != null)
                {
                    // wait until the redirected output has been read to the end
                    _child.WaitForExit();

                    // first close the appender to close the plugin
                    base.Close();

                    // then remove it from the logger
                    // note: this will cause the appender to be closed, but it's already closed
                    repository.Root.RemoveAppender(_appenderName);
                }

            }
            catch (Exception e)
            {
                // Any failure in the exit handler is logged as a warning and not rethrown.
                LogLog.Warn(DeclaringType, "failed to disable the process appender", e);
            }
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
        }

        /// <summary>
        /// Returning false makes AppenderSkeleton skip every event, so the empty Append overrides
        /// never receive any.
        /// </summary>
        protected override bool PreAppendCheck()
        {
            return false;
        }

        protected override bool FilterEvent(LoggingEvent loggingEvent)
        {
            return false;
        }

        private bool IsRunning(Process process)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has that id, and reading
                // Id on a Process that has not been started throws InvalidOperationException.
                Process.GetProcessById(process.Id);
            }
            catch (ArgumentException)
            {
                // ArgumentException to indicate that the process is not running
                return false;
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException to indicate that the process hasn't been started
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return _appenderName;
        }
    }
}
