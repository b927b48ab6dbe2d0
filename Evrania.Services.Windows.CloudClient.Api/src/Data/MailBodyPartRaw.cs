/*
 * Holds the content of one body part under the "content" key.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class MailBodyPartRaw
    {
        public MailBodyPartRaw()
        {
        }

        /// <summary>
        /// A null argument becomes an empty string, so this constructor never leaves Content null;
        /// the parameterless one does.
        /// </summary>
        public MailBodyPartRaw(string content)
        {
            if (content == null) content = string.Empty;

            Content = content;
        }

        [DataMember(Name = "content")]
        public string Content { get; set; }
    }
}
