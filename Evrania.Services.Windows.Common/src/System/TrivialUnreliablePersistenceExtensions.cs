using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace System
{
    public static class TrivialUnreliablePersistenceExtensions
    {
        /// <summary>
        /// Convenience method to deserialize a self-contained (no build-time or run-time dependencies) Base64 encoded 
        /// string to a concrete instance of type <typeparamref name="T"/>.
        /// </summary>
        /// <returns>null unless <paramref name="s"/> can be deserialized as a concrete instance of type <typeparamref name="T"/></returns>
        /// <remarks>
        /// Just because this works doesn't mean it's the most secure and robust way to do it but it works for making the string <-> object
        /// mapping simple for class instances including (and limited to) primitive data types.
        /// </remarks>
        public static T TrivialDeserialize<T>(this string s) where T : class
        {
            T deserialized = null;

            if (!string.IsNullOrEmpty(s))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    var bytes = System.Convert.FromBase64String(s);
                    using (var ms = new MemoryStream(bytes))
                    using (var reader = XmlReader.Create(ms, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        deserialized = serializer.Deserialize(reader) as T;
                    }
                }
                catch (FormatException)
                {
                    // ignore
                }
                catch (InvalidOperationException)
                {
                    // ignore
                }
            }

            return deserialized;
        }

        /// <summary>
        /// Convenience method to serialize a concrete object instance of any type to a self-contained (no build-time or
        /// run-time dependencies) Base64 encoded string.
        /// </summary>
        /// <returns>null unless <paramref name="o"/> can be serialized or is null</returns>
        /// <remarks>
        /// Just because this works doesn't mean it's the most secure and robust way to do it but it works for making the string <-> object
        /// mapping simple for class instances including (and limited to) primitive data types.
        /// </remarks>
        public static string TrivialSerialize(this object o)
        {
            if (o == null)
            {
                // It's old school but it works and is cheap
                return null;
            }

            var serializer = new XmlSerializer(o.GetType());
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, o);
                return System.Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
