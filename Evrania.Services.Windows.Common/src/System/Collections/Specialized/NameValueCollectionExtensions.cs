namespace System.Collections.Specialized
{
    using Collections.Generic;

    /// <summary>
    /// NameValueCollection extensions.
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// Gets a string by key in a safe mode.
        /// </summary>
        /// <param name="coll">NameValueCollection instance.</param>
        /// <param name="keyName">Key name.</param>
        /// <param name="defaultValue">Default value; returned when keyName does not exists.</param>
        /// <returns>Value associated to the key.</returns>
        public static string GetString(this NameValueCollection coll, string keyName, string defaultValue = null)
        {
            // A null collection, a missing key, or a key stored with a null value all yield
            // defaultValue.
            string value = coll != null ? coll[keyName] : null;
            return value ?? defaultValue;
        }

        /// <summary>
        /// Gets an integer by key in a safe mode.
        /// </summary>
        /// <param name="coll">NameValueCollection instance.</param>
        /// <param name="keyName">Key name.</param>
        /// <param name="defaultValue">Default value; returned when keyName does not exists.</param>
        /// <returns>Value associated to the key.</returns>
        public static int GetInt(this NameValueCollection coll, string keyName, int defaultValue = 0)
        {
            int intVal;
            // TryParse uses the current culture and rejects decimals and values outside the int
            // range. Any such value gives defaultValue.
            return int.TryParse(GetString(coll, keyName, null), out intVal) ? intVal : defaultValue;
        }

        /// <summary>
        /// Converts a NameValueCollection object to a IDictionary[string, string]
        /// </summary>
        /// <param name="coll">NameValueCollection instance.</param>
        /// <param name="caseSensitive">True for case sensitive; otherwise, false for porcess keys in a non case sensitive way.</param>
        /// <returns>A new Dictionary object.</returns>
        public static Dictionary<string, string> ToDictionary(this NameValueCollection coll, bool caseSensitive = false)
        {
            // Null input gives null.
            if (coll == null)
            {
                return null;
            }

            // In the case-insensitive dictionary, keys that differ only in case collapse and the
            // last one enumerated wins.
            var dict = new Dictionary<string, string>(caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);

            foreach (string key in coll.Keys)
            {
                // The indexer returns several values under one key joined by commas. A null key,
                // which NameValueCollection allows, makes the dictionary indexer throw
                // ArgumentNullException.
                dict[key] = coll[key];
            }
            
            return dict;
        }
    }
}
