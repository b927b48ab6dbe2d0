/*
 * JSON data contract for one error entry in a failed binding reply, with member names taken from
 * shared constants. Code, Message and Retryable are all declared as strings.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
	using System.Runtime.Serialization;
	using DataContract;
	
	[DataContract]
	internal class BindingResponseErrorRaw
    {
		[DataMember(Name = DataContractParameters.ParameterCode)]
        public string Code { get; set; }

		[DataMember(Name = DataContractParameters.ParameterMessage)]
        public string Message { get; set; }

		[DataMember(Name = DataContractParameters.ParameterRetryable)]
        public string Retryable { get; set; }
    }
}
