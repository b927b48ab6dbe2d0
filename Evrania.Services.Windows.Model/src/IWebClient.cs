/*
 * Fetches a URI as a string, or opens a download stream with supplied headers.
 */
using System;
using System.IO;
using System.Collections.Specialized;

namespace Evrania.Services.Windows.Model
{
    public interface IWebClient
    {
        string DownloadString(Uri uri);
        Stream OpenDownloadStream(Uri uri, NameValueCollection headers);

    }
}
