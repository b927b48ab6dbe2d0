/*
 * Contract that turns a full URL, given as a string or a Uri, into a value of the same type.
 */
using System;

namespace Evrania.Services.Windows.CloudClient.Api.Discovery
{
	public interface IUrlAuthorityExtractor
	{
		string Extract(string fullUrl);
		Uri Extract(Uri fullUri);
	}
}
