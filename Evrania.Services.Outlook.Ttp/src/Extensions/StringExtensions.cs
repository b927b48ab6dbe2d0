namespace Evrania.Services.Outlook.Ttp.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// String extension methods.
    /// </summary>
    public static class StringExtensions
    {
        #region Public Methods

        /// <summary>
        /// Gets the email prefix.
        /// </summary>
        /// <param name="text">The text to use.</param>
        public static string EmailPrefix(this string text)
        {
            string[] parts = text?.Split('@');
            if (parts == null || parts.Length == 0)
            {
                return string.Empty;
            }

            return parts[0];
        }

        /// <summary>
        /// Gets the email domain.
        /// </summary>
        /// <param name="text">The text to use.</param>
        public static string EmailDomain(this string text)
        {
            string[] parts = text?.Split('@');
            if (parts == null || parts.Length <= 1)
            {
                return string.Empty;
            }

            return parts[1];
        }

        /// <summary>
        /// Reverses the specified strings value.
        /// </summary>
        /// <param name="text">The string text to reverse.</param>
        /// <returns>The reversed string.</returns>
        public static string Reverse(this string text)
        {
            // Reverses UTF-16 units one by one, so "abc" gives "cba". A null text throws.
            char[] charArray = text.ToCharArray();
            System.Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Checks whether the specified URL is a TTP URL.
        /// </summary>
        /// <param name="url">The url to check.</param>
        /// <returns><c>true</c> if the url is TTP token generated otherwise <c>false</c>.</returns>
        public static bool IsTtpUrl(this string url)
        {
            // The URL is lower-cased before the substring test, and the identifiers are used as
            // they stand. A null url throws.
            return TtpHeaders.TtpUrlIdentifiers.Any(identifier => url.ToLowerInvariant().Contains(identifier));
        }

        /// <summary>
        /// Converts a CSV of Json URL entries into a dictionary.
        /// </summary>
        /// <param name="json">the json representing URL entries.</param>
        /// <returns>a collection of key\value pairs, where the key is the short URL and the value is the full URL.</returns>
        public static Dictionary<string, string> FromJsonDictionary(this string json)
        {
            // The first quoted string of a pair is the key and the second is the value.
            // {"s1":"f1","s2":"f2"} gives s1 mapped to f1 and s2 mapped to f2. A null json throws.
            var dictionary = new Dictionary<string, string>();

            // remove the start and end brackets and begin processing the data
            string preparedJson = json.TrimStart('{').TrimEnd('}');
            // Counts quotes in the current quoted string: 1 means inside it, 2 means it has just
            // closed.
            int doubleQuoteCount = 0;
            bool isProcessing = false;
            bool isConsumingKey = true;

            int jsonLen = preparedJson.Length;

            var key = new StringBuilder();
            var value = new StringBuilder();

            for (int i = 0; i < jsonLen; i++)
            {
                char nextChar = preparedJson[i];

                // should we add the current character to the key or value?
                if (isProcessing)
                {
                    // The opening quote is never appended, because isProcessing is set only after
                    // that character is examined. The closing quote is appended here and trimmed
                    // when the pair is recorded.
                    if (isConsumingKey)
                    {
                        key.Append(nextChar);
                    }
                    else
                    {
                        value.Append(nextChar);
                    }
                }

                // skim keep track of double quotes
                if (nextChar == '\"')
                {
                    doubleQuoteCount++;
                }

                if (nextChar == ',' && doubleQuoteCount == 0)
                {
                    // A comma sends the next quoted string back to the key.
                    isConsumingKey = true;
                }

                // once we have two double quotes, start recording information
                if (doubleQuoteCount >= 2)
                {
                    isProcessing = false;
                    doubleQuoteCount = 0;
                    // Once the key's string closes, the next quoted string is read into the value.
                    isConsumingKey = false;

                    string extractedKey = key.ToString();
                    string extractedValue = value.ToString();

                    // once we have seen a closing quotes, record the data
                    if (!string.IsNullOrWhiteSpace(extractedKey) && !string.IsNullOrWhiteSpace(extractedValue))
                    {
                        // If a short URL appears twice, the first full URL is kept.
                        if (!dictionary.ContainsKey(extractedKey.TrimEnd('\"')))
                        {
                            dictionary.Add(extractedKey.TrimEnd('\"'), extractedValue.TrimEnd('\"'));
                        }

                        // The builders are reset only once both parts are filled, so the key
                        // survives while the value is being read.
                        value = new StringBuilder();
                        key = new StringBuilder();
                    }
                }

                // if we have found a double quote, start processing
                else if (doubleQuoteCount > 0 && doubleQuoteCount < 2)
                {
                    isProcessing = true;
                }
            }

            return dictionary;
        }

        #endregion Public Methods
    }
}
