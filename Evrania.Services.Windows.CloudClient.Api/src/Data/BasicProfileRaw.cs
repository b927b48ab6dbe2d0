/*
 * Holds a user profile: email address, display name, and an avatar as base64 text with its MIME
 * type. The avatar must be decoded before it is used as an image.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace="")]
	public class BasicProfileRaw
	{
		[DataMember(Name = "emailAddress")] 
		public string EmailAddress { get; set; }
		
		[DataMember(Name = "displayName")]
		public string DisplayName { get; set; }

		[DataMember(Name = "avatarMimeType")]
		public string AvatarMimeType { get; set; }

		[DataMember(Name = "base64Avatar")]
		public string Base64Avatar { get; set; }
	}
}
