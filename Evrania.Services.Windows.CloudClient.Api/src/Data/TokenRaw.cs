/*
 * Wraps a single file token for the hyphenated "file-token" key, which cannot be a C# property
 * name.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class TokenRaw
    {
        public TokenRaw()
        {
            
        }

        public TokenRaw(string token)
        {
            Token = token;
        }

        [DataMember(Name="file-token")]
        public string Token { get; set; }
    }
}
