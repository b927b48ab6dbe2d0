/*
 * Base class for SQL Server persistence classes that require an exact schema version, read from
 * the GlobalOption table. The helper comes either from the Ninject kernel or from a private
 * MssqlHelper, which is used only when no kernel is passed. The constructor reads the stored
 * version at once and throws unless it equals minVersion. Because Init carries [Inject], Ninject
 * calls it after construction, and it runs LoadTruncateSchema, which subclasses override.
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
    internal abstract class MssqlVersionedPersistence : IVersionedPersistence
    {
        private readonly int _requiredMinVersion;

        /// <summary>
        /// This dictionary is static, so every instance of every subclass shares one copy.
        /// </summary>
        protected static readonly Dictionary<Tuple<string, string>, int> TruncateSizeDict =
            new Dictionary<Tuple<string, string>, int>();
        private SqlHelper _helper;
        protected IKernel _injectionKernel;
        private readonly ILog _log = LogFactory.GetLogger<MssqlVersionedPersistence>();

        protected MssqlVersionedPersistence(IKernel injectionKernel, string connectionString, int minVersion)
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
                _helper = new MssqlHelper(connectionString);
            }

            // The check runs inside the base constructor, before any subclass constructor body. It
            // reads the current TlsContext session, but GetCurrentVersion does not use that id.
            // The test is exact equality, so a stored version of 6 with minVersion 5 also throws.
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
            // The base version only logs an error, so a subclass that does not override it is
            // reported when Init runs.
            _log.Error("actual truncate schema not called");
        }

        protected SqlHelper Helper
        {
            get
            {
                // With a kernel, the helper is resolved again on every access, not cached. The
                // cast fails if the ISqlHelper binding is not a SqlHelper.
                if (_injectionKernel != null)
                {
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
            // This reads [Value] from the row whose Name is "Version". A missing row or any text
            // that does not parse as an int counts as version 1.
            var text = Helper.ExecuteScalar<string>("GlobalOption", "[Value]", new[] { "Name=@P0" }, "Version");
            if (!int.TryParse(text, out var result)) result = 1;
            return result;
        }

        public void SetCurrentVersion(ClientSessionId sessionId, int version)
        {
            // The version is written back as its decimal text into the same [Value] column that
            // GetCurrentVersion parses.
            Helper.Update("GlobalOption", new[] { "[Value]" },
                new[] { version.ToString() }, new[] { "Name=@P1" }, "Version");
        }

        public virtual void Dispose()
        {
            if (Helper != null)
            {
                // With a kernel, the Helper getter resolves again, so this disposes whatever the
                // kernel returns on this call.
                Helper.Dispose();
            }
            _helper = null;
        }
    }
}
