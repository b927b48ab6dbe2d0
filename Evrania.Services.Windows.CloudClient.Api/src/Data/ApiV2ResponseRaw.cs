/*
 * A generic response envelope holding data items, a meta block and a failure list, filled from a
 * string or a WebResponse through the deserializer base. Each constructor deserializes into a
 * second instance and copies its three properties across. A null result leaves them all null.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Runtime.Serialization;
    using Mapping;

    [DataContract(Namespace="")]
	public class ApiV2ResponseRaw<TData> : ApiV2ResponseDeserializer
		where TData:class
	{
		[DataMember(Name = "data")]
		public IEnumerable<TData> Data { get; set; }

		[DataMember(Name = "meta")]
		public ApiMetaRaw Meta { get; set; }

		[DataMember(Name = "fail", IsRequired = false)]
		public IEnumerable<ApiFailureRaw<TData>> Failures { get; set; }

		/// <summary>
		/// Returns the first failure, or null when the list is null or empty.
		/// </summary>
		public ApiFailureRaw<TData> ApiFailureRaw
		{
			get
			{
				return Failures != null && Failures.Any() ? Failures.First() : null;
			}
		}

		public ApiErrorRaw ApiErrorRaw
		{
			get
			{
				// Walks to the first error of the first failure, returning null at any empty or
				// missing level instead of throwing.
				return 
					Failures != null 
					&& Failures.Any() 
					&& Failures.First().Errors != null 
					&& Failures.First().Errors.Any() 
							? Failures.First().Errors.First() 
							: null;
			}
		}

		public ApiV2ResponseRaw()
		{

		}

		/// <summary>
		/// A null string returns at once without calling Deserialize.
		/// </summary>
		public ApiV2ResponseRaw(string response)
		{
			if (response == null) return;
			var parsed = Deserialize<ApiV2ResponseRaw<TData>>(response);
			if (parsed == null) return;
			Data = parsed.Data;
			Meta = parsed.Meta;
			Failures = parsed.Failures;
		}

		public ApiV2ResponseRaw(WebResponse webResponse)
		{
			var parsed = Deserialize<ApiV2ResponseRaw<TData>>(webResponse);
			if (parsed == null) return;
			Data = parsed.Data;
			Meta = parsed.Meta;
			Failures = parsed.Failures;
		}
	}
}
