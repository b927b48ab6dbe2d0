/*
 * Loads a saved settings archive back into the tool. StartRead opens the password-protected zip,
 * loads its config.xml entry, and sorts the elements into a list of disabled capability names and
 * a case-insensitive map of option names to text values. ApplyChanges copies both onto a Settings
 * instance, and GetStringValue and GetCaps read the same parsed state. StartRead must run first,
 * because the list and map stay null until it does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;

namespace MSW_Customization_Tool
{
    public class SettingsReader
    {
        private readonly string _fileName;
        private List<string> _caps;
        private Dictionary<string, string> _options;

        private XmlDocument _doc;

        public SettingsReader(string fileName)
        {
            _fileName = fileName;
        }

        public void StartRead()
        {
            // ParseConfig reads the document DecryptArchive loads; with no config.xml entry, _doc
            // stays null and both collections come out empty.
            DecryptArchive();
            ParseConfig();
        }

        private void ParseConfig()
        {
            _caps = new List<string>();
            _options = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
            if (_doc == null )
                return;
            // Four element levels down, matching the writer's evrania/settings/section/element
            // layout, so only option and capability elements are visited.
            var tempOptions = _doc.SelectNodes("*/*/*/*");
            if (tempOptions == null)
                return;
            foreach (XmlElement elem in tempOptions)
            {
                string name = elem.GetAttribute("name");
                if (string.IsNullOrEmpty(name))
                    continue;
                string value = elem.GetAttribute("value");
                if (elem.ParentNode != null && elem.ParentNode.Name == "capabilities")
                {
                    // Any capability value other than FALSE, compared ignoring case, is dropped.
                    if ("FALSE".Equals(value, StringComparison.OrdinalIgnoreCase))
                    {
                        _caps.Add(name);
                    }
                }
                else
                {
                    // A name seen twice, even in different sections or differing only in case,
                    // makes Add throw.
                    _options.Add(name, value);
                }
            }
        }

        private string GetValue(string option)
        {
            string ret;
            if (_options.TryGetValue(option, out ret) == false)
                return null;
            return ret;
        }

        public string GetStringValue(string option)
        {
            string value = GetValue(option);
            // The literal text NULL reads as null, as does an option absent from the file.
            return value == "NULL" ? null : value;
        }

        public IEnumerable<string> GetCaps()
        {
            return _caps;
        }

        public void ApplyChanges(Settings settings)
        {
            settings.DisabledCaps.Clear();
            settings.DisabledCaps.AddRange(_caps);

            // Apply settings values
            foreach (var pair in _options)
            {
                ISetting setting;
                if (settings.TryGetSetting(pair.Key, out setting) == false)
                    continue;

                // Names with no matching setting are ignored; the raw text is passed through
                // OverrideText, the same property the writer reads.
                setting.OverrideText = pair.Value;
            }
        }

        private void DecryptArchive()
        {
            using (FileStream fs = File.OpenRead(_fileName))
            {
                using (var zf = new ZipFile(fs) { Password = "ARCHIVE_PASSWORD_PLACEHOLDER" })
                {
                    foreach (ZipEntry ze in zf)
                    {
                        // Only a file entry named exactly config.xml at the archive root is
                        // loaded; if several match, the last one replaces the earlier ones.
                        if (ze.IsFile == false || ze.Name != "config.xml")
                            continue;

                        using (System.IO.Stream entryStream = zf.GetInputStream(ze))
                        {
                            _doc = new XmlDocument();
                            // With no resolver, external references in the document are not
                            // fetched.
                            _doc.XmlResolver = null;
                            _doc.Load(entryStream);
                        }
                    }
                }
            }
        }
    }
}
