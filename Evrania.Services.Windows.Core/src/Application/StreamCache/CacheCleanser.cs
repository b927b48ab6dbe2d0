using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.StreamCache
{
    /// <summary>
    /// Keeps a cache folder within its limits: files older than the maximum age are deleted, and
    /// when the folder grows past the maximum size the least recently written files go first.
    /// Files in use (by the SHA-256 name <see cref="CacheManagerUtils"/> gives them) are never
    /// deleted. Runs on a timer and whenever a new file takes the folder over its size.
    /// </summary>
    internal class CacheCleanser : IDisposable
    {
        private static readonly ILog _log = LogFactory.GetLogger<CacheCleanser>();
        private static readonly TimeSpan CheckInterval = TimeSpan.FromHours(1);

        private readonly int _clientSessionId;
        private readonly string _cacheFolder;
        private readonly long _maxCacheSizeBytes;
        private readonly TimeSpan _maxFileAge;
        private readonly HashSet<string> _filesInUse = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly object _sync = new object();
        private readonly Timer _timer;
        private long _cacheSize;
        private int _cleaning;

        /// <param name="maxCacheSize">The most the folder may hold, in megabytes (KnownSetting.DataCacheSize).</param>
        public CacheCleanser(int clientSessionId, string cacheFolder, int maxCacheSize, TimeSpan maxFileAge)
        {
            _clientSessionId = clientSessionId;
            _cacheFolder = cacheFolder;
            _maxCacheSizeBytes = (long)maxCacheSize * 1024 * 1024;
            _maxFileAge = maxFileAge;

            try
            {
                using (new ImpersonationManager(_clientSessionId))
                {
                    _cacheSize = Directory.Exists(_cacheFolder)
                        ? new DirectoryInfo(_cacheFolder).GetFiles().Sum(f => f.Length)
                        : 0;
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: Unable to measure the cache folder {1}", "CACHE", _cacheFolder, e);
            }

            _timer = new Timer(state => Clean(), null, CheckInterval, CheckInterval);

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: CacheCleanser started for {1}. Size = {2}, Max size = {3} MB, Max file age = {4}", "CACHE",
                    _cacheFolder, _cacheSize, maxCacheSize, _maxFileAge);
        }

        /// <summary>
        /// The bytes the folder holds as far as the cleanser knows.
        /// </summary>
        public long CacheSize
        {
            get { return Interlocked.Read(ref _cacheSize); }
        }

        /// <summary>
        /// Marks a file (by its SHA-256 name) as in use, so it is not deleted.
        /// </summary>
        public void AddFileInUse(string sha256)
        {
            lock (_sync)
                _filesInUse.Add(sha256);
        }

        public void RemoveFileInUse(string sha256)
        {
            lock (_sync)
                _filesInUse.Remove(sha256);
        }

        /// <summary>
        /// Counts bytes a file added (or, negative, gave back) and cleans up when the folder is
        /// now over its size.
        /// </summary>
        public void OnFileCreated(string path, long addedSize)
        {
            if (Interlocked.Add(ref _cacheSize, addedSize) > _maxCacheSizeBytes)
            {
                ThreadPool.QueueUserWorkItem(state => Clean());
            }
        }

        /// <summary>
        /// Deletes expired files, then the oldest files while the folder is over its size. One run
        /// at a time; a run asked for while one is going is skipped.
        /// </summary>
        public void Clean()
        {
            if (Interlocked.Exchange(ref _cleaning, 1) == 1)
            {
                return;
            }

            try
            {
                using (new ImpersonationManager(_clientSessionId))
                {
                    if (!Directory.Exists(_cacheFolder))
                    {
                        return;
                    }

                    var files = new DirectoryInfo(_cacheFolder).GetFiles().OrderBy(f => f.LastWriteTimeUtc).ToList();
                    var size = files.Sum(f => f.Length);
                    var expiry = DateTime.UtcNow - _maxFileAge;
                    var deleted = 0;

                    foreach (var file in files)
                    {
                        if (file.LastWriteTimeUtc >= expiry && size <= _maxCacheSizeBytes)
                        {
                            continue;
                        }

                        lock (_sync)
                        {
                            if (_filesInUse.Contains(Path.GetFileNameWithoutExtension(file.Name)))
                            {
                                continue;
                            }
                        }

                        try
                        {
                            file.Delete();
                            size -= file.Length;
                            deleted++;
                        }
                        catch (Exception e)
                        {
                            if (_log.IsErrorEnabled) _log.Error("{0}: Unable to delete cache file {1}", "CACHE", file.FullName, e);
                        }
                    }

                    Interlocked.Exchange(ref _cacheSize, size);

                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: CacheCleanser deleted {1} files from {2}, size now {3}", "CACHE", deleted, _cacheFolder, size);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: CacheCleanser failed on {1}", "CACHE", _cacheFolder, e);
            }
            finally
            {
                Interlocked.Exchange(ref _cleaning, 0);
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
