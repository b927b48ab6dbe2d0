using System.Xml.Serialization;

namespace Evrania.Services.Windows.Model.Update {
    /// <summary>
    /// MSO Update file download element.
    /// </summary>
    [XmlRoot("download")]
    public class DownloadDetails {

        /// <summary>
        /// Gets or sets the url to download the MSO update.
        /// </summary>
        /// <value>
        /// The url.
        /// </value>
        [XmlAttribute("url")]
        public string Url { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString() {
            // An empty url is shown the same as a missing one.
            if (!string.IsNullOrEmpty(Url))
                return Url;
            return "<none>";
        }
    }
}
