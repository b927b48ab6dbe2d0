/*
 * JSON data contract for a failed binding reply: an array of error entries plus a nested object
 * read into BindingResponseRaw.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
	using System.Runtime.Serialization;
	using DataContract;
	
	[DataContract]
	internal class BindingResponseFailRaw
	{
		[DataMember(Name = DataContractParameters.ParameterErrors)]
        public BindingResponseErrorRaw[] Errors { get; set; }
		[DataMember(Name = DataContractParameters.ParameterKey)]
        public BindingResponseRaw Key { get; set; }
    }
}
