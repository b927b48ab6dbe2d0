/*
 * Runs the host interactively. It first attaches to the parent process's console and starts a
 * StandaloneHost. It then blocks reading keys until Q or q is pressed, and the end of the using
 * block disposes the host. While the host runs, a thread-pool timer animates a spinner at the end
 * of the console title. _titleLength fixes where the spinner goes, so each tick replaces only that
 * last character.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core;

namespace Evrania.Services.Windows.Service
{
    class ConsoleRunner
    {
        private const int ATTACH_PARENT_PROCESS = -1;

        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        Evrania.Logging.ILog _log = Common.LogFactory.GetLogger(typeof(ConsoleRunner));
        readonly string[] _animation = new string[] { "-", "\\", "|", "/" };
        Timer _animTimer;
        int _animIndex;
        int _titleLength;

        void AnimTick(object state)
        {
            try
            {
                // This wraps the index, so the spinner cycles through "-", "\", "|" and "/"
                // forever.
                if (_animIndex >= _animation.Length) _animIndex = 0;
                string animChar = _animation[_animIndex];
                // For example, "MSW :: Running " is 15 characters long, so each tick keeps those
                // 15 and appends one spinner character: "MSW :: Running -", then "MSW :: Running
                // \", and so on.
                string title = Console.Title.Substring(0, _titleLength) + animChar;
                Console.Title = title;
                _animIndex++;
            }
            catch { }
        }

        public void Run()
        {
            Console.Title = "MSW :: " + "Attaching...";
            // The value -1 asks the system for the console of the parent process.
            AttachConsole(ATTACH_PARENT_PROCESS);

            _log.Info("Console attached, starting standalone console host..");

            Console.Title = "MSW :: " + "Starting...";

            using (StandaloneHost host = new StandaloneHost(false))
            {
                try
                {
                    host.Start();
                }
                catch (Exception ex)
                {
                    _log.Fatal("fatal error starting cartman-server", ex);
                    // The exception is logged and then rethrown, so it still reaches the caller;
                    // the using block disposes the host on the way out.
                    throw;
                }

                _log.Info("Host started, press 'Q' to shutdown");

                Console.Title = "MSW :: " + "Running ";
                _titleLength = Console.Title.Length;
                // The first tick comes after 1000 ms and the next ones every 200 ms, so one full
                // spinner cycle takes 800 ms.
                _animTimer = new Timer(AnimTick, null, 1000, 200);

                bool exit = false;
                while (!exit)
                {
                    ConsoleKeyInfo key = Console.ReadKey();
                    char c = key.KeyChar;
                    if (c == 'Q' || c == 'q')
                    {
                        exit = true;
                    }
                    else
                    {
                        _log.Info("what?");
                    }
                }
                _log.Info("Shutting down...");
            }
            _animTimer.Dispose();
            _log.Info("Service stopped.");
        }
    }
}
