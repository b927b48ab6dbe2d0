/*
 * Data-contract shapes for the error side of API responses. A failure record pairs a key of
 * caller-chosen type with its list of errors. A meta block holds an optional HTTP status. A single
 * error carries a field, a code, a message and a retryable flag.
 */
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public sealed class ApiFailureRaw<T> where T : class
    {
        [DataMember(Name = "key")]
        public T Key { get; set; }

        [DataMember(Name = "errors")]
        public IEnumerable<ApiErrorRaw> Errors { get; set; }
    }

    [DataContract]
    public sealed class ApiMetaRaw
    {
        [DataMember(Name = "status")]
        public HttpStatusCode? Status { get; set; }
    }

    [DataContract]
    public sealed class ApiErrorRaw
    {
        [DataMember(Name = "field")]
        public string Field { get; set; }

        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "retryable")]
        public bool Retryable { get; set; }

        public override string ToString()
        {
            // Formats every member into one line for logs; null members show up as empty text.
            return $"Code: {Code} Message: {Message} Field: {Field} Retryable: {Retryable}";
        }
    }
}
