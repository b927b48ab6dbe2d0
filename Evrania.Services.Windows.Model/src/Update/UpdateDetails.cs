using System;
using System.Text;
using System.Xml.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model.Update {

    /// <summary>
    /// Update element for MSO Update XML file.
    /// </summary>
    [XmlRoot("update")]
    public class UpdateDetails {
        /// <summary>
        /// Gets or sets the notes URL to be displayed to end users.
        /// </summary>
        /// <value>
        /// The notes URL.
        /// </value>
        [XmlAttribute("notes")]
        public string NotesUrl { get; set; }

        /// <summary>
        /// Gets or sets the release date.
        /// </summary>
        /// <value>
        /// The release date.
        /// </value>
        [XmlAttribute("date")]
        public DateTime ReleaseDate { get; set; }

        /// <summary>
        /// Gets or sets the download details.
        /// </summary>
        /// <value>
        /// The download.
        /// </value>
        [XmlElement("download")]
        public DownloadDetails Download { get; set; }

        /// <summary>
        /// Gets or sets the product key details.
        /// </summary>
        /// <value>
        /// The product key.
        /// </value>
        [XmlElement("product-key")]
        public ProductKeyDetails ProductKey { get; set; }

        /// <summary>
        /// Gets or sets the product file details.
        /// </summary>
        /// <value>
        /// The product file.
        /// </value>
        [XmlElement("product-file")]
        public ProductFileDetails ProductFile { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString() {
            var buff = new StringBuilder();
            // ToString never fails on missing child elements. Each one is left out or replaced by
            // a placeholder.
            buff.AppendLine("Download url: " + ((Download == null) ? "<not provided>" : Download.ToString()));
            buff.AppendLine();

            if (ProductKey != null) {
                buff.AppendLine("Product key details:");
                buff.AppendLine(ProductKey.ToString());
            }

            if (ProductFile != null) {
                buff.AppendLine("Product file details:");
                buff.AppendLine(ProductFile.ToString());
            }

            return buff.ToString();
        }

        /// <summary>
        /// Throws NullReferenceException when the manifest entry has no product-key element.
        /// </summary>
        public LatestVersion ToLatestVersion(int downloadProgress = 0, bool downloadCompleted = false, string inboxNotificationBody = null) => new LatestVersion(ProductKey.ProductVersion, ReleaseDate, NotesUrl, downloadCompleted, downloadProgress, inboxNotificationBody);
    }
}
