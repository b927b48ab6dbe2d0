/*
 * Resolves configuration values by asking an ordered chain of sources and returning the first
 * non-null answer, and writes values back to either the persistence store or the executable's app
 * settings file. The constructor builds two reader lists, one for machine-wide keys and one for
 * per-session keys, as label/delegate pairs whose labels appear only in debug logs. The string
 * Read overloads walk those lists. Read<T> sits on top of the global string Read and converts the
 * text to the setting's declared type. Writes go to persistence when one was supplied and to the
 * config file otherwise.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model.Configuration
{
    public class ConfigMgr
    {
        private readonly ILog _log = LogFactory.GetLogger<ConfigMgr>();

        /// <summary>
        /// Optional. When it is null, the persistence readers yield null and every write goes to
        /// the app settings file instead.
        /// </summary>
        private readonly IPersistence _persistence;
        /// <summary>
        /// Ordered by precedence: the first reader that returns a non-null string wins, so earlier
        /// sources override later ones. The string key serves only as a label in log output.
        /// </summary>
        private readonly List<KeyValuePair<string, Func<string, string>>> _globalReaders;
        /// <summary>
        /// Same precedence scheme for per-session keys. The delegate also receives the session id,
        /// though only the GPO and persistence readers use it.
        /// </summary>
        private readonly List<KeyValuePair<string, Func<string, ClientSessionId, string>>> _sessionReaders;
        private readonly MstToolFeed _mstToolFeed;
        private readonly GroupPolicyReader _gpoReader;

        public ConfigMgr(IPersistence persistence = null, UserEnvironment userEnv = null, MstToolFeed mstToolFeed = null, GroupPolicyReader gpReader = null)
        {
            _persistence = persistence;
            // Falls back to the shared instances when no feed or policy reader is injected, so
            // construction with no arguments still has working GPO and MCX sources.
            _mstToolFeed = mstToolFeed ?? MstToolFeed.Instance;

            // The reader lambdas capture this local, so the UE source keeps using the map obtained
            // here even if the environment's options are replaced later. With no environment, a
            // new StringMap is used.
            var rawEnvOptions = userEnv?.RawOptions ?? new StringMap();

            _gpoReader = gpReader ?? GroupPolicyReader.Instance;

            // Global precedence is GPO machine policy, then app settings, then persistence, then
            // the tool feed, then the user environment.
            _globalReaders = new List<KeyValuePair<string, Func<string, string>>>
            {
                new KeyValuePair<string, Func<string, string>>("GPO", key => _gpoReader.GetMachineOption(key)),
                new KeyValuePair<string, Func<string, string>>("app.config", key => ConfigurationManager.AppSettings[key]),
                new KeyValuePair<string, Func<string, string>>("app.config", key => ConfigurationManager.AppSettings[key]),
                new KeyValuePair<string, Func<string, string>>("persistence", key => _persistence?.GetGlobalOption(key, null)),
                new KeyValuePair<string, Func<string, string>>("MCX", key => MstToolFeed.Options[key]),
                new KeyValuePair<string, Func<string, string>>("UE", key => rawEnvOptions[key])
            };

            // Session precedence mirrors the global one. The app.config, MCX and UE readers ignore
            // the session id, so they supply the same value to every session.
            _sessionReaders = new List<KeyValuePair<string, Func<string, ClientSessionId, string>>>
            {
                new KeyValuePair<string, Func<string, ClientSessionId, string>>("GPO", (key, sid) => _gpoReader.GetUserOption(sid, key)),
                new KeyValuePair<string, Func<string, ClientSessionId, string>>("app.config", (key, sid) => ConfigurationManager.AppSettings[key]),
                new KeyValuePair<string, Func<string, ClientSessionId, string>>("persistence", (key, sid) => _persistence?.GetUserOption(sid, key)),
                new KeyValuePair<string, Func<string, ClientSessionId, string>>("MCX", (key, sid) => MstToolFeed.Options[key]),
                new KeyValuePair<string, Func<string, ClientSessionId, string>>("UE", (key, sid) => rawEnvOptions[key])
            };
        }

        public MstToolFeed MstToolFeed => _mstToolFeed;
        public GroupPolicyReader GroupPolicyReader => _gpoReader;

        /// <summary>
        /// If a reader throws, the exception is logged and swallowed, the search stops there and
        /// defaultValue is returned, so sources after the failing one are not consulted.
        /// </summary>
        public string Read(string key, string defaultValue = null)
        {
            try
            {
                // Select is lazy, so readers run one at a time and none after the first non-null
                // result is called. An empty string counts as found and stops the search.
                var res = _globalReaders.Select(fn => new { src = fn.Key, val = fn.Value(key) }).FirstOrDefault(a => a.val != null);

                if (res != null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: global config value [{1}]=[{2}] found in [{3}]", "CFG", key, res.val, res.src);

                    return res.val;
                }

                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: global config value [{1}] not found and defaulted to [{2}]", "CFG", key, defaultValue ?? "<null>");
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("{0}: Cannot find key={1} value, Exception: {2}", "CFG", key, e.Message);
            }

            return defaultValue;
        }
        
        /// <summary>
        /// Reads the raw string through the global chain and converts it according to setting.Type.
        /// A missing value gives setting.DefaultValue, as does unparsable text in most branches. A
        /// null setting gives default(T). An unsupported type throws TypeAccessException, which
        /// this method does not catch.
        /// </summary>
        public T Read<T>(KnownSettingDefinition<T> setting)
        {
            T value;
            if (setting != null)
            {
                var s = Read(setting.Name, null);
                if (s != null)
                {
                    // Boxing to object lets the string be cast to T when T is string, because a
                    // direct cast from string to a generic T does not compile.
                    object o = s;
                    if (setting.Type == typeof(string))
                        value = (T)o;
                    else if (setting.Type == typeof(bool) || setting.Type == typeof(bool?))
                    {
                        // Blank text yields default(T), which is false for bool or null for bool?,
                        // not the setting's default. Text such as "yes" fails bool.TryParse and
                        // yields DefaultValue.
                        if (string.IsNullOrWhiteSpace(s))
                            value = default(T);
                        else
                        {
                            bool result;
                            if (bool.TryParse(s, out result))
                                value = (T)(object)result;
                            else
                                value = setting.DefaultValue;
                        }
                    }
                    else if (setting.Type == typeof(TimeSpan))
                    {
                        // A colon selects TimeSpan syntax, so "01:30:00" gives 1 h 30 min.
                        // Otherwise the text is read as whole minutes, so "90" also gives 1 h 30
                        // min.
                        if (s.Contains(":"))
                        {
                            TimeSpan result;
                            if (TimeSpan.TryParse(s, out result))
                                value = (T)(object)result;
                            else
                                value = setting.DefaultValue;
                        }
                        else
                        {
                            int result;
                            if (int.TryParse(s, out result))
                                value = (T)(object)TimeSpan.FromMinutes(result);
                            else
                                value = setting.DefaultValue;
                        }
                    }
                    else if (setting.Type == typeof(int))
                    {
                        int result;
                        if (int.TryParse(s, out result))
                            value = (T)(object)result;
                        else
                            value = setting.DefaultValue;
                    }
                    else if (setting.Type == typeof(string[]))
                    {
                        // The list is split on semicolons with empty entries dropped: "a;;b" gives
                        // ["a","b"]. The text ";" gives an empty array rather than DefaultValue,
                        // because only an empty string reaches the null branch.
                        var val = string.IsNullOrEmpty(s) ? null : s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (val != null)
                            value = (T)(object)val;
                        else
                            value = setting.DefaultValue;
                    }
                    else if (setting.Type.IsEnum)
                    {
                        try
                        {
                            // The parse is case-insensitive, and Enum.Parse also accepts numeric
                            // text. An unknown name or a number that overflows the underlying type
                            // falls back to DefaultValue.
                            value = (T)Enum.Parse(setting.Type, s, true);
                        }
                        catch (ArgumentException)
                        {
                            value = setting.DefaultValue;
                        }
                        catch (OverflowException)
                        {
                            value = setting.DefaultValue;
                        }
                    }
                    else
                        throw new TypeAccessException("type (" + setting.Type + ") not supported");
                }
                else
                    value = setting.DefaultValue;
            }
            else
                value = default(T);

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: [{1}] == [{2}]", "CFG", (setting == null) ? "<null>" : setting.Name, value);
            
            return value;
        }

        /// <summary>
        /// Unlike the global Read, this method does not catch reader exceptions, so they reach the
        /// caller. A null session id throws before any source is queried.
        /// </summary>
        public string Read(ClientSessionId sessionId, string key, string defaultValue)
        {
            if (sessionId == null)
                throw new ArgumentNullException(nameof(sessionId), "while reading [" + key + "]");

            var res = _sessionReaders.Select(fn => new { src = fn.Key, val = fn.Value(key, sessionId) }).FirstOrDefault(a => a.val != null);

            if (res != null)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: global config value [{1}]=[{2}] found in [{3}]", "CFG", key, res.val, res.src);

                return res.val;
            }

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: session config value [{1}] not found and defaulted to [{2}]", "CFG", key, defaultValue ?? "<null>");

            return defaultValue;
        }

        /// <summary>
        /// Writes go to only one place: persistence when present, otherwise the app settings file.
        /// A GPO value for the same key still wins on later reads, because GPO is queried first.
        /// </summary>
        public void Write(string key, string value)
        {
            if (_persistence != null)
                _persistence.SetGlobalOption(key, value);
            else
                WriteToAppSettings(key, value);
        }

        public void Write<T>(KnownSettingDefinition<T> key, T value)
        {
            string stringVal = null;
            try
            {
                // A null value makes ToString throw. The empty catch leaves stringVal null, so
                // null is what gets written.
                stringVal = value.ToString();
            }
            catch { }

            Write(key.Name, stringVal);
        }

        public void Write(ClientSessionId sessionId, string key, string value)
        {
            if (sessionId == null)
                throw new ArgumentNullException(nameof(sessionId), "while writing [" + key + "]");

            // Without persistence, the session id is not used for the write: the value lands in
            // the shared app settings and becomes visible to every session.
            if(_persistence != null)
                _persistence.SetUserOption(sessionId, key, value);
            else
                WriteToAppSettings(key, value);
        }

        private void WriteToAppSettings(string key, string value)
		{
			// Opens the configuration of the entry assembly's executable, adds the key or
			// overwrites its existing value, then saves. Full mode writes all properties, not only
			// the changed ones.
			var assemblyLocation = Assembly.GetEntryAssembly().Location;
			var assemblyConfiguration = ConfigurationManager.OpenExeConfiguration(assemblyLocation);
			var appSettingsSection = assemblyConfiguration.AppSettings;
			var settings = appSettingsSection.Settings;
			if (settings[key] == null)
				settings.Add(key, value);
			else
				settings[key].Value = value;
			assemblyConfiguration.Save(ConfigurationSaveMode.Full);
		}
    }
}
