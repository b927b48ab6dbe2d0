/*
 * Holds an avatar as a type string plus raw image bytes. One constructor takes the bytes directly;
 * the other decodes them from a Base64 string.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class Avatar
    {
        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public byte[] Image { get; set; }

        public Avatar()
        {
        }

        public Avatar(string avatarType, byte[] avatarImage)
        {
            this.Type = avatarType;
            this.Image = avatarImage;
        }

        public Avatar(string avatarType, string base64Avatar)
        {
            this.Type = avatarType;

            // A null, empty or blank string leaves Image null. Malformed Base64 still makes
            // Convert throw a FormatException on the next step.
            if (string.IsNullOrWhiteSpace(base64Avatar))
            {
                return;
            }

            this.Image = Convert.FromBase64String(base64Avatar);
        }
    }
}
