using System.Text;
using System.Xml.Serialization;
using Evrania.Services.Windows.Model.Utils;

namespace Evrania.Services.Windows.Model.Update {
    /// <summary>
    /// Product file details element for the Evrania Update file.
    /// </summary>
    [XmlRoot("product-file")]
    public class ProductFileDetails {
        /// <summary>
        /// The name of the file with the preceeding path 
        /// a relative path will be assume when path is omitted
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        [XmlAttribute("file-name")]
        public string FileName { get; set; }

        /// <summary>
        /// The size of the file in bytes
        /// </summary>
        /// <value>
        /// The size of the file.
        /// </value>
        [XmlAttribute("file-size")]
        public long FileSize { get; set; }

        /// <summary>
        /// MD5 Hash of the file contents to verify information is reliable
        /// </summary>
        /// <value>
        /// The file hash.
        /// </value>
        [XmlAttribute("file-hash")]
        public string FileHash { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString() {
            var buff = new StringBuilder();
            buff.AppendLine("File name:\t" + FileName);
            // A negative size becomes a very large value when cast to ulong.
            buff.AppendLine("File size:\t" + ByteFormat.ToString((ulong)FileSize));
            // The hash is shown as given. This class does not check it against any file.
            buff.AppendLine("File hash:\t" + FileHash);
            return buff.ToString();
        }
    }
}
