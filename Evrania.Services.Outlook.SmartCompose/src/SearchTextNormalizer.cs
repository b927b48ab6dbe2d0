/*
 * Turns subject and body text into space-separated words for search matching. GetText keeps only
 * words that reach the configured minimum length and rejoins them with single spaces. Both
 * GetKeywords overloads return an empty list on null input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evrania.Services.Outlook.SmartCompose.Settings;

namespace Evrania.Services.Outlook.SmartCompose
{
    public class SearchTextNormalizer
    {
        public static string GetText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            var textItems = text.Split(' ');

            var builder = new StringBuilder();
            // Splitting on single spaces turns runs of spaces into empty tokens, which this length
            // filter can drop.
            foreach (var item in textItems.Where(item => item.Length >= SmartComposeSettings.MinimumTokenLength))
            {
                builder.Append(item);
                builder.Append(" ");
            }

            return builder.ToString().TrimEnd(' ');
        }

        public static List<string> GetKeywords(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new List<string>();

            // Unlike GetText, this keeps every token, including short and empty ones.
            var textItems = text.Split(' ');

            return textItems.ToList();
        }

        public static List<string> GetKeywords(List<BodyKeyword> keywords)
        {
            if (keywords == null)
                return new List<string>();

            return keywords.Select(keyword => keyword.Value).ToList();
        }
    }
}
