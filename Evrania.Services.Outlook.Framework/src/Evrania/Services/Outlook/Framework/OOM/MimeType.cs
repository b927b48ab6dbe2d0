using System.Web;

namespace Evrania.Services.Outlook.Framework.OOM
{
    /// <summary>
    /// MIME type of a file from its name (the framework's extension table; application/octet-stream when unknown).
    /// </summary>
    internal static class MimeType
    {
        public static string GetMimeType(string fileName)
        {
            return MimeMapping.GetMimeMapping(fileName ?? string.Empty);
        }
    }
}
