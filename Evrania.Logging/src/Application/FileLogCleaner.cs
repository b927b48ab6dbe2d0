/*
 * Deletes old log files under a set of registered directories on a timer. Directories are added by
 * path, or by a log file's path, and kept in a case-insensitive set. SetPolicy starts a
 * thread-pool timer that runs Tick at once and then every five minutes. Each tick copies the
 * directory list under the lock, walks every file matching *.log* in each directory and its
 * subdirectories, hands each file to any subscribed callback, and deletes it when the chosen
 * timestamp is older than the maximum age. Failures go to log4net's internal log and are not
 * thrown, so one bad directory or file does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net.Util;
using Evrania.Logging.Model;

namespace Evrania.Logging.Application
{
    internal class FileLogCleaner : IDisposable
    {
        private FileAgePolicy _agePolicy = FileAgePolicy.CreationTime;
        private TimeSpan _maxAge = TimeSpan.Zero;
        /// <summary>
        /// Keyed by path with a case-insensitive comparer, so "C:\Logs" and "c:\logs" count as one
        /// root; only the keys are ever read.
        /// </summary>
        private readonly Dictionary<string, string> _roots = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Guards _roots and _fileCallback, which are touched both from caller threads and from the
        /// timer's thread-pool callback.
        /// </summary>
        private readonly object _locker = new object();

        private System.Threading.Timer _timer;
        private Action<FileInfo> _fileCallback;

        public event Action<FileInfo> FileCallback
        {
            add
            {
                lock (_locker)
                    _fileCallback += value;
            }
            remove
            {
                lock (_locker)
                    _fileCallback -= value;
            }
        }

        private void Tick(object state)
        {
            List<string> roots;
            lock (_locker)
            {
                // The copy is taken under the lock so roots can be added during a scan without
                // breaking the enumeration; it is null when no roots exist, and then the scan is
                // skipped.
                roots = _roots.Count > 0 ? new List<string>(_roots.Keys) : null;
            }

            if (roots != null)
            {
                foreach (var root in roots)
                {
                    try
                    {
                        CleanupDir(root);
                    }
                    catch (Exception e)
                    {
                        // Catching per root keeps one failing directory from aborting the scan of
                        // the remaining ones.
                        LogLog.Error(typeof(FileLogCleaner), string.Format("failed to clean up {0}", root), e);
                    }
                }
            }
        }

        private void CleanupDir(string root)
        {
            Action<FileInfo> fileCallback;
            lock (_locker)
            {
                // The delegate is read once under the lock, so every file in this scan sees the
                // same subscribers even if handlers are added or removed meanwhile.
                fileCallback = _fileCallback;
            }

            // One UTC reference instant for the whole scan, so every file is compared against the
            // same time, in the same UTC basis as the file times read below.
            var start = DateTime.UtcNow;
            if (Directory.Exists(root))
            {
                // The pattern also matches rolled names such as "app.log.1", and the search
                // descends into subdirectories.
                foreach (var file in Directory.GetFiles(root, "*.log*", SearchOption.AllDirectories))
                {
                    var fi = new FileInfo(file);

                    try
                    {
                        if (fileCallback != null)
                            fileCallback(fi);
                    }
                    catch (Exception e)
                    {
                        // A throwing callback is logged at debug level only, and the file still
                        // goes through its age check.
                        LogLog.Debug(typeof(FileLogCleaner), string.Format("callback failed: {0}", fi.FullName), e);
                    }

                    DateTime fileTime;
                    // Any value outside the three named policies falls back to creation time, the
                    // same as the field's default.
                    switch (_agePolicy)
                    {
                        case FileAgePolicy.CreationTime:
                            fileTime = fi.CreationTimeUtc;
                            break;
                        case FileAgePolicy.WriteTime:
                            fileTime = fi.LastWriteTimeUtc;
                            break;
                        case FileAgePolicy.LastAccessTime:
                            fileTime = fi.LastAccessTimeUtc;
                            break;
                        default:
                            fileTime = fi.CreationTimeUtc;
                            break;
                    }

                    // With a max age of 7 days, a file whose chosen time is 8 days before start
                    // has an age of 8 days and is deleted; one exactly 7 days old is kept because
                    // the test is strictly greater than.
                    var age = start - fileTime;
                    if (age > _maxAge)
                    {
                        try
                        {
                            LogLog.Debug(typeof(FileLogCleaner), string.Format("deleting {0}, start: {1} (age == {2})", file, fileTime, age));
                            // A file that cannot be deleted, for example one still held open, is
                            // logged as an error and the loop moves on to the next file.
                            File.Delete(file);
                        }
                        catch (Exception e)
                        {
                            LogLog.Error(typeof(FileLogCleaner), string.Format("failed to delete {0}", file), e);
                        }
                    }
                }
            }
        }

        public void AddRootFromFile(string logFileName)
        {
            // Path.GetDirectoryName returns null for a null path or a drive root, and
            // AddRootFromDirectory ignores null.
            AddRootFromDirectory(Path.GetDirectoryName(logFileName));
        }

        public void AddRootFromDirectory(string fullPath)
        {
            if (fullPath == null)
                return;

            lock (_locker)
            {
                // Adding the same directory twice, in any letter case, leaves a single entry.
                if (!_roots.ContainsKey(fullPath))
                    _roots.Add(fullPath, fullPath);
            }
        }

        /// <summary>
        /// Replaces any running schedule: the old timer is disposed first, and a zero maxAge starts
        /// no new one, which is how Dispose stops cleanup. A non-zero maxAge stores the policy and
        /// age and starts a timer whose first tick fires immediately and then repeats every five
        /// minutes.
        /// </summary>
        public void SetPolicy(TimeSpan maxAge, FileAgePolicy agePolicy)
        {
            // reset current
            if (_timer != null)
                _timer.Dispose();

            // start new
            if (maxAge != TimeSpan.Zero)
            {
                LogLog.Debug(typeof(FileLogCleaner), string.Format("set policy max: {0}, attr: {1}", maxAge, agePolicy));
                _agePolicy = agePolicy;
                _maxAge = maxAge;
                _timer = new System.Threading.Timer(Tick, null, TimeSpan.Zero, TimeSpan.FromMinutes(5));
            }
        }

        public void Dispose()
        {
            // A zero age disposes the current timer without starting a replacement.
            SetPolicy(TimeSpan.Zero, FileAgePolicy.CreationTime);
        }
    }
}
