using System.Web;

namespace Evrania.Services.Common
{
	/// <summary>
	/// MIME types of files, from the framework's extension table (application/octet-stream when unknown).
	/// </summary>
	public static class MimeType
	{
		public static string GetMimeType(string fileName)
		{
			return MimeMapping.GetMimeMapping(fileName);
		}

		public static string GetMimeTypeFromExtension(string extension)
		{
			return GetMimeType(extension.StartsWith(".") ? extension : "." + extension);
		}
	}
}
