/*
 * Abstract base for reset-password results, carrying the response token under the JSON name
 * "token". Code outside the assembly can set it only through the constructor.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "")]
	public abstract class BaseResetCloudPasswordResultDataRaw
	{
		protected BaseResetCloudPasswordResultDataRaw(string responseToken)
		{
			ResponseToken = responseToken;
		}

		[DataMember(Name = "token")]
		public string ResponseToken { get; internal set; }
	}
}
