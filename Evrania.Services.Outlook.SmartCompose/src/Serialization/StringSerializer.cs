namespace Evrania.Services.Outlook.SmartCompose.Serialization
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    using Logging;

    /// <summary>
    /// XML serializer for strings 
    /// </summary>
    public static class StringSerializer
    {
        /// <summary>
        /// The _log.
        /// </summary>
        private static readonly ILog _log = Log.Default.GetLogger(typeof(StringSerializer));

        /// <summary>
        /// Serializes an object to XML 
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="toSerialize">Object to serialize</param>
        /// <returns>Serialized string</returns>
        public static string SerializeObject<T>(this T toSerialize)
        {
            // The runtime type is used rather than T; a null argument would throw here, outside
            // the try, so it reaches the caller.
            var xmlSerializer = new XmlSerializer(toSerialize.GetType());
            try
            {
                using (var textWriter = new StringWriter())
                {
                    xmlSerializer.Serialize(textWriter, toSerialize);
                    return textWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to serialize object. {0}", ex.Message);
                }
            }

            // Callers get null on any serialization failure; the cause is only logged.
            return null;
        }

        /// <summary>
        /// Deserializes an object from XML. Returns a null if the deserialization fails.
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="stringToDeserialize">Object of type <see cref="string"/></param>
        /// <returns>Deserialized object</returns>
        public static T Deserialize<T>(this string stringToDeserialize)
        {
            var xmlSerializer = new XmlSerializer(typeof(T));
            try
            {
                using (var reader = new StringReader(stringToDeserialize))
                {
                    var deserializedObject = xmlSerializer.Deserialize(reader);
                    return (T)deserializedObject;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to de-serialize object. {0}", ex.Message);
                }
            }

            // For reference types this returns null, which SmartComposeSettings.Load treats as
            // "use defaults".
            return default(T);
        }
    }
}
