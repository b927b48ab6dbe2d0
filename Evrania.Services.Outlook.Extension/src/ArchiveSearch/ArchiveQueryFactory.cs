/*
 * Turns stored retained searches into runnable query objects and splits free-text search input
 * into term buckets. Each retained query's SearchXml is parsed to check for a muse child element.
 * Such queries become a MuseQueryExtractor. Any other query is deserialized into an ArchiveQuery,
 * given a context taken from the retained query, and wrapped in a CiqAssQueryExtractor.
 * ExtractSearchTerms walks the input looking for quoted phrases and asterisk wildcards. It returns
 * a dictionary keyed by the contains, startsWith and notEmpty predicates, and all three keys are
 * present even when their lists are empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using ArchiveQuery = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery.ArchiveQuery;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    public class ArchiveQueryFactory
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ArchiveQueryFactory>();

        public const int DEFAULT_PAGE_SIZE = 100;

        public static List<IQuery> ConvertRetainedQueries(IEnumerable<RetainedQuery> retainedQueries, bool distinct = true)
        {
            var result = new List<IQuery>();
            // A null sequence yields an empty list rather than an exception.
            if (retainedQueries == null)
            {
                return result;
            }

            foreach (var query in retainedQueries)
            {
                // Each conversion is isolated, so a query with malformed XML is logged and skipped
                // without losing the rest. A null result, meaning no ArchiveQuery was found, is
                // also dropped.
                try
                {
                    var value = ConvertRetainedQuery(query);
                    if (value != null)
                    {
                        result.Add(value);
                    }
                }
                catch (Exception e)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("Failed to convert query: {0}.", query, e);
                    }
                }
            }

            // Ordering by Created descending first decides which of several queries sharing a name
            // (compared case-insensitively) survives the duplicate removal, and it leaves the
            // result newest first.
            if (distinct) return result.OrderByDescending(m => m.Created).DistinctBy(m => m.Name, StringComparer.InvariantCultureIgnoreCase).ToList();

            return result;
        }

        public static IQuery ConvertRetainedQuery(RetainedQuery query)
        {
            // XElement.Parse throws on null or malformed SearchXml. ConvertRetainedQueries catches
            // that exception, but direct callers receive it.
            if (IsMuseEnabled(query.SearchXml))
            {
                return new MuseQueryExtractor(query);
            }

            var value = FromRetainedQuery(query);
            if (value != null)
            {
                return new CiqAssQueryExtractor(value, query.Id, query.Created);
            }

            return null;
        }

        private static bool IsMuseEnabled(string rQuery)
        {
            var queryX = XElement.Parse(rQuery);
            // Only a direct child of the root named muse counts; a muse element deeper in the tree
            // does not.
            return queryX.Element("muse") != null;
        }

        public static ArchiveQuery FromRetainedQuery(RetainedQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // Blank XML is rejected here, so GetArchiveQuery's own blank check returns null only
            // for other callers.
            if (string.IsNullOrWhiteSpace(query.SearchXml))
            {
                throw new ArgumentException("query is empty");
            }

            var archiveQuery = GetArchiveQuery(query.SearchXml);
            if (archiveQuery == null)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("FromRetainedQuery: Xml doesn't contain an ArchiveQuery. RetainedQuery Name = {0}, Created = {1}, ID = {2}.", query.Name, query.Created, query.Id);
                }
                return null;
            }

            // The retained record always supplies Id and Created, which overwrite any values in
            // the XML. A name already present in the XML context is kept.
            if (archiveQuery.Context == null)
            {
                archiveQuery.Context = new QueryContext
                {
                    Id = query.Id,
                    Name = query.Name,
                    Created = query.Created.ToIso8601String()
                };
            }
            else
            {
                archiveQuery.Context.Id = query.Id;
                if (string.IsNullOrWhiteSpace(archiveQuery.Context.Name))
                {
                    // Context.Name is blank in this branch, so the list effectively picks
                    // query.Name. If that is blank too, the name becomes "Search from " plus the
                    // creation date formatted for the Windows culture.
                    archiveQuery.Context.Name = new[] { archiveQuery.Context.Name, query.Name }.FirstNotNullOrWhitespace() ?? "Search from " + query.Created.ToCoolDate(OfficeCultureManager.GetWindowsCultureInfo().DateTimeFormat);
                }

                archiveQuery.Context.Created = query.Created.ToIso8601String();
            }

            return archiveQuery;
        }

        public static ArchiveQuery GetArchiveQuery(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            using (StringReader textReader = new StringReader(xml))
            {
                // A new serializer is built on each call, and Deserialize throws if the XML does
                // not match the ArchiveQuery type.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ArchiveQuery));

                return (ArchiveQuery)xmlSerializer.Deserialize(textReader);
            }
        }

        public static Dictionary<TermPredicate, List<string>> ExtractSearchTerms(string inputStr)
        {
            // inputStr must not be null. The multi-part path is taken only when an asterisk
            // appears after the first character and StringExtensions.EnclosedInQuotes reports
            // false. A leading asterisk alone does not qualify.
            if (inputStr.IndexOf('*') > 0 && !StringExtensions.EnclosedInQuotes(inputStr))
            {
                List<string> startsWithTerms = new List<string>();
                List<string> searchCollection = new List<string>();
                List<string> notEmpty = new List<string>();
                // The lookbehind splits just after each asterisk and keeps it, so "ab*, cd*"
                // becomes "ab*", ", cd*" and an empty final part. After commas, semicolons and
                // spaces are trimmed, each part ends in its own wildcard, and the empty part adds
                // nothing.
                string[] parts = Regex.Split(inputStr, "(?<=[*])");
                foreach (string part in parts)
                {
                    Dictionary<TermPredicate, List<string>> partTerms = ExtractSearchTermsInternal(part.Trim(new char[3] { ',', ';', ' ' }));
                    searchCollection.AddRange(partTerms[TermPredicate.contains]);
                    startsWithTerms.AddRange(partTerms[TermPredicate.startsWith]);
                    notEmpty.AddRange(partTerms[TermPredicate.notEmpty]);
                }
                return new Dictionary<TermPredicate, List<string>>
                {
                    { TermPredicate.contains, searchCollection },
                    { TermPredicate.startsWith, startsWithTerms },
                    { TermPredicate.notEmpty, notEmpty }
                };
            }
            return ExtractSearchTermsInternal(inputStr);
        }

        /// <summary>
        /// Scans left to right, sending unquoted text to ExtractValues with splitting allowed and
        /// each quoted phrase without splitting. For foo "bar baz" qux, "foo" and "qux" land in
        /// contains, "bar baz" lands in startsWith, and notEmpty stays empty.
        /// </summary>
        private static Dictionary<TermPredicate, List<string>> ExtractSearchTermsInternal(string inputStr)
        {
            var startsWithTerms = new List<string>();
            var searchCollection = new List<string>();
            var notEmpty = new List<string>();
            // pendingStart marks the start of the text not yet consumed, and -1 means none is pending.
            int pendingStart = -1;

            for (int i = 0; i < inputStr.Length; i++)
            {
                if (pendingStart == -1)
                {
                    pendingStart = i;
                }

                if (inputStr[i] == '"')
                {
                    int closingQuote = inputStr.IndexOf('"', i + 1);
                    // An unmatched opening quote ends the scan. Everything from pendingStart to
                    // the end, with quotes stripped, is treated as unquoted text, and resetting
                    // pendingStart skips the trailing block below.
                    if (closingQuote == -1)
                    {
                        string remainder = inputStr.Substring(pendingStart, inputStr.Length - pendingStart).Trim('"', ' ');
                        remainder = remainder.Replace("\"", string.Empty);
                        if (remainder != string.Empty)
                        {
                            ExtractValues(notEmpty, searchCollection, remainder);
                        }
                        pendingStart = -1;
                        break;
                    }

                    // Unquoted text between the last consumed point and this quote is flushed
                    // before the phrase is handled.
                    if (pendingStart < i)
                    {
                        string leadingText = inputStr.Substring(pendingStart, i - pendingStart).Trim('"', ' ');
                        if (leadingText != string.Empty)
                        {
                            ExtractValues(notEmpty, searchCollection, leadingText, shouldSplit: true);
                        }
                    }

                    // The substring runs from the opening quote up to, but not including, the
                    // closing one; Trim then removes the opening quote and any padding.
                    string quotedPhrase = inputStr.Substring(i, closingQuote - i);
                    quotedPhrase = quotedPhrase.Trim('"', ' ');
                    if (quotedPhrase != string.Empty)
                    {
                        // The phrase is passed with notEmpty as the first collection. A phrase
                        // with an inner wildcard such as "smi*" therefore puts "smi" in notEmpty,
                        // while a phrase without one goes to startsWith.
                        ExtractValues(notEmpty, startsWithTerms, quotedPhrase, shouldSplit: false);
                    }

                    i = closingQuote;
                    // Setting pendingStart to the closing quote means the next scan keeps that quote, which
                    // Trim then strips.
                    pendingStart = i;
                }
            }

            if (pendingStart != -1)
            {
                string trailingText = inputStr.Substring(pendingStart, inputStr.Length - pendingStart).Trim('"', ' ');
                trailingText = trailingText.Replace("\"", string.Empty);
                if (trailingText != string.Empty)
                {
                    trailingText = trailingText.Trim('"', ' ');
                    // Skipping text already in contains avoids adding the same trailing term
                    // twice.
                    if (!searchCollection.Contains(trailingText))
                    {
                        ExtractValues(notEmpty, searchCollection, trailingText);
                    }
                }
            }

            return new Dictionary<TermPredicate, List<string>>
            {
                { TermPredicate.contains, searchCollection },
                { TermPredicate.startsWith, startsWithTerms },
                { TermPredicate.notEmpty, notEmpty }
            };
        }


        /// <summary>
        /// A term with an asterisk after its first character is cut at the asterisk and sent to the
        /// first collection, which every caller fills with the notEmpty list; other terms go to
        /// altCollection. With splitting, "john sm*" is cut to "john sm", then "john" goes to
        /// altCollection and "sm" to the first collection. A single word such as ",sm*" becomes
        /// "sm" once its leading separators are trimmed.
        /// </summary>
        private static void ExtractValues(ICollection<string> startsWithTerms, ICollection<string> altCollection, string searchTerm, bool shouldSplit = true)
        {
            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                return;
            }

            searchTerm = StringExtensions.RemoveDoubleQuotes(searchTerm).Trim();
            var index = searchTerm.IndexOf('*');
            // An asterisk at index 0 is not treated as a wildcard, so "*abc" is added whole to
            // altCollection.
            if (index > 0)
            {
                searchTerm = StringExtensions.RemoveDoubleQuotes(searchTerm.Substring(0, index)).Trim();

                if (!shouldSplit)
                {
                    startsWithTerms.Add(searchTerm);
                }
                else
                {
                    var lastSpaceIndex = searchTerm.LastIndexOf(' ');
                    if (lastSpaceIndex > 0)
                    {
                        var containsSearch = StringExtensions.RemoveDoubleQuotes(searchTerm.Substring(0, lastSpaceIndex)).Trim();
                        altCollection.Add(containsSearch);

                        var startsWithSearch = StringExtensions.RemoveDoubleQuotes(searchTerm.Substring(lastSpaceIndex)).Trim();
                        startsWithTerms.Add(startsWithSearch);
                    }
                    else
                    {
                        startsWithTerms.Add(searchTerm.TrimStart(',', ';'));
                    }
                }
            }
            else
            {
                altCollection.Add(searchTerm);
            }
        }
    }
}
