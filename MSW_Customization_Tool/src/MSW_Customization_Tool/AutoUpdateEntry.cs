using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Xml;
using Evrania.Services.Common;

namespace MSW_Customization_Tool {
    /// <summary>
    /// Represents a model for entries under the element updates/update.
    /// </summary>
    public class AutoUpdateEntry {
        /// <summary>
        /// The full path to the MSI of this update entry.
        /// </summary>
        public readonly string MsiPath;
        /// <summary>
        /// Is this update describing a 64-bit product.
        /// </summary>
        public readonly bool Is64Bit;
        /// <summary>
        /// The version of this MSI package.
        /// </summary>
        public readonly string Version;
        /// <summary>
        /// The product code of this MSI package.
        /// </summary>
        public readonly string ProductCode;
        /// <summary>
        /// The product language.
        /// </summary>
        public readonly string Language;
        /// <summary>
        /// The MSI package file name.
        /// </summary>
        public readonly string FileName;
        /// <summary>
        /// The size of the MSI file in bytes.
        /// </summary>
        public readonly long FileSize;
        /// <summary>
        /// The MD5 hash for the MSI file.
        /// </summary>
        public readonly string FileMd5;
        /// <summary>
        /// The last write date for the MSI file.
        /// </summary>
        public readonly DateTime FileDate;

        /// <summary>
        /// The URL to download this update from.
        /// </summary>
        public string DownloadUrl;
        /// <summary>
        /// The URL to the release notes for this update.
        /// </summary>
        public string ReleaseNotesUrl;

        /// <summary>
        /// Create a new AutoUpdate instance from an MSI file.
        /// </summary>
        public AutoUpdateEntry(string msiPath) {
            // The path is kept as given and every file detail below is read from it, so it must
            // name an existing, readable package.
            MsiPath = msiPath;
            using (MsiDao dao = new MsiDao(MsiPath)) {
                // A null value marks a package without this property, which is rejected before any
                // other field is filled.
                string packageCode = dao.ReadString("EvraniaInstaller");
                if (packageCode == null) {
                    throw new Exception("Please select a valid Evrania for Outlook installer.");
                }

                // Product code and language are fixed values, not read from the package, so every
                // descriptor written carries the same ones.
                ProductCode = "MSW";

                Version = dao.ReadString("ProductVersion");
                Is64Bit = dao.Is64BitMsi;
                Language = "en-US";

                // Size and write time come from the file system at construction time; if the file
                // changes later, the entry no longer matches it.
                FileInfo fileInfo = new FileInfo(MsiPath);
                FileName = Path.GetFileName(MsiPath);
                FileSize = fileInfo.Length;
                FileDate = fileInfo.LastWriteTime;
                FileMd5 = HashUtils.CalculateFileMd5(MsiPath);
            }
        }

        /// <summary>
        /// Creates or overwrites the file as UTF-8 with two-space indentation, then writes the
        /// whole descriptor.
        /// </summary>
        public void WriteTo(String fileName) {
            using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8)) {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.IndentChar = ' ';
                WriteTo(writer);
            }
        }

        /// <summary>
        /// Writes a complete document with one update under evrania-update/updates. The end calls
        /// must stay paired with the start calls in reverse order.
        /// </summary>
        public void WriteTo(XmlWriter writer) {
            writer.WriteStartDocument();

            writer.WriteStartElement("evrania-update");
            writer.WriteStartElement("updates");
            writer.WriteStartElement("update");

            // The notes attribute is left out entirely when no release-notes URL is set.
            if (!string.IsNullOrEmpty(this.ReleaseNotesUrl))
            {
                writer.WriteAttributeString("notes", ReleaseNotesUrl);
            }

            // The date is serialized in local time, taken from the file's last write time.
            writer.WriteAttributeString("date", XmlConvert.ToString(FileDate, XmlDateTimeSerializationMode.Local));

            writer.WriteStartElement("product-key");
            writer.WriteAttributeString("product-code", ProductCode);
            writer.WriteAttributeString("version", Version);
            writer.WriteAttributeString("bitness", Is64Bit ? "X64" : "X32");
            writer.WriteAttributeString("language", Language);
            writer.WriteEndElement();

            writer.WriteStartElement("product-file");
            writer.WriteAttributeString("file-name", FileName);
            writer.WriteAttributeString("file-size", FileSize.ToString());
            writer.WriteAttributeString("file-hash", FileMd5);
            writer.WriteEndElement();

            writer.WriteStartElement("download");
            // DownloadUrl is never checked here, so a caller has to set it before writing.
            writer.WriteAttributeString("url", DownloadUrl);
            writer.WriteEndElement();

            // Closes update; the two calls below close updates and evrania-update.
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
    }
}
