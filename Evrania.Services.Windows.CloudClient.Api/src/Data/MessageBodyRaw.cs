/*
 * Wraps a message body string under the "content" key.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class MessageBodyRaw
    {
        /// <summary>
        /// Stores the argument as given, null included; unlike MailBodyPartRaw, there is no
        /// parameterless constructor.
        /// </summary>
        public MessageBodyRaw(string contents)
        {
            Contents = contents;
        }

        [DataMember(Name = "content")]
        public string Contents { get; set; }
    }
}
