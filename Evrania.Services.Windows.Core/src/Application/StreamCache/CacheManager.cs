/*
 * Keeps a per-user disk cache of mail data and serialized objects. CacheManager holds one instance
 * per user name in a static dictionary. Each instance builds a single CacheCleanser and shares it
 * with the body, attachment and serializable caches, which all write into the same folder. Every
 * write reports how much the file on disk grew, so the cleanser can track the cache size, and
 * attachment reads mark a hash of the token as in use until their reference count drops to zero.
 * File access runs inside an ImpersonationManager for the client session, so files are read and
 * written as that session's user.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Common.Zip;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Utils;

namespace Evrania.Services.Windows.Core.Application.StreamCache
{
    /// <summary>
    /// Stores any data contract object as its own protected file named from the key. Add, get and
    /// remove all run under one static lock, so calls from every instance and every user take
    /// turns. A blank key, or a null item on add, makes the call do nothing or return default(T).
    /// </summary>
    internal class SerializableCache : ISerializableCache
    {
        private readonly string _cacheFolder;
        private readonly CacheCleanser _cacheCleanser;
        private static readonly ILog Log = LogFactory.GetLogger<SerializableCache>();
        /// <summary>
        /// Static, so it is shared by every SerializableCache instance rather than one per user.
        /// </summary>
        private static readonly object _sync = new object();
        /// <summary>
        /// Appended to the key before the path is built. The body cache uses "body" in the same
        /// folder, so the same key gives the two caches different names.
        /// </summary>
        private const string ItemCacheFilePostfix = "item";

        public SerializableCache(CacheCleanser cacheCleanser, string cacheFolder)
        {
            _cacheCleanser = cacheCleanser;
            _cacheFolder = cacheFolder;
        }

        public void AddItem<T>(int clientSessionId, string key, T item)
            where T : IExtensibleDataObject
        {
            if (item == null || string.IsNullOrWhiteSpace(key)) return;

            // The lock is taken first and the impersonation sits inside it, so the impersonation
            // ends before another caller can enter.
            lock (_sync)
            using (new ImpersonationManager(clientSessionId))
                AddCacheEntry(key, item);
        }


        public T GetItem<T>(int clientSessionId, string key)
            where T : IExtensibleDataObject
        {
            if (string.IsNullOrWhiteSpace(key)) return default(T);

            lock (_sync)
            using (new ImpersonationManager(clientSessionId))
                return GetCacheEntry<T>(key);
        }

        public void RemoveItem(int clientSessionId, string key)
        {
            if (string.IsNullOrWhiteSpace(key)) return;

            lock (_sync)
            using (new ImpersonationManager(clientSessionId))
                RemoveCacheEntry(key);
        }

        /// <summary>
        /// Measures the file before and after the write and reports the difference to the cleanser.
        /// For example, replacing a 4096-byte file with a 5120-byte one reports 1024, and a new
        /// file of 3000 bytes reports 3000. The reported value is negative when a smaller item
        /// replaces a larger one. Any exception is logged and swallowed, so the caller gets no sign
        /// that the write failed.
        /// </summary>
        private void AddCacheEntry<T>(string key, T item)
        {
            try
            {
                var fileName = GetCacheFilename(key);
                var oldLen = File.Exists(fileName) ? new FileInfo(fileName).Length : 0;

                using (var ms = new MemoryStream())
                {
                    // The serializer is built for the static type argument T, so GetItem must be
                    // called with the same T that was used to add the item.
                    var dataContractSerializer = new DataContractSerializer(typeof (T));
                    dataContractSerializer.WriteObject(ms, item);
                    DataProtection.ProtectFileStream(ms, fileName);
                }
                var newLen = new FileInfo(fileName).Length;
                _cacheCleanser.OnFileCreated(fileName, newLen - oldLen);

                if (Log.IsDebugEnabled)
                    Log.Debug("{0}: ADD item to cache file {1}. Old cached size = {2}, New cached size = {3}",
                        "CACHE", fileName, oldLen, newLen);
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("CACHE: Unable to serialize cached data contract object.", e);
            }
        }

        /// <summary>
        /// Returns default(T) for a missing file and also for any failure to unprotect or
        /// deserialize, such as a type mismatch. Callers therefore cannot tell a miss from a
        /// damaged entry.
        /// </summary>
        private T GetCacheEntry<T>(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) return default(T);

            try
            {
                var cachePath = GetCacheFilename(key);
                if (!File.Exists(cachePath))
                    return default(T);

                using (var ms = new MemoryStream())
                {
                    DataProtection.UnprotectFileStream(ms, cachePath);
                    var dataContractSerializer = new DataContractSerializer(typeof (T));
                    return (T) dataContractSerializer.ReadObject(ms);
                }
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("CACHE: Unable to deserialize cached data contract.", e);
            }
            return default(T);
        }

        /// <summary>
        /// Deletes only the file for this key. A missing file is not an error, and exceptions are
        /// logged rather than thrown.
        /// </summary>
        private void RemoveCacheEntry(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) return;

            try
            {
                var cachePath = GetCacheFilename(key);
                if (!File.Exists(cachePath)) return;

                File.Delete(cachePath);

                if (Log.IsDebugEnabled)
                    Log.Debug("{0}: REMOVE item from cache file {1}.",
                        "CACHE", cachePath);
            }
            catch (Exception e)
            { 
                if (Log.IsErrorEnabled)
                    Log.Error("CACHE: Unable to delete cache entry.", e);
            }
        }

        private string GetCacheFilename(string key)
        {
            return CacheManagerUtils.GenerateFullPath(_cacheFolder, key + ItemCacheFilePostfix,
                CacheManagerUtils.ContentType.Cache);
        }

        /// <summary>
        /// Owns nothing to release. The shared cleanser is disposed by CacheManager.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Serves attachment streams in three tiers: a reference-counted in-memory set of open data
    /// sources, the protected file in the local folder, and finally a download through IMsoService.
    /// It also stores and returns pre-encrypted attachment blobs keyed by their hash string.
    /// </summary>
    internal class MailAttachmentCache : IDisposable, IMailAttachmentCache
    {
        private readonly CacheCleanser _cacheCleanser;
        private readonly string _cacheFolder;
        private readonly ILog _log = LogFactory.GetLogger<MailAttachmentCache>();
        /// <summary>
        /// Guards _memoryCache and the cleanser's in-use bookkeeping. It is always taken inside a
        /// per-key lock, never the other way round.
        /// </summary>
        private readonly object _mgrLock = new object();

        private readonly MailAttachmentMemoryCache _memoryCache = new MailAttachmentMemoryCache();
        /// <summary>
        /// Holds one lock object per token or hash string, so concurrent requests for the same item
        /// run one at a time while different items proceed in parallel. Tokens and hash strings
        /// share this one dictionary.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _inProgressItems = new ConcurrentDictionary<string, object>();


        public MailAttachmentCache(CacheCleanser cacheCleanser, TimeSpan inactivityReleasePeriod, string cacheFolder)
        {
            _cacheCleanser = cacheCleanser;
            // The inactivity period becomes the memory cache's expiry, the span after which
            // RemoveExpiredItems can drop an entry.
            _memoryCache.ExpiryPeriod = inactivityReleasePeriod;
            _cacheFolder = cacheFolder;
        }

        /// <summary>
        /// Returns a shared ForwardReadDataSource for the token, or null if anything throws.
        /// Whatever the outcome, the finally block purges expired memory entries, so cleanup
        /// happens as a side effect of every open.
        /// </summary>
        private ForwardReadDataSource OpenDataSource(int clientSessionId, string mtoken, IMsoService msoService,
            string accountAddress)
        {
            // A null or empty token throws before any lock is taken.
            if (string.IsNullOrEmpty(mtoken))
                throw new ArgumentNullException(mtoken);

            try
            {
                // GetOrAdd may build a spare object, but only the stored one is locked. A second
                // caller for the same token waits here, then finds the first caller's source in
                // memory instead of starting another download.
                lock (_inProgressItems.GetOrAdd(mtoken, new object()))
                {
                    // Check if Attachment is cached in memory
                    if (_memoryCache.HasEntry(mtoken))
                    {
                        if (_log.IsDebugEnabled)
                            _log.Debug("{0}: Attachment found in MEMORY cache.  Token = {1}",
                                "CACHE", mtoken);

                        lock (_mgrLock)
                        {
                            // Registers the hashed token with the cleanser as in use.
                            // ReleaseDataSource removes it once the count reaches zero.
                            _cacheCleanser.AddFileInUse((mtoken.CalculateStringSha256()));
                            return _memoryCache.GetEntry(mtoken);
                        }
                    }
                    // Check if attachment is cached locally
                    var localCachePath = CacheManagerUtils.GenerateFullPath(_cacheFolder, mtoken,
                        CacheManagerUtils.ContentType.Attachment);

                    bool exists;
                    // Only the existence check is impersonated here. The data source receives
                    // clientSessionId itself for its own file access.
                    using (new ImpersonationManager(clientSessionId))
                        exists = File.Exists(localCachePath);

                    if (exists)
                    {
                        if (_log.IsDebugEnabled)
                            _log.Debug("{0}: Attachment found in LOCAL cache = {1}", "CACHE", localCachePath);

                        // Open on local cache
                        var localSource = new ForwardReadDataSource(clientSessionId, localCachePath, null,
                            ForwardReadDataSource_DownloadFinished);
                        lock (_mgrLock)
                            _memoryCache.AddEntry(mtoken, localSource);

                        return localSource;
                    }

                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: Attachment not found in cache.  Downloading. Token = {1}", "CACHE",
                            mtoken);

                    // Download attachment
                    var downloadSource = new ForwardReadDataSource(clientSessionId, localCachePath,
                        msoService.DownloadMessageAttachment(accountAddress, mtoken),
                        ForwardReadDataSource_DownloadFinished);
                    lock (_mgrLock)
                        _memoryCache.AddEntry(mtoken, downloadSource);

                    return downloadSource;
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("{0}: OpenDataSource failed ", "CACHE", e);
            }
            finally
            {
                lock (_mgrLock)
                    _memoryCache.RemoveExpiredItems();
            }
            return null;
        }

        /// <summary>
        /// Write-once store: if the file for this hash already exists, the new content is ignored.
        /// Errors are logged and swallowed.
        /// </summary>
        public void SaveEncryptedAttachment(int clientSessionId, string sha256, byte[] content)
        {
            if (string.IsNullOrEmpty(sha256))
                throw new ArgumentNullException(sha256);

            try
            {
                // Uses the same per-key lock dictionary as OpenDataSource, so saving a hash waits
                // for any open of an identical string.
                lock (_inProgressItems.GetOrAdd(sha256, new object()))
                    using (new ImpersonationManager(clientSessionId))
                    {
                        // Check if attachment is cached
                        var filePath = CacheManagerUtils.GenerateFullPath(_cacheFolder, sha256,
                            CacheManagerUtils.ContentType.Attachment);
                        if (File.Exists(filePath))
                        {
                            if (_log.IsDebugEnabled)
                                _log.Debug("{0}: Encrypted attachment already exists in LOCAL cache = {1}", "CACHE",
                                    filePath);
                            return;
                        }

                        lock (_mgrLock)
                        {
                            if (_log.IsDebugEnabled)
                                _log.Debug("{0}: ADD encrypted attachment to LOCAL cache. Id = {1}",
                                    "CACHE", sha256);

                            // Protect is applied to content, and that same array is then written
                            // to disk.
                            DataProtectionSimple.Protect(content);
                            File.WriteAllBytes(filePath, content);
                        }
                    }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("{0}: Failed to save encrypted attachment to the cache.  Id = {1}, ", "CACHE", sha256, e);
            }
        }

        /// <summary>
        /// Reads the whole file into memory, unprotects it and wraps it in a MemoryStream. It
        /// returns null both when the file is absent and when reading fails.
        /// </summary>
        public Stream GetEncryptedAttachment(int clientSessionId, string sha256)
        {
            if (string.IsNullOrEmpty(sha256))
                throw new ArgumentNullException(sha256);

            try
            {
                lock (_mgrLock)
                {
                    // Declared outside the impersonation block so the path is still available for
                    // the miss log after impersonation ends.
                    string filePath;
                    using (new ImpersonationManager(clientSessionId))
                    {
                        filePath = CacheManagerUtils.GenerateFullPath(_cacheFolder, sha256,
                            CacheManagerUtils.ContentType.Attachment);
                        if (File.Exists(filePath))
                        {
                            if (_log.IsDebugEnabled)
                                _log.Debug("{0}: Encrypted attachment found in LOCAL cache = {1}", "CACHE", filePath);

                            var buffer = File.ReadAllBytes(filePath);
                            DataProtectionSimple.Unprotect(buffer);
                            return new MemoryStream(buffer);
                        }
                    }
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: Encrypted attachment not found in LOCAL cache = {1}", "CACHE", filePath);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("{0}: Failed to get encrypted attachment from LOCAL cache.  Id = {1} ", "CACHE", sha256, e);
            }
            return null;
        }

        /// <summary>
        /// Invoked by ForwardReadDataSource with the file path and size, which feed the cleanser's
        /// size accounting.
        /// </summary>
        private void ForwardReadDataSource_DownloadFinished(string path, long size)
        {
            if (_cacheCleanser != null)
                _cacheCleanser.OnFileCreated(path, size);
        }

        /// <summary>
        /// Drops one reference to the token's memory entry. When the count reaches zero, the hashed
        /// token is no longer marked in use, so the cleanser may delete the file. The memory entry
        /// itself stays until the expiry purge in OpenDataSource removes it.
        /// </summary>
        private void ReleaseDataSource(string mtoken)
        {
            // HasEntry is checked before _mgrLock is taken, so an unknown token returns without
            // locking.
            if (!_memoryCache.HasEntry(mtoken))
                return;

            lock (_mgrLock)
            {
                var count = _memoryCache.ReleaseReference(mtoken);

                // Free this data source from cache cleanser if we released it
                if (count == 0)
                {
                    var sha256 = (mtoken.CalculateStringSha256());
                    _cacheCleanser.RemoveFileInUse(sha256);
                }
            }
        }

        /// <summary>
        /// Refreshes the entry's access mark, which the expiry in RemoveExpiredItems is measured
        /// against.
        /// </summary>
        private void MarkRead(string mtoken)
        {
            lock (_mgrLock)
                _memoryCache.MarkEntryAsAccessed(mtoken);
        }

        /// <summary>
        /// The returned stream is given ReleaseDataSource and MarkRead as callbacks bound to this
        /// token, so it can release its reference and refresh the entry.
        /// </summary>
        public Stream CreateWrapperStream(int clientSessionId, string accountAddress, string mtoken,
            IMsoService msoService)
        {
            return new ForwardReadStream(OpenDataSource(clientSessionId, mtoken, msoService, accountAddress), mtoken,
                ReleaseDataSource, MarkRead);
        }

        /// <summary>
        /// Each chunk read opens or reuses the source and always releases it in finally. The
        /// reference count stays balanced per call even when the read throws.
        /// </summary>
        public int ReadChunk(int clientSessionId, string accountAddress, string mtoken, IMsoService msoService,
            byte[] buffer, long start, int offset, int count)
        {
            try
            {
                var source = OpenDataSource(clientSessionId, mtoken, msoService, accountAddress);
                var read = source.SafeRead(buffer, start, offset, count, true);

                if (_log.IsDebugEnabled)
                {
                    // helps for debugging scenarios where downloading failed to return sufficient chunk and it's hard to differentiate between cache and file.
                    var sha256 = buffer.CalculateByteArraySha256();
                    _log.Debug(
                        "{0}: READ CHUNK, buflen: {1}, start: {2}, offset: {3}, count: {4} => read: {5}, chunk sha256: {6}",
                        "CACHE", buffer.Length, start, offset, count, read, sha256
                        );
                }

                return read;
            }
            finally
            {
                ReleaseDataSource(mtoken);
            }
        }

        /// <summary>
        /// Owns nothing to release. Open sources live in _memoryCache, and the cleanser belongs to
        /// CacheManager.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Keeps all bodies of one message token as protected entries inside a single zip archive named
    /// from the token plus "body". The entry chosen on read depends on the requested BodyType and
    /// on which bodies the message is said to have.
    /// </summary>
    internal class MailMessageBodyCache : IDisposable, IMailMessageBodyCache
    {
        private const string _msgBodyCacheFilePostfix = "body";
        private readonly CacheCleanser _cacheCleanser;
        private readonly string _cacheFolder;
        private static readonly ILog _log = LogFactory.GetLogger<MailMessageBodyCache>();
        /// <summary>
        /// Static, so two instances that handle the same token, even for different users, share one
        /// lock for it.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> _locks = new ConcurrentDictionary<string, object>();

        public MailMessageBodyCache(CacheCleanser cacheCleanser, string cacheFolder)
        {
            _cacheCleanser = cacheCleanser;
            _cacheFolder = cacheFolder;
        }

        /// <summary>
        /// Delegates with hasRfc822Body set to false, so an Rfc822 request through this overload
        /// never selects the Rfc822 entry.
        /// </summary>
        public string GetCachedMailMessageBody(int clientSessionId, string mtoken, BodyType bodyType, bool fallback,
            bool hasHtmlBody, bool hasTextBody)
        {
            return GetCachedMailMessageBody(clientSessionId, mtoken, bodyType, fallback, hasHtmlBody, hasTextBody, false);
        }

        /// <summary>
        /// Returns null if the archive file does not exist. The whole read, including archive
        /// access, runs impersonated.
        /// </summary>
        public string GetCachedMailMessageBody(int clientSessionId, string mtoken, BodyType bodyType, bool fallback,
            bool hasHtmlBody, bool hasTextBody, bool hasRfc822Body)
        {
            lock (_locks.GetOrAdd(mtoken, new object()))
            using (new ImpersonationManager(clientSessionId))
            {
                var archivePath = GetCacheFilename(mtoken);

                if (!File.Exists(archivePath)) 
                    return null;

                return GetCacheEntry(archivePath, mtoken, bodyType, fallback, hasHtmlBody, hasTextBody, hasRfc822Body);
            }
        }

        public void AssignCachedMailMessageBody(int clientSessionId, string mtoken, BodyType bodyType, string body)
        {
            // Only concrete body kinds can be stored. BestBody is chosen only at read time, so it
            // is rejected here.
            if (bodyType != BodyType.Text && bodyType != BodyType.Html && bodyType != BodyType.Rfc822)
                throw new ArgumentOutOfRangeException("bodyType " + bodyType.ToString() + " cannot be updated");

            lock (_locks.GetOrAdd(mtoken, new object()))
            {
                var entryId = GetCacheEntryId(mtoken, bodyType);
                var archivePath = GetCacheFilename(mtoken);
                long addedSize;

                // Only the archive write is impersonated. The cleanser is told the size change
                // afterwards, still under the token lock.
                using (new ImpersonationManager(clientSessionId))
                    addedSize = AddCacheEntry(archivePath, entryId, body);

                _cacheCleanser.OnFileCreated(archivePath, addedSize);
            }
        }

        private IZipper OpenArchive(string archivePath)
        {
            return ZipFactory.CreateZipper(ZipFactory.ZipType.Default, archivePath, false);
        }

        /// <summary>
        /// Returns the growth of the archive file in bytes. For example, an archive going from 0 to
        /// 2048 bytes returns 2048, and re-adding an entry can return a smaller or negative value.
        /// </summary>
        private long AddCacheEntry(string archivePath, string entryId, string content)
        {
            var oldLen = File.Exists(archivePath) ? new FileInfo(archivePath).Length : 0;
            var archive = OpenArchive(archivePath);
            // Content is protected before it goes into the archive, and GetCacheEntry reverses
            // this with Unprotect after reading.
            var finalContent = content.Protect();
            archive.AddEntry(entryId, finalContent);
            var newLen = new FileInfo(archivePath).Length;

            if (_log.IsDebugEnabled)
                _log.Debug(
                    "CACHE: ADD body to cache file {0}. EntryId = {1}, Content size = {2}, Old cache size = {3}, New cache size = {4}",
                    archivePath, entryId, finalContent.Length, oldLen, newLen);

            return newLen - oldLen;
        }

        /// <summary>
        /// Resolves the entry id from the flags, reads the entry fully as text through a
        /// StreamReader, then unprotects it. A null id or a missing entry gives null.
        /// </summary>
        private string GetCacheEntry(string archivePath, string mtoken, BodyType bodyType, bool fallback, bool hasHtmlBody, bool hasTextBody, bool hasRfc822Body)
        {
            var entryId = GetCacheEntryId(mtoken, bodyType, hasHtmlBody, hasTextBody, hasRfc822Body, fallback);

            if (entryId == null)
                return null;

            var archive = OpenArchive(archivePath);
            using (var input = archive.GetEntry(entryId))
            {
                if (input == null)
                    return null;

                using (var reader = new StreamReader(input))
                {
                    var finalContent = reader.ReadToEnd();
                    if (_log.IsDebugEnabled)
                        _log.Debug("CACHE: GET body from cache file {0}. EntryId = {1} Content size = {2}",
                            archivePath, entryId, finalContent.Length);

                    return finalContent.Unprotect();
                }
            }
        }

        private string GetCacheFilename(string mtoken)
        {
            return CacheManagerUtils.GenerateFullPath(_cacheFolder, mtoken + _msgBodyCacheFilePostfix,
                CacheManagerUtils.ContentType.Cache);
        }

        private static string GetCacheEntryId(string mtoken, BodyType bodyType)
        {
            // NOTE: one must not assume that a file containing MTOKEN/html entry always is an actual html file.
            return CacheManagerUtils.GetMessageBodyId(mtoken, bodyType);
        }

        /// <summary>
        /// Maps a request to an entry. Text needs hasTextBody. Html uses the HTML body, or the text
        /// body only when fallback is set. BestBody prefers HTML and then text, ignoring fallback.
        /// Rfc822 needs hasRfc822Body. For example, Html with hasHtmlBody false, hasTextBody true
        /// and fallback true returns the text entry, so an Html request can yield plain text.
        /// </summary>
        private static string GetCacheEntryId(string mtoken, BodyType bodyType, bool hasHtmlBody, bool hasTextBody, bool hasRfc822Body, bool fallback)
        {
            // NOTE: one must not assume that a file containing MTOKEN/html entry always is an actual html file.
            var textEntryId = CleanNameForCacheEntry(CacheManagerUtils.GetMessageBodyId(mtoken, BodyType.Text));
            var htmlEntryId = CleanNameForCacheEntry(CacheManagerUtils.GetMessageBodyId(mtoken, BodyType.Html));
            var rfc822EntryId = CleanNameForCacheEntry(CacheManagerUtils.GetMessageBodyId(mtoken, BodyType.Rfc822));

            switch (bodyType)
            {
                case BodyType.Text:
                    if (hasTextBody)
                        return textEntryId;
                    
                    if (_log.IsErrorEnabled) 
                        _log.Error("CACHE Text body not supported on this message.");
                    break;

                case BodyType.Html:
                    if (hasHtmlBody)
                        return htmlEntryId;
                    if (fallback && hasTextBody)
                        return textEntryId;
                    
                    if (_log.IsErrorEnabled)
                        _log.Error("CACHE Requested body not supported on this message.");
                    break;

                case BodyType.BestBody:
                    if (hasHtmlBody)
                        return htmlEntryId;
                    if (hasTextBody)
                        return textEntryId;
                    
                    if (_log.IsErrorEnabled) 
                        _log.Error("CACHE Unable to find any body to satisfy 'best body' request.");
                    break;
                case BodyType.Rfc822:
                    if (hasRfc822Body)
                        return rfc822EntryId;

                    if (_log.IsErrorEnabled)
                        _log.Error("CACHE Rfc822 body not supported on this message.");
                    break;
            }

            // Reached when the message lacks the requested body, after the error has been logged.
            return string.Empty;
        }

        /// <summary>
        /// Removes any subsystem from the cache-entry name to avoid possible issues
        /// </summary>
        private static string CleanNameForCacheEntry(string name)
        {
            if (name == null)
                return String.Empty;

            if (Path.IsPathRooted(name))
                name = name.Substring(Path.GetPathRoot(name).Length);
            name = name.Replace("\\", "/");
            name = name.TrimStart(new[] { '/' });
            return name;
        }

        /// <summary>
        /// Holds no open archives or handles, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Owns the three file caches, a MailMessageCache and the shared cleanser for one user, and
    /// keeps the static registry of instances keyed by user name.
    /// </summary>
    internal class CacheManager : ICacheManager
    {
        private static readonly ILog _log = LogFactory.GetLogger<CacheManager>();
        /// <summary>
        /// Keyed by the user name with the default case-sensitive comparer. Lookups and additions
        /// also run under _lock, so the check-then-add in GetInstance is atomic.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ICacheManager> _cacheManagers = new ConcurrentDictionary<string, ICacheManager>();
        private static readonly object _lock = new object();
        private MailMessageBodyCache _mailMessageBodyCache;
        private MailAttachmentCache _mailAttachmentCache;
        private MailMessageCache _mailMessageCache;
        private SerializableCache _serializableCache;
        private CacheCleanser _cacheCleanser;

        /// <summary>
        /// The folder is created first and the constructor throws if that fails, so no cleanser or
        /// cache is built for a missing folder. The maximum cache size always comes from
        /// configuration. The inactivity period comes from configuration only when none is passed
        /// in.
        /// </summary>
        public CacheManager(int clientSessionId, TimeSpan maxFileAge, string cacheFolder,
            TimeSpan? inactivityReleasePeriod = null)
        {
            CreateCacheFolder(clientSessionId, cacheFolder);

            var configMgr = new ConfigMgr();
            var maxCacheSize = configMgr.Read<int>(KnownSetting.DataCacheSize);

            var cacheCleanser = new CacheCleanser(clientSessionId, cacheFolder, maxCacheSize, maxFileAge);
            _cacheCleanser = cacheCleanser;
            _mailMessageBodyCache = new MailMessageBodyCache(cacheCleanser, cacheFolder);

            var releasePeriod = inactivityReleasePeriod.HasValue
                ? inactivityReleasePeriod.Value
                : configMgr.Read<TimeSpan>(KnownSetting.InactivityReleasePeriod);

            _mailAttachmentCache = new MailAttachmentCache(cacheCleanser, releasePeriod, cacheFolder);
            _serializableCache = new SerializableCache(cacheCleanser, cacheFolder);
            // Unlike the other caches, it gets neither the cleanser nor the folder.
            _mailMessageCache = new MailMessageCache();
        }

        /// <summary>
        /// Disposes the sub-caches before the cleanser they share. Each field is nulled, so a
        /// second Dispose does nothing and the cache properties return null afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_mailMessageBodyCache != null)
            {
                _mailMessageBodyCache.Dispose();
                _mailMessageBodyCache = null;
            }

            if (_mailAttachmentCache != null)
            {
                _mailAttachmentCache.Dispose();
                _mailAttachmentCache = null;
            }

            if (_mailMessageCache != null)
            {
                _mailMessageCache.Dispose();
                _mailMessageCache = null;
            }

            if (_serializableCache != null)
            {
                _serializableCache.Dispose();
                _serializableCache = null;
            }

            if (_cacheCleanser != null)
            {
                _cacheCleanser.Dispose();
                _cacheCleanser = null;
            }
        }

        public IMailMessageBodyCache MessageBodyCache => _mailMessageBodyCache;

        public IMailAttachmentCache AttachmentCache => _mailAttachmentCache;

        public IMailMessageCache MailMessageCache => _mailMessageCache;

        public ISerializableCache SerializableCache => _serializableCache;

        /// <summary>
        /// Uses the thread-local session's OS user and process id when a context is present,
        /// otherwise the process's own user name and -1. Because instances are keyed only by user
        /// name, the process id matters only when the first instance for that user is created.
        /// </summary>
        public static ICacheManager Instance
        {
            get
            {
                var username = Environment.UserName;
                var clientProcessId = -1;

                if (TlsContext<MswContext>.Current != null)
                {
                    username = TlsContext<MswContext>.Current.SessionId.OsUser;
                    clientProcessId = TlsContext<MswContext>.Current.SessionId.ClientProcessId;
                }

                return GetInstance(username, clientProcessId);
            }
        }

        /// <summary>
        /// The folder path and process id are used only when no instance exists for the user yet.
        /// An existing instance is returned unchanged whatever they are.
        /// </summary>
        private static ICacheManager GetInstance(string username, int clientProcessId, string filesFolderPath = null)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Looking up cache manager instance for user: {1}", "CACHE", username);

            lock (_lock)
            {
                if (!_cacheManagers.ContainsKey(username))
                {
                    if (string.IsNullOrWhiteSpace(filesFolderPath))
                        filesFolderPath = UserDataLocations.GetFilesFolder(username,
                            clientProcessId); // also creates folder if not available

                    if (_log.IsDebugEnabled)
                        _log.Debug(
                            "{0}: Adding new cache manager instance for user: {1} Cache Path: {2}",
                            "CACHE", username, filesFolderPath);

                    // The key was absent under the same lock, so TryAdd adds here. Every new
                    // manager gets a maximum file age of one day, and the process id is passed as
                    // the constructor's clientSessionId.
                    _cacheManagers.TryAdd(username,
                        new CacheManager(clientProcessId, TimeSpan.FromDays(1), filesFolderPath));
                }
                else if (_log.IsDebugEnabled)
                    _log.Debug(
                        "{0}: Cache manager instance exists for user:  {1}",
                        "CACHE", username);

                return _cacheManagers[username];
            }
        }

        /// <summary>
        /// Disposes every registered manager, which also disposes their cleansers, then empties the
        /// registry so the next Instance call builds fresh ones.
        /// </summary>
        public static void DisposeAllInstances()
        {
            lock (_lock)
            {
                foreach (var cacheManager in _cacheManagers.Values)
                    cacheManager.Dispose();
                _cacheManagers.Clear();
            }
        }

        /// <summary>
        /// Returns false when no manager exists for the name. Otherwise the manager is removed from
        /// the registry before it is disposed.
        /// </summary>
        public static bool DisposeInstance(string userName)
        {
            lock (_lock)
            {
                if (!_cacheManagers.ContainsKey(userName))
                    return false;

                ICacheManager val;
                _cacheManagers.TryRemove(userName, out val);
                val.Dispose(); // MUST dispose in order to release cache cleaner thread
                return true;
            }
        }

        /// <summary>
        /// Points the files folder under the temp path for the named user. If an instance for that
        /// user already exists, GetInstance returns it and this folder is not used.
        /// </summary>
        internal static ICacheManager GetTestInstance(string userName, int clientProcessId = -1)
        {
            var tempFolder = Path.Combine(Path.GetTempPath(), "Evrania");
            tempFolder = Path.Combine(tempFolder, userName);
            var filesFolder = UserDataLocations.GetFilesFolder(userName, clientProcessId, tempFolder);

            return GetInstance(userName, clientProcessId, filesFolder);
        }

        /// <summary>
        /// Runs impersonated so the folder is created as the session's user. Any failure is logged
        /// and rethrown, which aborts the constructor.
        /// </summary>
        private void CreateCacheFolder(int clientSessionId, string cacheFolder)
        {
            using (new ImpersonationManager(clientSessionId))
            {
                try
                {
                    if (Directory.Exists(cacheFolder))
                        return;
                    Directory.CreateDirectory(cacheFolder);
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: Cache Manager created the cache folder {1}", "CACHE", cacheFolder);
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("{0}: Cache Manager failed to create the cache folder: {1} {2}", "CACHE", cacheFolder,
                            e.Message);
                    throw;
                }
            }
        }

        
    }
}
