/*
 * Describes a paged call: the URI, method and name to call, the fields and page size, and whether
 * a next page follows and with which token.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    public interface INextPageMetadata
    {
        [DataMember]
        string Uri { get; set; }

        [DataMember]
        string Method { get; set; }

        [DataMember]
        string Name { get; set; }

        [DataMember]
        bool HasNextPage { get; }

        [DataMember]
        string NextPageToken { get; }

        [DataMember]
        string Fields { get; set; }

        [DataMember]
        int PageSize { get; set; }
    }
}
