/*
 * Joins query conditions with and or or. XmlSerializer writes the lowercase names, while the data
 * contract writes And and Or.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract]
    public enum ConditionalOperator
    {
        /// <summary>
        /// and condition
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "and")]
        And,

        /// <summary>
        /// or condition
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "or")]
        Or,
    }
}
