namespace Evrania.Services.Outlook.Ttp
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Text;

    using Evrania.Logging;
    using Evrania.Services.Outlook.Ttp.Extensions;
    using Evrania.Services.Outlook.Ttp.Model;

    /// <summary>
    /// The evrania impersonation protect (ttp) headers.
    /// </summary>
    public class TtpHeaders
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger(typeof(TtpHeaders));

        /// <summary>
        /// The ttp policy key header.
        /// </summary>
        public const string TtpPolicyKeyHeader = "X-Evrania-Impersonation-Protect";

        /// <summary>
        /// The ttp policy key matching sender domain to a display name header.
        /// </summary>
        public const string TtpKeyHeaderMatchSimilarDomain = "X-Evrania-Impersonation-Protect-SimilarDomain";

        /// <summary>
        /// The ttp policy key matching sender username.
        /// </summary>
        public const string TtpKeyHeaderMatchInternalUserName = "X-Evrania-Impersonation-Protect-InternalUserName";

        /// <summary>
        /// The ttp policy key matching sender newly observed domain.
        /// </summary>
        public const string TtpKeyHeaderMatchNewlyObservedDomain = "X-Evrania-Impersonation-Protect-NewlyObservedDomain";

        /// <summary>
        /// The ttp policy key matching sender evrania threat domain.
        /// </summary>
        public const string TtpKeyHeaderMatchEvraniaThreatDictionary =
            "X-Evrania-Impersonation-Protect-EvraniaThreatDictionary";

        /// <summary>
        /// The ttp policy key matching sender custom threat domain.
        /// </summary>
        public const string TtpKeyHeaderMatchCustomThreatDictionary = "X-Evrania-Impersonation-Protect-CustomThreatDictionary";

        /// <summary>
        /// The ttp impersonation protect URL mapping.
        /// </summary>
        public const string TtpKeyHeaderUrlProtectUrls = "X-Evrania-Url-Protect-Urls";

        /// <summary>
        /// The ttp impersonation protect ADLP category.
        /// </summary>
        public const string TtpKeyHeaderAdlpCategories = "X-Evrania-ADLP-categories";

        /// <summary>
        /// The ttp impersonation protect ADLP sub-categories.
        /// </summary>
        public const string TtpKeyHeaderAdlpSubCategories = "X-Evrania-ADLP-Category-Values";

        /// <summary>
        /// The ttp impersonation protect ADLP new-categories.
        /// </summary>
        public const string TtpKeyHeaderAdlpNewCategories = "X-Evrania-ADLP-New-Category-Values";

        /// <summary>
        /// The mime content type email header.
        /// </summary>
        public const string MimeContentTypeHeader = "Content-Type";

        /// <summary>
        /// The mime content type email header value for Multilingual emails.
        /// </summary>
        public const string MimeContentTypeHeaderMultilingualValue = "multipart/multilingual";

        /// <summary>
        /// The ttp impersonation protect policy key name.
        /// </summary>
        public const string TtpKeyNamePolicy = "Policy";

        /// <summary>
        /// The ttp impersonation protect similar domain key name.
        /// </summary>
        public const string TtpKeyNameSimilarDomain = "Similar Domain";

        /// <summary>
        /// The ttp impersonation protect newly observed domain key name.
        /// </summary>
        public const string TtpKeyNameNewlyObservedDomain = "Newly Observed Domain";

        /// <summary>
        /// The ttp impersonation protect internal user name match key name.
        /// </summary>
        public const string TtpKeyNameInternalUserName = "Internal User Name";

        /// <summary>
        /// The ttp impersonation protect reply-to address mismatch key name.
        /// </summary>
        public const string TtpKeyNameReplyToAddressMismatch = "Reply-to Address Mismatch";

        /// <summary>
        /// The ttp impersonation protect targeted threat dictionary key name.
        /// </summary>
        public const string TtpKeyNameTargetedThreatDictionary = "Targeted Threat Dictionary";

        /// <summary>
        /// The ttp impersonation protect evrania threat dictionary key name.
        /// </summary>
        public const string TtpKeyNameEvraniaThreatDictionary = "Evrania Threat Dictionary";

        /// <summary>
        /// The ttp impersonation protect custom threat dictionary key name.
        /// </summary>
        public const string TtpKeyNameCustomThreatDictionary = "Custom Threat Dictionary";

        /// <summary>
        /// The ttp impersonation protect external key name.
        /// </summary>
        public const string TtpKeyNameExternal = "External";

        /// <summary>
        /// The x-evrania-impersonation-protect key and value separator.
        /// </summary>
        public const string TtpKeyValueSeparator = "=";

        /// <summary>
        /// The x-evrania-impersonation-protect key value pair separator.
        /// </summary>
        public const string TtpKeyValuePairSeparator = ";";

        /// <summary>
        /// The x-evrania-impersonation-protect key and key value match separator.
        /// </summary>
        public const string TtpKeyValueNameSeparator = "-";

        /// <summary>
        /// The x-evrania-impersonation-protect 'suspicious' identifier.
        /// </summary>
        public const string TtpKeyValueSuspiciousIdentifier = "suspicious";

        /// <summary>
        /// The x-evrania-impersonation-protect adlp category separator between key values.
        /// </summary>
        public const string TtpAdlpCategorySeparator = ",";

        /// <summary>
        /// The x-evrania-impersonation-protect adlp sub-category separator between key values.
        /// </summary>
        public const string TtpAdlpSubCategorySeparator = ".";

        /// <summary>
        /// The ttp suspicious messages Outlook folder name.
        /// </summary>
        public const string TtpSuspiciousMessagesFolderName = "Suspicious Messages";

        /// <summary>
        /// The raw ttp suspicious message header text.
        /// </summary>
        public const string TtpSuspiciousMessageHeaderTextRaw = "X-Evrania-Impersonation-Protect: suspicious;";

        /// <summary>
        /// The ttp html warning div name.
        /// </summary>
        public const string TtpHtmlWarningDivName = "mc-ip-hide";

        /// <summary>
        /// The list of the protected match headers.
        /// </summary>
        public static readonly List<string> TtpKeyHeaderMatchList = new List<string>
        {
             TtpKeyHeaderMatchSimilarDomain,
             TtpKeyHeaderMatchInternalUserName,
             TtpKeyHeaderMatchNewlyObservedDomain,
             TtpKeyHeaderMatchEvraniaThreatDictionary,
             TtpKeyHeaderMatchCustomThreatDictionary,
        };

        /// <summary>
        /// The known url identifiers.
        /// </summary>
        public static string[] TtpUrlIdentifiers = { ".evrania.com/s/", "evrania.com/sb/" };

        /// <summary>
        /// The known protect prefixes.
        /// </summary>
        public static string[] TtpUrlProtectPrefixes = { "http", "www", "ftp" };

        /// <summary>
        /// The create ttp impersonation protect policy.
        /// </summary>
        /// <param name="text">
        /// The text.
        /// </param>
        /// <returns>
        /// The <see cref="ImpersonationProtectPolicy"/>.
        /// </returns>
        public static ImpersonationProtectPolicy CreatePolicy(string text)
        {
            // The policy is built before the null check, so a null header yields null rather than
            // an empty policy; callers must handle both null and a partly filled policy.
            var policy = new ImpersonationProtectPolicy();
            if (text == null)
            {
                return null;
            }

            // String.Split never returns an empty array, so this check cannot trigger; an empty
            // header gives one empty pair and an empty policy.
            var pairs = text.Split(new[] { TtpKeyValuePairSeparator }, StringSplitOptions.None);
            if (pairs.Length == 0)
            {
                return null;
            }

            try
            {
                foreach (var t in pairs)
                {
                    // Only the first two parts are used, so a value containing "=" is cut at its
                    // first "=": "a=b=c" stores "b" under "a".
                    var keyValue = t.Split(new[] { TtpKeyValueSeparator }, StringSplitOptions.None);
                    var keyValueAmount = keyValue.Length;
                    if (keyValueAmount == 0)
                    {
                        continue;
                    }

                    string keyName = null;
                    string keyValueA = null;

                    // A bare token is kept only when its trimmed text is "suspicious", and it is
                    // stored under the untrimmed token, so " suspicious" is keyed with its leading
                    // space.
                    if (keyValueAmount == 1)
                    {
                        keyName = keyValue[0];
                        if (keyName.Trim().Equals(TtpKeyValueSuspiciousIdentifier))
                        {
                            policy[keyName] = true;
                        }
                    }
                    else
                    {
                        if (keyValueAmount > 1)
                        {
                            // The key is not trimmed, so "Policy" and " Policy" are separate keys;
                            // a repeated key takes the last value through the indexer.
                            keyName = keyValue[0];
                            keyValueA = keyValue[1];
                        }

                        if (keyValueA != null)
                        {
                            policy[keyName] = keyValueA;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and the pairs read so far are still returned, so a partial
                // policy is possible.
                if (Log.IsErrorEnabled)
                {
                    Log.Error("CreatePolicy: Failed to create policy from " + text, e);
                }
            }

            // For "suspicious; Policy=Default" the result holds "suspicious" = true and " Policy"
            // = "Default".
            return policy;
        }

        /// <summary>
        /// The create ttp url protect pairs.
        /// </summary>
        /// <param name="base64EncodedKeyValue">
        /// The base 64 encoded JSON dictionary.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{EvraniaUrlMap}"/>.
        /// </returns>
        public static IEnumerable<TtpUrlProtectPair> CreateUrlProtectPairs(string base64EncodedKeyValue)
        {
            // Every failure path returns an empty list, never null, so callers can enumerate the
            // result directly.
            var urlMapList = new List<TtpUrlProtectPair>();
            if (base64EncodedKeyValue == null)
            {
                return urlMapList;
            }

            try
            {
                // Invalid base64 or corrupt compressed data throws here and is caught below,
                // giving an empty list.
                var protectMappingUrlJson = DecompressJson(base64EncodedKeyValue);
                if (protectMappingUrlJson == null)
                {
                    return urlMapList;
                }

                var protectMappingUrl = protectMappingUrlJson.FromJsonDictionary();
                if (protectMappingUrl == null)
                {
                    return urlMapList;
                }

                foreach (var pair in protectMappingUrl)
                {
                    // The JSON key becomes the second constructor argument and its value the
                    // first; swapping them reverses the lookup used by the tooltip code.
                    urlMapList.Add(new TtpUrlProtectPair(pair.Value, pair.Key));
                }
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("CreateUrlProtectPairs: Failed to create url protect mapping list.", e);
                }
            }

            return urlMapList;
        }

        /// <summary>
        /// The decompress JSON.
        /// </summary>
        /// <param name="compressedText">
        /// The compressed text.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string DecompressJson(string compressedText)
        {
            // Expects base64 of a two-byte header followed by raw deflate data; DeflateStream
            // cannot read that header itself.
            var gzBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream ms = new MemoryStream(gzBuffer))
            {
                // Skip the two-byte stream header before the deflate data
                ms.ReadByte();
                // If the input is shorter than two bytes, ReadByte returns -1 without throwing,
                // and the deflate read then yields no bytes.
                ms.ReadByte();

                using (var inputStream = new DeflateStream(ms, CompressionMode.Decompress))
                {
                    var buffer = new byte[4096];

                    using (MemoryStream outputMs = new MemoryStream())
                    {
                        int byteRead;
                        do
                        {
                            // Read returns 0 only at end of stream, so the loop copies the whole
                            // output in 4096-byte chunks, e.g. 10000 bytes in three reads.
                            byteRead = inputStream.Read(buffer, 0, 4096);
                            if (byteRead > 0)
                            {
                                outputMs.Write(buffer, 0, byteRead);
                            }
                        }
                        while (byteRead > 0);

                        // The decompressed bytes must be UTF-8 JSON; other encodings yield garbled
                        // keys.
                        return Encoding.UTF8.GetString(outputMs.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// The filter match details.
        /// </summary>
        /// <param name="details">
        /// The details.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string FilterMatchDetails(string details)
        {
            var builder = new StringBuilder();
            // Splitting on both '\r' and '\n' leaves an empty item between them in "\r\n"; those
            // are dropped by the whitespace test.
            var detailsArray = details.Split(new[] { '\r', '\n' });
            foreach (var item in detailsArray)
            {
                // Also strips the escaped two-character sequences "\r\n" left as literal text,
                // then trims, so "a\\r\\n" becomes "a".
                var filteredString = item.Replace("\\r\\n", string.Empty).Trim();
                if (!string.IsNullOrWhiteSpace(filteredString))
                {
                    builder.Append(filteredString);
                    // Each kept line ends with a newline, including the last; for "x\r\n\r\ny" the
                    // result is "x", newline, "y", newline.
                    builder.Append(Environment.NewLine);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// The create ttp impersonation protect match.
        /// </summary>
        /// <param name="keyName">
        /// The key name.
        /// </param>
        /// <param name="base64EncodedKeyValue">
        /// The key value.
        /// </param>
        /// <returns>
        /// The <see cref="ImpersonationProtectMatch"/>.
        /// </returns>
        public static ImpersonationProtectMatch CreateMatch(string keyName, string base64EncodedKeyValue)
        {
            ImpersonationProtectMatch match = null;
            // A null value gives null; a decode failure below also leaves the match null, so
            // callers must check.
            if (base64EncodedKeyValue == null)
            {
                return null;
            }

            try
            {
                var matchDetails = Convert.FromBase64String(base64EncodedKeyValue);
                var matchDetailsText = Encoding.UTF8.GetString(matchDetails);
                // Strips the header prefix plus "-", e.g.
                // "X-Evrania-Impersonation-Protect-SimilarDomain" becomes "SimilarDomain"; a null
                // keyName throws and is caught as a failure.
                var matchKeyName = keyName.Replace(TtpPolicyKeyHeader + TtpKeyValueNameSeparator, string.Empty);
                ImpersonationProtectMatchType matchType;
                // Case-insensitive, so "similardomain" also parses. Enum.TryParse also accepts
                // numeric text such as "3", which maps to that enum value even if undefined.
                var isKnown = Enum.TryParse(matchKeyName, true, out matchType);
                if (isKnown)
                {
                    match = new ImpersonationProtectMatch(matchType, FilterMatchDetails(matchDetailsText));
                }
                else
                {
                    // Unknown types keep the raw decoded text without the line filtering applied
                    // to known types.
                    match = new ImpersonationProtectMatch(ImpersonationProtectMatchType.Unsupported, matchDetailsText);
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(
                            "CreateMatch: Detected unsupported match " + matchKeyName + " derived from " + keyName);
                    }
                }
            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("CreateMatch: Failed to create match.", e);
                }
            }

            return match;
        }
    }
}
