/*
 * JSON data contract holding a single Status string from a binding reply.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
	using System.Runtime.Serialization;
	using DataContract;
	
	[DataContract]
	internal class BindingResponseMetaRaw
    {
		[DataMember(Name = DataContractParameters.ParameterStatus)]
        public string Status { get; set; }
	}
}
