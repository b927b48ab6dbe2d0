using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data.Ttp
{
    /// <summary>
    /// Holds the result of decoding a short URL, and Url matters only when Success is true.
    /// </summary>
    [DataContract]
    public class TtpDecodedShortUrlRaw
    {
        [DataMember(Name = "success")]
        public bool Success { get; set; }

        [DataMember(Name = "url")]
        public string Url { get; set; }
    }
}
