/*
 * Implements the IWebClient calls for discovery and for streaming downloads over HTTP.
 * DownloadString stamps call-id headers and fetches a discovery document as a string. On a 301
 * response it follows the Location header by recursing, sharing one set of visited addresses so
 * that a redirect loop ends. OpenDownloadStream sends a GET with the caller's headers copied onto
 * the request and returns the raw response stream. In both, a WebException that carries an HTTP
 * response is rethrown as WebClientExceptionApi with status, description and headers; one without
 * a response is rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Exceptions;

namespace Evrania.Services.Windows.CloudClient.Api
{
   public class AppWebClientApi : IWebClient
   {
      private static readonly ILog _log = LogFactory.GetLogger<AppWebClientApi>();

      private const string DISCO = "DISCO";

      /// <summary>
      /// Performs a discovery GET; a 301 to an address not yet visited in this discovery is
      /// followed recursively.
      /// </summary>
      public string DownloadString(Uri uri) 
      {
         // A new set for each public call keeps redirect history from carrying over between
         // separate discoveries.
         return DownloadString(uri, new HashSet<Uri>());
      }

      private string DownloadString(Uri uri, HashSet<Uri> visited)
      {
         WebClient client = null;
         try
         {
            // The using block disposes the client before the catch runs, whether the download
            // returns or throws.
            using (client = new WebClient())
            {
               var callId = ApiHeaders.AddCallIdHeaders(client.Headers);
               if (_log.IsDebugEnabled)
               {
                  _log.Debug("{0}: DownloadString, CallId = {1}", DISCO, callId);
               }
               return client.DownloadString(uri);
            }
         }
         catch (WebException ex)
         {
            var response = ex.Response as HttpWebResponse;
            if (response == null)
            {
               if (_log.IsErrorEnabled)
               {
                  _log.Error("{0}: DownloadString, Discovery Failed with Status: {1}. {2}", DISCO, ex.Status.ToString(), ex.Message);
               }

               // A connection failure only gets an extra log line; it is rethrown like any other
               // failure without a response.
               if (MsoServiceWebException.IsConnectionFailure(ex))
               {
                  if (_log.IsErrorEnabled)
                     _log.Error("{0}: Connection Failure. Unable to connect to: {1}", DISCO, uri.ToString());
               }

               // Rethrowing with a bare throw keeps the original stack trace.
               throw;
            }

            Uri target;
            // A redirect is followed only when all of these hold: the status is 301; Location
            // resolves, with relative values resolved against uri; the target differs from uri;
            // uri is new to visited; and target is not in visited. visited.Add records the current
            // address as a side effect. Example A→B→A: at A, visited becomes {A} and B is
            // followed; at B, visited becomes {A,B}, A is already present, so the method throws
            // instead of looping.
            if (response.StatusCode == HttpStatusCode.MovedPermanently
                && Uri.TryCreate(uri, response.Headers[HttpResponseHeader.Location], out target)
                && target != uri
                && visited.Add(uri)
                && !visited.Contains(target))
            {
               // Rebuilding from scheme, authority and path-and-query drops any fragment that the
               // Location value carried.
               string location = string.Format("{0}://{1}{2}", target.Scheme, target.Authority, target.PathAndQuery);

               if (_log.IsDebugEnabled)
               {
                  _log.Debug(string.Format("The url has moved to {0}. Performing discovery recursively.", location));
               }

               return DownloadString(new Uri(location), visited);
            }

            // Any other HTTP status, or a 301 that is not followed, surfaces here with the
            // response URI attached.
            throw new WebClientExceptionApi(ex.Message, response.StatusCode, response.StatusDescription, response.Headers, ex, response.ResponseUri);
         }
      }

      /// <summary>
      /// Copies every key onto the request, overwriting values already set there. A null request or
      /// a null or empty collection leaves the request unchanged.
      /// </summary>
      private void MergeHeaders(HttpWebRequest request, NameValueCollection headers) 
      {
         if (request != null && headers != null && headers.Count > 0)
         {
            foreach (var key in headers.AllKeys)
            {
               request.Headers[key] = headers[key];
            }
         }
      }

      public Stream OpenDownloadStream(Uri uri, NameValueCollection headers)
      {
         try
         {
            var req = (HttpWebRequest) WebRequest.Create(uri);
            req.Method = "GET";
            MergeHeaders(req, headers);
            // GetResponse throws WebException on error statuses, and the catch below translates
            // it. The response is not disposed here, so the caller owns the returned stream and
            // must close it.
            var resp = (HttpWebResponse)req.GetResponse();
            return resp.GetResponseStream();
         }
         catch (WebException ex)
         {
            var response = ex.Response as HttpWebResponse;
            if (response != null)
            {
               // Unlike DownloadString, this passes null as the response URI.
               throw new WebClientExceptionApi(ex.Message, response.StatusCode, response.StatusDescription, response.Headers, ex, null);
            }
            throw;
         }
      }
   }
}
