/*
 * Converts a raw attachment into a MailAttachment through RawClassMapper with an explicit name
 * map; a null input gives null.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using System.Collections.Generic;
    using Interfaces.Data;

    public sealed class RawMailAttachmentConverter : RawClassConverter<MailAttachmentRaw, MailAttachment>
    {
        public override MailAttachment Convert(MailAttachmentRaw rawClass)
        {
            if (rawClass == null)
            {
                return null;
            }

            // Keys are raw property names and values are target names. Id becomes Token and
            // Filename becomes Name, while the other four keep their names; raw properties not
            // listed are not copied.
            var dictionary = new Dictionary<string, string>
            {
                {"Id", "Token"},
                {"Filename", "Name"},
                {"ContentType", "ContentType"},
                {"ContentId", "ContentId"},
                {"Sha256", "Sha256"},
                {"Size", "Size"}
            };

            var converter = new RawClassMapper<MailAttachmentRaw, MailAttachment>(rawClass, dictionary);
            return converter.Instance;
        }        
    }
}
