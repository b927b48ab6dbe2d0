/*
 * Extension method that parses a JSON reply string into a data-contract type T. Any failure,
 * including a null string or malformed JSON, is logged and returns null, so callers check for null
 * instead of catching.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using Common;
    using Logging;
    using System;
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System.Text;

    public static class ApiV2Response
    {
        private static readonly ILog Log = LogFactory.GetLogger(typeof(ApiV2Response));

        public static T GetApiV2Response<T>(this string data) where T : class
        {
            try
            {
                var ser = new DataContractJsonSerializer(typeof(T));
                // The reply is encoded as UTF-8, which the serializer reads by default.
                return ser.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(data))) as T;
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("DISCO: Failed to deserialize API V2 Response. ", ex);
                }
            }
            return null;
        }
    }
}
