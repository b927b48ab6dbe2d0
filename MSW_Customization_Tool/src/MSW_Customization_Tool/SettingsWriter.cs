/*
 * Writes a Settings instance into a password-protected zip holding one config.xml entry, laid out
 * as evrania/settings with section elements named global, session and capabilities that hold
 * option or capability elements, the shape SettingsReader parses back. Each section override wraps
 * the base class output in its own element, and every value ends up in WriteSetting. In test mode
 * nothing is opened or written: WriteSetting only records that something would have been written,
 * which HasChanges reports. Dispose releases a writer or zip stream that a failed write left open.
 */
using System;
using System.IO;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;


namespace MSW_Customization_Tool
{
    internal class SettingsWriter : SettingsWriterBase, IDisposable
    {
        private XmlTextWriter _writer;

        private readonly string _mcxFilePath;
        private string _tmpXmlPath;
        private ZipOutputStream _zipStream;
        private bool _testMode;
        private bool _hasChanges;
        private bool _capabilityMode;

        public SettingsWriter(string mcxFilePath)
        {
            _mcxFilePath = mcxFilePath;
        }

        public bool TestMode
        {
            get
            {
                return _testMode;
            }
            set
            {
                _testMode = value;
                // Turning test mode on resets HasChanges so each dry run starts from false;
                // turning it off keeps the last result.
                if (value == false)
                    return;

                // Fresh start when enabling test mode
                _hasChanges = false;
            }
        }

        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
        }

        /// <summary>
        /// Opening and closing the archive around the base call makes every section element land
        /// inside evrania/settings.
        /// </summary>
        public override void WriteSettings(Settings settings)
        {
            // In test mode _writer is never created, so every _writer call in this class sits
            // behind the same check.
            if (_testMode == false)
            {
                StartZipDocument();
            }

            base.WriteSettings(settings);

            if (_testMode == false)
            {
                EndZipDocument();
            }
        }

        public override void WriteGlobalSettings(Settings settings)
        {
            if (_testMode == false)
            {
                _writer.WriteStartElement("global");
            }

            base.WriteGlobalSettings(settings);

            if (_testMode == false)
            {
                _writer.WriteEndElement();
            }
        }

        public override void WriteSessionOptions(Settings settings)
        {
            if (_testMode == false)
            {
                _writer.WriteStartElement("session");
            }

            base.WriteSessionOptions(settings);

            if (_testMode == false)
            {
                _writer.WriteEndElement();
            }
        }

        public override void WriteCapabilities(Settings settings)
        {
            if (_testMode == false)
            {
                _writer.WriteStartElement("capabilities");
            }

            try
            {
                // Makes WriteOption emit capability elements; the finally block restores option
                // elements, and an exception in the loop ends it without reaching the caller.
                _capabilityMode = true;
                foreach (string cap in settings.DisabledCaps)
                {
                    // FALSE is the only capability value SettingsReader keeps, so each disabled
                    // name round-trips.
                    WriteSetting(cap, "FALSE");
                }
            }
            catch
            {
            }
            finally
            {
                _capabilityMode = false;
            }

            if (_testMode == false)
            {
                _writer.WriteEndElement();
            }
        }

        protected override void WriteSetting(string name, string value)
        {
            // One call is enough to mark the output as changed, so HasChanges is true when any
            // override or disabled capability exists.
            if (_testMode)
            {
                _hasChanges = true;
            }
            else
            {
                WriteOption(name, value);
            }
        }

        protected override void WriteSetting(ISetting setting)
        {
            // Only settings with an override are written, so values left at their defaults never
            // appear in the file.
            if (setting.HasOverride)
            {
                WriteSetting(setting.Name, setting.OverrideText);
            }
        }

        private void StartZipDocument()
        {
            // Create writer
            _zipStream = new ZipOutputStream(File.Create(_mcxFilePath))
                             {
                                 IsStreamOwner = true
                             };
            // File.Create has already replaced any existing file, and IsStreamOwner makes closing
            // the zip stream close the file too; level 3 is on the library's 0 to 9 scale.
            _zipStream.SetLevel(3);
            // This must equal the password SettingsReader opens the archive with, or the archive
            // cannot be read back.
            _zipStream.Password = "ARCHIVE_PASSWORD_PLACEHOLDER";

            // The reader looks for exactly this root-level entry name.
            ZipEntry entry = new ZipEntry("config.xml") { DateTime = DateTime.Now };
            _zipStream.PutNextEntry(entry);
            // A null encoding makes XmlTextWriter write UTF-8.
            _writer = new XmlTextWriter(_zipStream, null)
            {
                Formatting = Formatting.Indented
            };
            _writer.WriteStartDocument();
            _writer.WriteStartElement("evrania");
            _writer.WriteStartElement("settings");
        }

        private void EndZipDocument()
        {
            try
            {
                // Closes the settings and evrania elements opened in StartZipDocument.
                _writer.WriteEndElement();
                _writer.WriteEndElement();
                _writer.WriteEndDocument();
                _writer.Flush();
            }
            finally
            {
                // If ending the document throws, _writer is cleared but _zipStream stays set, so
                // Dispose still closes the zip stream.
                _writer = null;
            }
            // The entry is closed before the stream so the archive is finished before the file
            // closes.
            _zipStream.CloseEntry();
            _zipStream.Close();
            _zipStream = null;
        }

        private void WriteOption(string name, string value)
        {
            // The element name depends on _capabilityMode, which only WriteCapabilities sets.
            _writer.WriteStartElement(_capabilityMode ? "capability" : "option");
            _writer.WriteAttributeString("name", name);
            _writer.WriteAttributeString("value", value);
            _writer.WriteEndElement();
        }


        /// <summary>
        /// Each release step swallows its own exception, so a failure closing one stream does not
        /// stop the rest.
        /// </summary>
        public void Dispose()
        {
            if (_writer != null)
            {
                try
                {
                    _writer.Close();
                }
                catch
                {

                }
                _writer = null;
            }

            if (_zipStream != null)
            {
                try
                {
                    _zipStream.Dispose();
                }
                catch
                {

                }
                _zipStream = null;
            }

            if (_tmpXmlPath != null)
            {
                if (File.Exists(_tmpXmlPath))
                {
                    try
                    {
                        File.Delete(_tmpXmlPath);
                    }
                    catch
                    {
                    }
                }
                _tmpXmlPath = null;
            }
        }
    }
}
