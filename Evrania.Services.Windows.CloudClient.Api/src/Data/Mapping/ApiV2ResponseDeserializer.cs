/*
 * Abstract base that gives reply types a way to parse JSON, either from text or straight from a
 * WebResponse. The WebResponse overload reads the whole body as text and passes it to the text
 * overload, so both go through the same DataContractJsonSerializer path. Every failure or empty
 * body ends as null, and no exception is rethrown.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using Common;
    using Logging;
    using System;
    using System.IO;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;

    [DataContract]
    public abstract class ApiV2ResponseDeserializer
    {
        private readonly ILog _log = LogFactory.GetLogger(typeof(ApiV2ResponseDeserializer));

        /// <summary>
        /// A null response string makes GetBytes throw; that is caught, logged and returned as
        /// null.
        /// </summary>
        public T Deserialize<T>(string response)
            where T : class
        {
            try
            {
                var ser = new DataContractJsonSerializer(typeof(T));
                // The text is encoded as UTF-8, which the JSON reader expects, so non-ASCII text in
                // the reply is kept intact.
                return ser.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(response))) as T;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("DISCO: Failed to deserialize API V2 Response. ", ex);
                }
            }
            return null;
        }

        public T Deserialize<T>(WebResponse webResponse)
            where T : class
        {
            try
            {
                // Only the body stream is disposed here; the WebResponse itself stays with the
                // caller.
                using (var responseStream = webResponse.GetResponseStream())
                {
                    if (responseStream == null)
                        return null;

                    string result;
                    // StreamReader defaults to UTF-8 and switches encoding if the body starts with
                    // a byte order mark.
                    using (var reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();
                    }
                    // A blank body returns null without logging, unlike a parse failure.
                    if (string.IsNullOrWhiteSpace(result))
                        return null;

                    return Deserialize<T>(result);
                }
            }
            catch (Exception ex)
            {
                // This catch covers reading the stream, including a null webResponse. Parse errors
                // are already handled inside the text overload.
                if (_log.IsErrorEnabled)
                {
                    _log.Error("DISCO: Failed to deserialize API V2 Stream Response. ", ex);
                }
                return null;
            }
        }
    }
}
