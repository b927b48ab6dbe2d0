using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using Evrania.Logging;

namespace Evrania.Services.Outlook.Extension.Common
{
    /// <summary>
    /// Specialized list object used to store header information.
    /// </summary>
    public class MailHeaderList : List<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Add a Evrania Mail Header.
        /// </summary>
        /// <param name="key">The Mail header.</param>
        /// <param name="value">The Header value</param>
        public void Add(String key, String value)
        {
            Add(new KeyValuePair<string, string>(key, value));
        }
    }

    /// <summary>
    /// This class attempts to retrieve email message headers from an email message.
    /// </summary>
    public class MimeHeaderParser
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger(typeof(MimeHeaderParser));

        /// <summary>
        /// Extracts the message headers from the message.
        /// </summary>
        /// <param name="messageContent">Mime message string.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>List of message headers</returns>
        public static MailHeaderList ExtractHeaders(string messageContent, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (messageContent == null)
            {
                return null;
            }

            MailHeaderList mailHeaders = new MailHeaderList();

            try
            {
                using (StringReader reader = new StringReader(messageContent))
                {
                    string rawHeader;
                    // Reading stops at the first empty line, which separates the headers from the
                    // body, or at the end of the input.
                    while (!String.IsNullOrEmpty(rawHeader = reader.ReadLine()))
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        // Retrieve the name and value from the first line of the raw header
                        KeyValuePair<String, String> header = SeparateHeaderNameAndValue(rawHeader);

                        String headerName = header.Key;
                        // Folded lines are appended exactly as read, without the line break and
                        // with their leading whitespace. For example, "Subject: a" followed by "
                        // b" gives "a b".
                        StringBuilder headerValue = new StringBuilder(header.Value);

                        // This loop will run through the remaining lines in the header value and append them until we get a
                        // new header name or run out of lines
                        while (IsMoreLinesInHeaderValue(reader))
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }

                            string line = reader.ReadLine();
                            if (line == null)
                            {
                                // This cannot happen because Peek just saw a space or tab, so a
                                // line is there to read.
                                throw new ArgumentException("This will never happen");
                            }

                            headerValue.Append(line);
                        }

                        // Duplicate header names are all kept, in the order they appear.
                        mailHeaders.Add(headerName, headerValue.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure ends the parse, and the headers read so far are returned.
                if (Log.IsErrorEnabled)
                {
                    Log.Error("ExtractHeaders: Failed to extract mail message headers.", e);
                }
            }

            return mailHeaders;
        }

        /// <summary>
        /// Determines if there are more lines in a currently read in header.
        /// </summary>
        /// <param name="reader">Used to extract data from the raw stream.</param>
        /// <returns>True if there are more lines in the current header.</returns>
        private static bool IsMoreLinesInHeaderValue(TextReader reader)
        {
            // Peek on a StringReader returns -1 at the end of input.
            int ch = reader.Peek();
            if (ch == -1)
            {
                return false;
            }

            char c = (char) ch;
            return (c == ' ' || c == '\t');
        }

        /// <summary>
        /// Separates a header into its name and value parts (per RFC 822 formatting rules).
        /// </summary>
        /// <param name="rawHeader">The raw header being separated.</param>
        /// <returns>A KeyValuePair containing the header name and the header value.</returns>
        internal static KeyValuePair<string, string> SeparateHeaderNameAndValue(string rawHeader)
        {
            if (rawHeader == null)
            {
                throw new ArgumentNullException("rawHeader");
            }

            string name = string.Empty;
            string value = string.Empty;

            // Retrieve the name and value
            int index = rawHeader.IndexOf(':');
            // A line with no colon gives an empty name and value, and it is still added as a
            // header.
            if (index >= 0 && rawHeader.Length >= index + 1)
            {
                name = rawHeader.Substring(0, index).Trim();
                value = rawHeader.Substring(index + 1).Trim();
            }

            return new KeyValuePair<string, string>(name, value);
        }
    }
}
