/*
 * Builds the request that submits a verification code. The code and an optional binding duration
 * go into a one-element "data" array, which is serialized at construction.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Runtime.Serialization;
    using Mapping;

	[DataContract(Namespace="")]
	public class ApiV2LoginVerificationCodePayloadRaw:ApiV2PayloadSerializer
	{
		public ApiV2LoginVerificationCodePayloadRaw(string verificationCode = null, int bindingDuration = 0)
		{
			_payloadRaw = new[] { new Data(verificationCode, bindingDuration)};

			Serialize(this);
		}
		[DataMember(Name = "data")]
		private Data[] _payloadRaw;

		[DataContract]
		private class Data
		{
			/// <summary>
			/// A duration of 0 is omitted, but "code" has no such setting and is written even when
			/// null.
			/// </summary>
			[DataMember(Name = "bindingDuration", EmitDefaultValue = false)]	public int BindingDuration;
			[DataMember(Name = "code")] public string Code;

			public Data(string verificationCode, int bindingDuration)
			{
				Code = verificationCode;
				BindingDuration = bindingDuration;
			}
		}
	}
}
