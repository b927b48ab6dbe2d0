namespace System.Collections.Generic
{
    using System.Collections.Specialized;

    /// <summary>
    /// Dictionary extensions.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Converts the given IDictionary[string, string] to a NameValueCollection object.
        /// </summary>
        /// <param name="dic">Dictionary instance.</param>
        /// <returns>A new NameValueCollection object.</returns>
        public static NameValueCollection ToNameValueCollection(this IDictionary<string, string> dic)
        {
            // Null input gives null, not an empty collection.
            if (dic == null)
            {
                return null;
            }

            var nvc = new NameValueCollection();

            foreach (var pair in dic)
            {
                // A default NameValueCollection compares keys case-insensitively, so keys that
                // differ only in case collapse and the last one enumerated wins.
                nvc[pair.Key] = pair.Value;
            }

            return nvc;
        }
    }
}
