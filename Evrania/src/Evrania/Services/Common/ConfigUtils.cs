/*
 * Reads typed settings from the application's appSettings section through ConfigurationManager,
 * and adds supportedRuntime entries to an XML configuration file. Each typed loader has short
 * overloads that pass down to a full overload taking range limits, a default and an error message.
 * In the full overload a missing or empty setting returns the default, unless the error message is
 * non-empty, in which case it throws. The directory and file loaders first read a string setting,
 * then check that the path exists, and can create it. AddNet4Support loads or builds the XML, adds
 * the runtime elements through AddNetRuntimeElement, and writes the file back only when something
 * was added.
 */
using System;
using System.Configuration;
using System.Text;
using System.IO;
using System.Xml;
using System.Reflection;

namespace Evrania.Services.Common
{
    public class ConfigUtils
    {
        #region Public members
        /// <summary>
        /// Matching ignores case: on/yes/true give true and off/no/false give false. Any other
        /// text, including null or empty, throws ApplicationException.
        /// </summary>
        public static Boolean ParseBooleanSwitch(string val)
        {
            if (String.Compare(val, "on", true) == 0
                    || String.Compare(val, "yes", true) == 0
                    || String.Compare(val, "true", true) == 0)
                return true;
            else if (String.Compare(val, "off", true) == 0
                    || String.Compare(val, "no", true) == 0
                    || String.Compare(val, "false", true) == 0)
                return false;
            else
                throw new ApplicationException("invalid value for on-off switch");
        }

        public static Boolean LoadBoolSetting(string setting, Boolean def)
        {
            return LoadBoolSetting(setting, def, String.Empty);
        }

        /// <summary>
        /// The error message only covers a missing or empty setting. A present value that is not a
        /// recognised switch word still throws from ParseBooleanSwitch, whatever error holds.
        /// </summary>
        public static Boolean LoadBoolSetting(string setting, Boolean def, String error)
        {
            string value = ConfigurationManager.AppSettings[setting];
            if (!String.IsNullOrEmpty(value))
            {
                return ParseBooleanSwitch(value);
            }
            else if (!String.IsNullOrEmpty(error))
                throw new ApplicationException(error);
            else
                return def;
        }

        public static int LoadIntSetting(string setting, int def)
        {
            // Passing the full Int32 range means any parseable integer is accepted.
            return LoadIntSetting(setting, Int32.MinValue, Int32.MaxValue, def, String.Empty);
        }

        public static int LoadIntSetting(string setting, int min, int max, int def)
        {
            return LoadIntSetting(setting, min, max, def, String.Empty);
        }

        /// <summary>
        /// Example with min 1, max 10, def 5 and an empty error: "7" returns 7, "12" returns 5,
        /// "abc" returns 5 and a missing key returns 5.
        /// </summary>
        public static int LoadIntSetting(string setting, int min, int max, int def, string error)
        {
            string value = ConfigurationManager.AppSettings[setting];
            int parsed = 0;
            if (!String.IsNullOrEmpty(value))
            {
                if (Int32.TryParse(value, out parsed))
                {
                    // When min equals max the range test can never pass, so such a call always
                    // ends in def or the error. Out-of-range values throw ApplicationException,
                    // while unparseable text further down throws a plain Exception.
                    if (min != max && parsed >= min && parsed <= max)
                        return parsed;
                    else if (!String.IsNullOrEmpty(error))
                        throw new ApplicationException(error);
                    else
                        return def;
                }
                else if (!String.IsNullOrEmpty(error))
                    throw new Exception(error);
                else
                    return def;
            }
            else
                return def;
        }

        public static long LoadLongSetting(string setting, long def)
        {
            return LoadLongSetting(setting, long.MinValue, long.MaxValue, def, String.Empty);
        }

        public static long LoadLongSetting(string setting,
            long min, long max, long def)
        {
            return LoadLongSetting(setting, min, max, def, String.Empty);
        }

        /// <summary>
        /// Same flow as the Int32 loader, over the long range and with long.TryParse.
        /// </summary>
        public static long LoadLongSetting(string setting,
            long min, long max, long def, string error)
        {
            string value = ConfigurationManager.AppSettings[setting];
            long parsed = 0;
            if (!String.IsNullOrEmpty(value))
            {
                if (long.TryParse(value, out parsed))
                {
                    if (min != max && (parsed >= min && parsed <= max))
                        return parsed;
                    else if (!String.IsNullOrEmpty(error))
                        throw new ApplicationException(error);
                    else
                        return def;
                }
                else if (!String.IsNullOrEmpty(error))
                    throw new Exception(error);
                else
                    return def;
            }
            else
                return def;
        }

        public static float LoadFloatSetting(string setting, float def)
        {
            return LoadFloatSetting(setting, float.MinValue, float.MaxValue, def, String.Empty);
        }

        public static float LoadFloatSetting(string setting,
            float min, float max, float def)
        {
            return LoadFloatSetting(setting, min, max, def, String.Empty);
        }

        /// <summary>
        /// float.TryParse here uses the current culture, so the decimal separator accepted depends
        /// on the machine's culture settings.
        /// </summary>
        public static float LoadFloatSetting(string setting,
            float min, float max, float def, string error)
        {
            string value = ConfigurationManager.AppSettings[setting];
            float parsed = 0;
            if (!String.IsNullOrEmpty(value))
            {
                if (float.TryParse(value, out parsed))
                {
                    if (min != max && (parsed >= min && parsed <= max))
                        return parsed;
                    else if (!String.IsNullOrEmpty(error))
                        throw new ApplicationException(error);
                    else
                        return def;
                }
                else if (!String.IsNullOrEmpty(error))
                    throw new Exception(error);
                else
                    return def;
            }
            else
                return def;
        }

        public static string LoadStringSetting(string setting, string def)
        {
            return LoadStringSetting(setting, def, String.Empty);
        }

        /// <summary>
        /// An empty string stored in the config counts as missing and yields def or the error.
        /// </summary>
        public static string LoadStringSetting(string setting, string def, string error)
        {
            string value = ConfigurationManager.AppSettings[setting];
            if (!String.IsNullOrEmpty(value))
                return value;
            else if (!String.IsNullOrEmpty(error))
                throw new ApplicationException(error);
            else
                return def;
        }

        public static string LoadDirectorySetting(string setting, string def)
        {
            return LoadDirectorySetting(setting, def, false, String.Empty);
        }

        public static string LoadDirectorySetting(string setting, String def, bool create)
        {
            return LoadDirectorySetting(setting, def, create, String.Empty);
        }

        public static string LoadDirectorySetting(string setting,
            string def, bool create, string error)
        {
            // An empty error is passed here so a missing setting falls back to def rather than
            // throwing. The caller's error is applied only after the existence and create checks
            // below.
            string dir = LoadStringSetting(setting, def, String.Empty);
            if (Directory.Exists(dir))
                return dir;
            else
            {
                if (create == true)
                {
                    // Any failure while creating the directory is swallowed. Control then falls
                    // through to the error or def; it does not return the configured path.
                    try
                    {
                        Directory.CreateDirectory(dir);
                        return dir;
                    }
                    catch
                    {
                        // failed, try to fail out
                    }
                }
                // Reached when the path does not exist and was not created. The result is def, not
                // the configured value, so def can be returned without having been checked.
                if (!String.IsNullOrEmpty(error))
                    throw new ApplicationException(error);
                else
                    return def;
            }
        }

        public static string LoadFileSetting(string setting, string def)
        {
            return LoadFileSetting(setting, def, false, String.Empty);
        }

        public static string LoadFileSetting(string setting, string def, bool create)
        {
            return LoadFileSetting(setting, def, create, String.Empty);
        }

        public static string LoadFileSetting(string setting, string def, bool create, string error)
        {
            // As with directories, a missing setting gives def here, and that default path is then
            // tested and possibly created.
            string fileName = LoadStringSetting(setting, def, String.Empty);
            if (File.Exists(fileName))
                return fileName;
            else
            {
                try
                {
                    if (create == true)
                    {
                        // The new empty file is closed at once so no handle stays open on it.
                        FileStream stream = File.Create(fileName);
                        stream.Close();
                        stream.Dispose();
                        return fileName;
                    }
                }
                catch
                { }
                if (!String.IsNullOrEmpty(error))
                    throw new ApplicationException(error);
                else
                    return def;
            }
        }

        /// <summary>
        /// Only a null result, meaning the key is absent, triggers the second lookup; an empty
        /// string found in appSettings is returned as is. The fallback opens the executable
        /// configuration at the given assembly's Location. The method returns null if neither
        /// source has the key.
        /// </summary>
        public static String GetConfigValue(Assembly assemblyConfig, String keyName)
        {
            String returnValue = ConfigurationManager.AppSettings[keyName];
            if (returnValue == null)
            {
                // OK, let's see if it's in the Local/Roaming configs for the EXE
                Configuration config = ConfigurationManager.OpenExeConfiguration(assemblyConfig.Location);
                KeyValueConfigurationElement configItem = config.AppSettings.Settings[keyName];
                if (configItem != null)
                    returnValue = configItem.Value;
            }
            return returnValue;
        }
        #endregion

        #region Runtime support members
        public static void AddNet4Support(string pathToConfigFile)
        {
            // Load the .NET 4.0 configuration file 
            XmlDocument configDoc = new XmlDocument();
            // With no resolver, external resources such as DTDs referenced by the file are not
            // fetched while loading.
            configDoc.XmlResolver = null;
            if (File.Exists(pathToConfigFile))
                configDoc.Load(pathToConfigFile);
            else
                configDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration/>");

            // 
            // if startup node doesn't exist, we add the runtime nodes so they can be checked
            // in the next step (and the nodes will be created)
            XmlNode startupNode = configDoc.SelectSingleNode("//startup");
            // "//startup" picks the first startup element anywhere in the document, not only one
            // directly under the root.
            bool changed = false;

            if (configDoc.DocumentElement != null)
            {
                if (startupNode == null)
                {
                    startupNode = configDoc.DocumentElement.AppendChild(configDoc.CreateElement("startup"));
                }

                // Both calls are made before their results are combined, so each runtime element
                // is added even when the other was already present. v4.0 is appended first, so it
                // precedes v2.0.50727 in a newly created startup node.
                bool v4Added = AddNetRuntimeElement(configDoc, startupNode, "v4.0");
                bool v2Added = AddNetRuntimeElement(configDoc, startupNode, "v2.0.50727");
                changed = ((v4Added) || (v2Added));
            }

            // save the file back out (if there were changes)
            if (changed)
            {
                // This overwrites or creates the file at the same path with UTF-8 encoding and
                // indented formatting. A file that already held both entries is not rewritten.
                using (XmlTextWriter writer = new XmlTextWriter(pathToConfigFile, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    configDoc.WriteTo(writer);
                }
            }
        }

        /// <summary>
        /// The search only looks at direct supportedRuntime children of startupNode whose version
        /// attribute equals runtimeName. The method returns true only when it appended a new
        /// element.
        /// </summary>
        private static bool AddNetRuntimeElement(XmlDocument doc, XmlNode startupNode, String runtimeName)
        {
            //
            // if there are no runtime nodes to support v4.0 or v2.0.50727, we add them in.
            XmlNode supporedNet = startupNode.SelectSingleNode("supportedRuntime[@version='" + runtimeName + "']");
            if (supporedNet == null)
            {
                // Add the support for .NET 4.0
                // Add: <supportedRuntime version=”v4.0” />
                XmlElement xmlNet = doc.CreateElement("supportedRuntime");
                startupNode.AppendChild(xmlNet);

                // add the version attribute
                xmlNet.Attributes.Append(doc.CreateAttribute("version")).InnerText = runtimeName;

                return true;
            }

            return false;
        }
        #endregion

    }
}
