using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Model.Update {
    /// <summary>
    /// Root node for the evrania-update.xml file that indicates what version is current and required.
    /// </summary>
    [XmlRoot("evrania-update")]
    public class UpdateManifest {
        /// <summary>
        /// Gets or sets the updates.
        /// </summary>
        /// <value>
        /// The updates.
        /// </value>
        [XmlArray("updates")]
        [XmlArrayItem("update")]
        public UpdateDetails[] Updates { get; set; }
        
        /// <summary>
        /// Reads from URI location.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static UpdateManifest ReadFromUri(string uri) {

            // Deserialize throws InvalidOperationException for XML whose root is not
            // evrania-update.
            XmlSerializer serializer = new XmlSerializer(typeof(UpdateManifest));
            
            // The scheme of the uri picks the WebRequest handler, and an unsupported scheme
            // throws. The response is read in full before it is disposed.
            WebRequest request = WebRequest.Create(uri);
            using (var response = request.GetResponse()) {
                using (var stream = response.GetResponseStream()) {
                    return serializer.Deserialize(stream) as UpdateManifest;
                }
            }
        }
    }
}
