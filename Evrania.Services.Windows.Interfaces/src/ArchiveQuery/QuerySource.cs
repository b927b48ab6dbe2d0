namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// The query source.
    /// </summary>
    [DataContract]
    public enum QuerySource
    {
        /// <summary>
        /// Run this search against non-admin spaces
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "emailarchive")]
        EmailArchive,

        /// <summary>
        /// Run this search against admin folders and labels
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "emailarchive")]
        AdminSpaces
    }
}
