using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite type for a search query to perform on archive.
    /// </summary>
    [DataContract]
    [XmlRoot("xmlquery")]
    public class ArchiveQuery : IEquatable<ArchiveQuery>, ICloneable
    {
        /// <summary>
        /// Search query metadata.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "metadata")]
        public QueryMetadata Metadata
        {
            get;
            set;
        }

        /// <summary>
        /// Search query context.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "context")]
        public QueryContext Context
        {
            get;
            set;
        }

        /// <summary>
        /// Search query filter.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "filter")]
        public QueryConditionalContainer Filter
        {
            get;
            set;
        }

        /// <summary>
        /// Search query search.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "search")]
        public QueryConditionalContainer Search
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether the specified query is equal to this one.
        /// </summary>
        /// <param name="other">An archive search query.</param>
        /// <returns>True if equal, false otherwise.</returns>
        public bool Equals(ArchiveQuery other)
        {
            return base.Equals(other);
        }

        /// <summary>
        /// Returns the xml representation of this query.
        /// </summary>
        /// <returns>A string representation of this query.</returns>
        /// <exception cref="InvalidOperationException">Cannot serialize the xml.</exception>
        public override string ToString()
        {
            using (var sw = new StringWriter())
            {
                // With no XML declaration, the text starts directly at the xmlquery root element.
                var settings = new XmlWriterSettings
                {
                    OmitXmlDeclaration = true,
                    Encoding = System.Text.Encoding.UTF8
                };

                var xmlSerializerNamespace = new XmlSerializerNamespaces();
                xmlSerializerNamespace.Add("", ""); // Ensure there is no default namespace.

                using (var writer = XmlWriter.Create(sw, settings))
                {
                    // For this constructor form the framework caches the generated serializer per
                    // type, so repeated calls do not regenerate it.
                    var xmlSerializer = new XmlSerializer(typeof (ArchiveQuery));
                    xmlSerializer.Serialize(writer, this, xmlSerializerNamespace);
                    return sw.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the archive query from a string representing the xml query.
        /// </summary>
        /// <param name="xmlQuery">An xml representation of the query.</param>
        /// <returns>An <see cref="ArchiveQuery">archive search query.</see></returns>
        /// <exception cref="ArgumentNullException">The xml is null or empty.</exception>
        /// <exception cref="InvalidOperationException">Cannot deserialize the xml.</exception>
        public virtual object FromString(string xmlQuery)
        {
            // An empty string throws ArgumentNullException too, not ArgumentException. Malformed
            // XML surfaces as InvalidOperationException from the serializer.
            if (string.IsNullOrEmpty(xmlQuery))
            {
                throw new ArgumentNullException("xmlQuery");
            }

            using (var sr = new StringReader(xmlQuery))
            {
                var xmlSerializer = new XmlSerializer(typeof(ArchiveQuery));
                // This returns a new instance and leaves this one unchanged, so callers must use
                // the return value. Elements not mapped by the XML attributes are ignored rather
                // than rejected.
                return (ArchiveQuery)xmlSerializer.Deserialize(sr);
            }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public object Clone()
        {
            // This makes a deep copy through an XML round trip. Only what XmlSerializer writes
            // survives, and a failure in either step throws InvalidOperationException.
            return FromString(ToString());
        }
    }
}
