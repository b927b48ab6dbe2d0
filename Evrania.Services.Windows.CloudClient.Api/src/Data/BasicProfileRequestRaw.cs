/*
 * Requests a basic profile by email address, with a flag that chooses whether the avatar is
 * included. Both members are written even when null or false.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace="")]
	public class BasicProfileRequestRaw
	{
		[DataMember(Name = "includeAvatar")]
		public bool IncludeAvatar { get; set; }

		[DataMember(Name = "emailAddress")]
		public string EmailAddress { get; set; }

		public BasicProfileRequestRaw() {}

		public BasicProfileRequestRaw(string emailAddress, bool includeAvatar)
		{
			EmailAddress = emailAddress;
			IncludeAvatar = includeAvatar;
		}
	}
}
