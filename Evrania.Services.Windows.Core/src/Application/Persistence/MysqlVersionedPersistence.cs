/*
 * Base class for MySQL persistence classes that demand one exact schema version, stored as a row
 * in GlobalOption. A given Ninject kernel supplies the helper on each access. Without a kernel, a
 * private MysqlHelper is built from the connection string. The constructor checks the stored
 * version immediately and throws on any mismatch. Ninject's call to the [Inject] method Init then
 * runs LoadTruncateSchema, which each subclass is expected to override.
 */
using System;
using System.Collections.Generic;
using Ninject;
using Ninject.Parameters;
using Ninject.Syntax;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    internal abstract class MysqlVersionedPersistence : IVersionedPersistence
    {
        private readonly int _requiredMinVersion;

        /// <summary>
        /// This static map belongs to the type, not to an instance, so all subclasses and instances
        /// read and write one shared copy.
        /// </summary>
        protected static readonly Dictionary<Tuple<string, string>, int> TruncateSizeDict =
            new Dictionary<Tuple<string, string>, int>();
        private SqlHelper _helper;
        protected IKernel _injectionKernel;
        private readonly ILog _log = LogFactory.GetLogger<MysqlVersionedPersistence>();

        protected MysqlVersionedPersistence(IKernel injectionKernel, string connectionString, int minVersion)
        {
            _requiredMinVersion = minVersion;
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            if (injectionKernel != null)
            {
                _injectionKernel = injectionKernel;
            }
            else
            {
                _helper = new MysqlHelper(connectionString);
            }

            // Equality, not a minimum, is enforced: a database one version ahead fails just like
            // one behind. The session id passed in is ignored by GetCurrentVersion.
            var current = GetCurrentVersion(TlsContext<MswContext>.Current.SessionId);
            if (current != minVersion)
            {
                throw new InvalidOperationException(
                    $"expected db v{minVersion} but found v{current}");
            }
        }

        [Inject]
        public void Init()
        {
            LoadTruncateSchema();
        }

        protected virtual void LoadTruncateSchema()
        {
            _log.Error("actual truncate schema not called");
        }

        protected SqlHelper Helper
        {
            get
            {
                if (_injectionKernel != null)
                {
                    // Nothing is cached here, so each access asks the kernel again. A binding that
                    // is not a SqlHelper throws on the cast.
                    return (SqlHelper)_injectionKernel.Get<ISqlHelper>();
                }

                return _helper;
            }
        }

        public int RequiredMinVersion
        {
            get { return _requiredMinVersion; }
        }

        public int GetCurrentVersion(ClientSessionId sessionId)
        {
            // Looks up OptionValue where OptionName is "Version". When the value is absent or not
            // an integer, the result falls back to 1.
            var text = Helper.ExecuteScalar<string>("GlobalOption", "OptionValue", new[] {"OptionName=@P0"},
                "Version");
            if (!int.TryParse(text, out var result)) result = 1;
            return result;
        }

        public void SetCurrentVersion(ClientSessionId sessionId, int version)
        {
            // Stores the number as text in OptionValue, the same column that GetCurrentVersion
            // reads and parses.
            Helper.Update("GlobalOption", new[] {"OptionValue"},
                new[] {version.ToString()}, new[] {"OptionName=@P1"}, "Version");
        }

        public virtual void Dispose()
        {
            if (Helper != null)
            {
                // When a kernel is in use, this disposes the instance returned by this fresh
                // resolution.
                Helper.Dispose();
            }
            _helper = null;
        }
    }
}
