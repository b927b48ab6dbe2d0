/*
 * Serializable stationery settings sent under lowercase wire names, with the template IDs mapped
 * to shorter names: HtmlTemplateId travels as "htmltemplate" and TextTemplateId as "texttemplate".
 * No constructor is declared, so the implicit one leaves numbers at zero, flags false and texts
 * null.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class Stationery
    {
        [DataMember(Name = "itemid")]
        public int ItemId { get; set; }

        [DataMember(Name = "version")]
        public int Version { get; set; }

        [DataMember(Name = "createhtml")]
        public bool CreateHtml { get; set; }

        [DataMember(Name = "uniquetext")]
        public string UniqueText { get; set; }

        [DataMember(Name = "htmltemplate")]
        public int HtmlTemplateId { get; set; }

        [DataMember(Name = "texttemplate")]
        public int TextTemplateId { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "linkimages")]
        public bool LinkImages { get; set; }

        [DataMember(Name = "survey")]
        public bool Survey { get; set; }

        [DataMember(Name = "shortcode")]
        public string ShortCode { get; set; }
    }
}
