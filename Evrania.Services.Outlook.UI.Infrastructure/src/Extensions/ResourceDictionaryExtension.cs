using System;
using System.Collections;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// Class ResourceDictionaryExtension. This class cannot be inherited.
    /// </summary>
    public static class ResourceDictionaryExtension
    {
        /// <summary>
        /// Adds the or replace.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">dictionary</exception>
        /// <exception cref="System.NotSupportedException">Adding or updating the resource=" + key + " is not supported.</exception>
        public static void AddOrReplace(this IDictionary dictionary, string key, object value)
        {
            // Argument errors raised inside the try are also caught below and rethrown as
            // NotSupportedException, so callers never see ArgumentNullException despite the
            // checks.
            try
            {
                if (dictionary == null)
                    throw new ArgumentNullException(nameof(dictionary));
                if (string.IsNullOrWhiteSpace(key))
                    throw new ArgumentNullException(nameof(key));
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                // The lookup uses the trimmed key, while Remove and Add use the key as given.
                if (dictionary.Contains(key.Trim())) dictionary.Remove(key);
                dictionary.Add(key, value);
            }
            catch (NotSupportedException ex)
            {
                // Keeps the failing key in the message and the original exception as the inner
                // exception.
                throw new NotSupportedException("Adding or updating the resource=" + key + " is not supported.", ex);
            }
            catch (Exception ex)
            {
                throw new NotSupportedException("Adding or updating the resource=" + key + " has failed.", ex);
            }
        }
    }
}
