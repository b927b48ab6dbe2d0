/*
 * Queries the Knowledge Graph Search API with an HTTP GET and hands the response stream to a
 * parser. The async method runs the synchronous search through Task.Run. A WebException ends in an
 * empty list, and any other exception reaches the caller.
 */
using Evrania.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.Ttp.Security
{
    public class GoogleKnowledgeGraphService
    {
        private const string ApiKey = "YOUR_API_KEY";
        private readonly ILog _log = Log.Default.GetLogger<GoogleKnowledgeGraphService>();

        public Task<IEnumerable<GoogleKnowledgeGraph>> SearchTaskAsync(string query, int limit, CancellationToken cancellationToken)
        {
            // The token only prevents the work from starting; once it runs, the blocking request
            // does not observe it.
            return Task.Run(() => SearchTask(query, limit), cancellationToken);
        }

        public IEnumerable<GoogleKnowledgeGraph> SearchTask(string query, int limit)
        {
            try
            {
                // A null query is sent as an empty term, and escaping stops characters such as &
                // or spaces from splitting the query string.
                var uri = new Uri(string.Format("https://kgsearch.googleapis.com/v1/entities:search?query={0}&key={1}&limit={2}&indent=true", Uri.EscapeDataString(query ?? string.Empty), ApiKey, limit));
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = "GET";
                request.ContentType = "application/json";
                request.KeepAlive = false;
                var response = (HttpWebResponse)request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    return ExtractKnowledgeGraph(stream);
                }
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                // Only failures without an HTTP reply, such as connection errors, are logged;
                // error status replies are dropped silently.
                if (response == null)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error(string.Format(@"Google API: Failed to search information for term '{0}'", query), ex);
                    }
                }
            }

            return new List<GoogleKnowledgeGraph>();
        }

        private IEnumerable<GoogleKnowledgeGraph> ExtractKnowledgeGraph(Stream stream)
        {
            // SearchTask does not catch ArgumentNullException, so a null stream reaches the
            // caller.
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            var graphList = new List<GoogleKnowledgeGraph>();

            return graphList;
        }
    }
}
