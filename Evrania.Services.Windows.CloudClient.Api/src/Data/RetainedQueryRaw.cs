/*
 * Holds a saved archive search, with its query kept as XML text, and converts it into a
 * RetainedQuery.
 */
using System;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class RetainedQueryRaw
    {
        [DataMember(Name="id")]
        public string Id { get; set; }

        [DataMember(Name="search")]
        public string SearchXml { get; set; }

        [DataMember(Name="created")]
        public string Created { get; set; }

        [DataMember(Name="name")]
        public string Name { get; set; }

        public RetainedQuery ToRetainedQuery()
        {
            // A null, empty or blank Created gives DateTime.MinValue. Any other text goes through
            // FromApiDateTime, whose result is then converted to UTC.
            var created = string.IsNullOrWhiteSpace(Created) ? DateTime.MinValue : Created.FromApiDateTime();
            return new RetainedQuery(Id, Name, SearchXml, created.ToUniversalTime());
        }
    }
}
