/*
 * Loads client capability flags and named options once per process from a ZIP archive named
 * settings.mcx beside the executing assembly, reading its config.xml entry. The singleton's
 * constructor calls ReadFile, which turns capability and option elements into key/value pairs
 * through ReadDictionary and fills two collections. Any exception during loading is logged, and
 * the instance keeps whatever was loaded before the failure. Callers then query single
 * capabilities or options, or use MergeNegativesTo to apply the file's disabled capabilities to
 * their own list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Common.Zip;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    public sealed class MstToolFeed
    {
        private const string ClientCapsFileName = "settings.mcx";
        private const string XmlFileName = "config.xml";
        /// <summary>
        /// Set on the first read of Instance and kept afterwards, so the file is read at most once
        /// per successful construction.
        /// </summary>
        private static MstToolFeed _instance;
        private readonly ILog _log = LogFactory.GetLogger<MstToolFeed>();
        /// <summary>
        /// Filled only by ReadFile. Holds one entry per distinct, case-sensitive name from the
        /// file.
        /// </summary>
        private readonly List<ClientCapability> _capabilities = new List<ClientCapability>();
        private readonly NameValueCollection _options = new NameValueCollection();

        #region contractor


        /// <summary>
        /// Loading errors are logged rather than thrown, so Instance still yields an object,
        /// possibly with no capabilities or options.
        /// </summary>
        private MstToolFeed()
        {
            try
            {
                ReadFile();
            }
            catch (Exception e)
            {
                _log.Error("failed to read settings.mcx", e);
            }
        }


        #endregion

        #region lazy instance

        public static MstToolFeed Instance => _instance ?? (_instance = new MstToolFeed());

        #endregion

        #region members
        /// <summary>
        /// Returns a copy, so callers cannot add to or remove from the internal list.
        /// </summary>
        public IEnumerable<ClientCapability> Capabilities => new List<ClientCapability>(_capabilities);

        /// <summary>
        /// Returns the internal collection itself, not a copy.
        /// </summary>
        public NameValueCollection Options => _options;

        /// <summary>
        /// Every source entry appears in the result. Disabled ones are kept as they are, and
        /// enabled ones are turned off if the file disables the same name. File-disabled names not
        /// yet present are then appended. Example: source {A:true, B:false} with file {A:false,
        /// C:false, D:true} gives [A:false, B:false, C:false]. A null source returns null.
        /// </summary>
        public ClientCapability[] MergeNegativesTo(IEnumerable<ClientCapability> source)
        {
            if (source != null)
            {
                var results = new List<ClientCapability>();

                foreach (var cap in source)
                {
                    if (!cap.Enabled)
                    {
                        results.Add(cap);
                    }
                    else
                    {
                        // Names are compared case-sensitively here, unlike in GetCapability.
                        var sibling = _capabilities.FirstOrDefault(c => c.Name == cap.Name);
                        var newCap = (sibling == null) || sibling.Enabled;
                        results.Add(new ClientCapability(cap.Name, newCap));
                    }
                }
                foreach (var cap in _capabilities)
                {
                    if (!cap.Enabled)
                    {
                        var cc = results.FirstOrDefault(c => c.Name == cap.Name);
                        if (cc == null)
                        {
                            results.Add(new ClientCapability(cap.Name, cap.Enabled));
                        }
                    }
                }
                return results.ToArray();
            }
            return null;
        }

        public int NegativesCount => _capabilities.Count(c => c.Enabled == false);

        /// <summary>
        /// A null name throws at ToLower. A missing key returns defaultValue.
        /// </summary>
        public string GetOption(string name, string defaultValue = null)
        {
            name = name.ToLower();
            return _options[name] ?? defaultValue;
        }

        /// <summary>
        /// Lowercases the query and compares it with each stored name lowercased, returning the
        /// first match's flag. Example: with file entry Foo=false, GetCapability("FOO", true)
        /// returns false. A null or empty name returns defaultValue.
        /// </summary>
        public bool GetCapability(string capName, bool defaultValue = false)
        {
            if (!string.IsNullOrEmpty(capName))
            {
                if (_capabilities != null)
                {
                    capName = capName.ToLower();
                    foreach (var cap in _capabilities.Where(cap => cap.Name.ToLowerInvariant() == capName))
                    {
                        return cap.Enabled;
                    }
                }
            }
            return defaultValue;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Skips nodes that lack a name or value, or whose value is "NULL" in any case. A later
        /// duplicate name overwrites an earlier one. On an exception, the pairs read so far are
        /// returned.
        /// </summary>
        private Dictionary<string, string> ReadDictionary(XmlNodeList nodes)
        {
            var dictionary = new Dictionary<string, string>();

            try
            {
                foreach (XmlNode node in nodes)
                {

                    var key = node.Attributes != null && node.Attributes["name"] != null ? node.Attributes["name"].Value : null;
                    var value = node.Attributes != null && node.Attributes["value"] != null ? node.Attributes["value"].Value : null;

                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value) && !value.Equals("NULL", StringComparison.InvariantCultureIgnoreCase))
                    {
                        dictionary[key] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn("could not read dictionary", ex);
            }

            return dictionary;
        }

        private static IZipper OpenArchive(string archivePath)
        {
            return ZipFactory.CreateZipper(ZipFactory.ZipType.SharpZip, archivePath, false);
        }

        private void ReadFile()
        {
            // The archive is looked up in the directory of the executing assembly, not the working
            // directory.
            var mcxPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ClientCapsFileName);

            if (!File.Exists(mcxPath))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("MCX: No config file found at {0}", mcxPath);
                }
                return;
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug("MCX: Reading config file from {0}", mcxPath);
            }
            var zip = OpenArchive(mcxPath);
            if (zip == null)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("MCX: Unable to open config as ZIP.");
                }
                return;
            }
            var data = zip.GetEntry(XmlFileName);
            if (data == null)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("MCX: Invalid file format. {0} entry wasn't found.", XmlFileName);
                }
                return;
            }
            var doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched.
            doc.XmlResolver = null;
            doc.Load(data);

            var settings = doc.SelectNodes("//settings/capabilities/capability");

            if (settings != null)
            {
                var capabilities = ReadDictionary(settings);

                // Only the value "true", in any case, enables a capability. Any other value
                // disables it.
                var caps = capabilities.Select(el => new ClientCapability(el.Key, el.Value != null && el.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase)));

                foreach (var cap in caps)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("MCX: CAP '{0}' = {1}.", cap.Name, cap.Enabled.ToString());
                    }

                    _capabilities.Add(cap);
                }
            }
            // Matches option elements at any depth below the root element.
            settings = doc.SelectNodes("*//option");

            if (settings != null)
            {
                var configuration = ReadDictionary(settings);

                foreach (var opt in configuration)
                {
                    // NameValueCollection keys are case-insensitive by default. For names that
                    // differ only in case, such as "Port" and "port", only the first one
                    // enumerated is stored.
                    if (_options[opt.Key] == null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("MCX: CFG '{0}' = {1}.", opt.Key, opt.Value);
                        }
                        _options.Add(opt.Key, opt.Value);
                    }
                }
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug("MCX: Read {0} capabilities and {1} options.", _capabilities.Count, _options.Count);
            }
        }

        #endregion

    }
}
