/*
 * Turns request objects into JSON text with DataContractJsonSerializer. A derived request type
 * calls a protected Serialize with itself once its fields are set, as TtpRecallMessagePayloadRaw
 * does in its constructor. The result is kept in JsonPayload. The public overload does the work
 * and returns an empty string after logging any failure, so a failed call leaves JsonPayload empty
 * rather than null.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using Common;
    using Logging;
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;

    /// <summary>
    /// Marked as a data contract so derived data contracts can inherit from it. JsonPayload has no
    /// DataMember, so it is never written into the JSON.
    /// </summary>
    [DataContract]
    public abstract class ApiV2PayloadSerializer
    {
        private readonly ILog _log = LogFactory.GetLogger(typeof(ApiV2PayloadSerializer));

        public string JsonPayload { get; private set; }

        protected void Serialize<T>(T value) 
            where T : class
        {
            JsonPayload = Serialize(value, Encoding.UTF8, false);
        }

        /// <summary>
        /// With the simple dictionary format, a dictionary is written as a JSON object whose
        /// members are its keys, instead of an array of Key/Value objects.
        /// </summary>
        protected void Serialize<T>(T value, bool useSimpleDictionaryFormat)
            where T : class
        {
            JsonPayload = Serialize(value, Encoding.UTF8, useSimpleDictionaryFormat);
        }

        public string Serialize<T>(T value, Encoding encoding, bool useSimpleDictionaryFormat)
            where T : class
        {
            try
            {
                // The contract comes from the static type T, not from the runtime type of value.
                var serializer = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = useSimpleDictionaryFormat });
                using (var memoryStream = new MemoryStream())
                {
                    using (var writer = JsonReaderWriterFactory.CreateJsonWriter(memoryStream, encoding))
                    {
                        // Disposing the writer before ToArray pushes everything it buffered into
                        // the stream.
                        serializer.WriteObject(writer, value);
                    }
                    // The same encoding both writes and decodes the bytes, so the text matches
                    // what was written.
                    return encoding.GetString(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to create json payload. ", ex);
                }
            }
            return string.Empty;
        }
    }
}
