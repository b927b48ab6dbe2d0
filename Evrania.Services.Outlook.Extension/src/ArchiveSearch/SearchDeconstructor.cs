namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

    /// <summary>
    /// Class to take an archive query filter and perform helper functions on it
    /// </summary>
    public static class SearchDeconstructor
    {
        /// <summary>
        /// Returns whether the provided query is a Basic Search Query
        /// </summary>
        /// <param name="query">The archive query to inspect</param>
        /// <returns>true if its a basic query; otherwise, false</returns>
        public static bool IsBasicSearch(this ArchiveQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // Structure is checked before the meta bases, so a query of another structure never
            // reaches the tag parsing below, which can throw.
            if (query.Context == null || query.Context.Structure != SearchStructure.BasicSearch)
            {
                return false;
            }

            if (query.Search == null || query.Filter == null)
            {
                return false;
            }

            // Both Search and Filter must carry the "bsc" base on the container or its root
            // conditional.
            if (!IsBasicMetaBase(query.Search) || !IsBasicMetaBase(query.Filter))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets whether the provided query is a Standard Search Query
        /// </summary>
        /// <param name="query">The archive query to inspect</param>
        /// <returns>true if its a standard query; otherwise, false</returns>
        public static bool IsStandardSearch(this ArchiveQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            if (query.Context == null || query.Context.Structure != SearchStructure.StandardSearch)
            {
                return false;
            }

            if (query.Search == null || query.Filter == null)
            {
                return false;
            }

            if (!IsStandardMetaBase(query.Search) || !IsStandardMetaBase(query.Filter))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns whether the provided conditional container matches a basic meta base tag inside
        /// </summary>
        /// <param name="container">The container to analyse</param>
        /// <returns>true if its a basic conditional container; otherwise, false</returns>
        public static bool IsBasicMetaBase(QueryConditionalContainer container)
        {
            if (container == null)
            {
                return false;
            }

            // Base names compare ignoring case, so "BSC" also matches.
            return IsMetaBase(container, "bsc");
        }

        /// <summary>
        /// Returns whether the provided conditional container matches a standard meta base tag inside
        /// </summary>
        /// <param name="container">The container to analyse</param>
        /// <returns>true if its a standard conditional container; otherwise, false</returns>
        public static bool IsStandardMetaBase(QueryConditionalContainer container)
        {
            if (container == null)
            {
                return false;
            }

            return IsMetaBase(container, "std");
        }

        /// <summary>
        /// Returns whether the provided conditional container matches the given meta base tag inside
        /// </summary>
        /// <param name="container">The container to analyse</param>
        /// <param name="tag">The tag value</param>
        /// <returns>true if its a conditional container for the tag; otherwise, false</returns>
        private static bool IsMetaBase(QueryConditionalContainer container, string tag)
        {
            // The container's own meta string is tried first; the root conditional is only parsed
            // when that base does not match. Either parse throws if its meta string is missing or
            // malformed, rather than returning false.
            return string.Equals(GetCicAssMetaBase(container), tag, StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(GetCicAssMetaBase(container.Conditional), tag, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the basic tag of the CicAss meta string
        /// </summary>
        /// <param name="container">The container to obtain from</param>
        /// <returns>The tag if found; otherwise, null</returns>
        public static string GetCicAssMetaBase(QueryConditional container)
        {
            // This throws rather than returning null when the meta string is blank or malformed,
            // despite the documented null result.
            var meta = new CicAssMetaTag(container);
            return meta.Base;
        }

        /// <summary>
        /// Returns the basic tag of the CicAss meta string
        /// </summary>
        /// <param name="container">The container to obtain from</param>
        /// <returns>The tag if found; otherwise, null</returns>
        private static string GetCicAssMetaBase(QueryConditionalContainer container)
        {
            var meta = new CicAssMetaTag(container);
            return meta.Base;
        }

        /// <summary>
        /// Returns the first conditional found with the given CICASSMETA matching
        /// </summary>
        /// <param name="container">The conditional container to search</param>
        /// <param name="tag">The tag to search on</param>
        /// <returns>A CicAssMetaTag if found; otherwise, null</returns>
        public static CicAssMetaTag GetMetaTag(this QueryConditionalContainer container, string tag)
        {
            if (container == null)
            {
                return null;
            }

            if (container.Conditional == null || container.Conditional.Conditionals == null)
            {
                return null;
            }

            foreach (var conditional in container.Conditional.Conditionals)
            {
                // Every conditional is parsed in order until a match, so one conditional without a
                // valid meta string makes the whole lookup throw even if a later one matches.
                var meta = new CicAssMetaTag(conditional);
                // The first match wins; a second conditional with the same tag is never seen.
                if (string.Equals(meta.Tag, tag, StringComparison.InvariantCultureIgnoreCase))
                {
                    return meta;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first value found in the terms of the conditional container
        /// </summary>
        /// <param name="container">The conditional container to read</param>
        /// <param name="element">The element to search for</param>
        /// <param name="shouldGetAllConditionals">Whether to join the values of all matching conditionals</param>
        /// <returns>the value if found; otherwise, null</returns>
        public static string GetValue(this QueryConditionalContainer container, string element, bool shouldGetAllConditionals = false)
        {
            if (container != null)
            {
                return GetValue(container.Conditional, element, shouldGetAllConditionals);
            }

            return null;
        }

        /// <summary>
        /// Returns the first value found in the terms of the conditional
        /// </summary>
        /// <param name="conditional">The conditional to read</param>
        /// <param name="element">The element to search for</param>
        /// <param name="shouldGetAllConditionals">Whether to join the values of all matching conditionals</param>
        /// <returns>the value if found; otherwise, null</returns>
        public static string GetValue(QueryConditional conditional, string element, bool shouldGetAllConditionals = false)
        {
            if (conditional != null && conditional.Conditionals != null)
            {
                // Starting from an empty string means a conditional list with no match returns ""
                // rather than null.
                string value = string.Empty;
                foreach (var c in conditional.Conditionals)
                {
                    var meta = new CicAssMetaTag(c);
                    if (string.Equals(meta.Tag, element, StringComparison.InvariantCultureIgnoreCase) && c.Terms != null)
                    {
                        if (!shouldGetAllConditionals)
                        {
                            return GetValue(c);
                        }

                        // Each value is followed by one space (an exact term already ends with
                        // one), e.g. "\"a b\" " plus "c" gives "\"a b\" c ".
                        var part = GetValue(c, true);
                        value += part != null && !part.EndsWith(" ") ? part + " " : part;
                    }
                }

                // TrimEnd drops the trailing space left by the final value.
                return value.TrimEnd();
            }

            return null;
        }

        /// <summary>
        /// Returns the first value found in the terms of the conditional
        /// </summary>
        /// <param name="conditional">The conditional to read</param>
        /// <param name="shouldAddQuotes">Whether an exact value should be wrapped in quotes</param>
        /// <returns>the value if found; otherwise, null</returns>
        public static string GetValue(QueryConditional conditional, bool shouldAddQuotes = false)
        {
            if (conditional != null && conditional.Terms != null)
            {
                // First throws on an empty Terms list; only a null list is guarded.
                var term = conditional.Terms.First();
                if (term != null)
                {
                    if (!shouldAddQuotes || term.Predicate != TermPredicate.Equal)
                    {
                        return term.Value;
                    }

                    // The trailing space separates this phrase from the next value when several
                    // are concatenated by the caller.
                    return "\"" + term.Value + "\" ";
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first value found in the terms of the conditional container
        /// </summary>
        /// <param name="container">The conditional container to read</param>
        /// <param name="element">The element to search for</param>
        /// <returns>the value if found; otherwise, null</returns>
        public static IEnumerable<string> GetValues(this QueryConditionalContainer container, string element)
        {
            if (container != null)
            {
                return GetValues(container.Conditional, element);
            }

            return null;
        }

        /// <summary>
        /// Returns the first value found in the terms of the conditional
        /// </summary>
        /// <param name="conditional">The conditional to read</param>
        /// <param name="element">The element to search for</param>
        /// <returns>the value if found; otherwise, null</returns>
        public static IEnumerable<string> GetValues(QueryConditional conditional, string element)
        {
            var results = new List<string>();
            if (conditional != null && conditional.Conditionals != null)
            {
                foreach (var c in conditional.Conditionals)
                {
                    var meta = new CicAssMetaTag(c);
                    if (string.Equals(meta.Tag, element, StringComparison.InvariantCultureIgnoreCase) && c.Terms != null)
                    {
                        foreach (var term in c.Terms)
                        {
                            results.Add(term.Value);
                        }

                        // Only the first conditional with the tag contributes; later ones are
                        // ignored.
                        break;
                    }
                }
            }

            // An empty result is reported as null so callers can test for null instead of
            // counting.
            if (results.Count > 0)
            {
                return results;
            }

            return null;
        }

        /// <summary>
        /// Returns the first conditional found with the given CICASSMETA matching
        /// </summary>
        /// <param name="container">The conditional container to search</param>
        /// <param name="tag">The tag to search on</param>
        /// <returns>The contitional; otherwise, null</returns>
        public static QueryConditional GetFirstConditional(QueryConditionalContainer container, string tag, string field = null)
        {
            if (container == null)
            {
                return null;
            }

            if (container.Conditional == null || container.Conditional.Conditionals == null)
            {
                return null;
            }

            foreach (var conditional in container.Conditional.Conditionals)
            {
                var meta = new CicAssMetaTag(conditional);
                if (string.Equals(meta.Tag, tag, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A null field matches any field; otherwise the field compares ignoring case.
                    if (field == null || string.Equals(meta.Field, field, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return conditional;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the list of separated values from the input text field
        /// </summary>
        /// <param name="text">The text to split</param>
        /// <returns>a list of strings</returns>
        public static IEnumerable<string> GetSplits(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank input gives an empty sequence, never null.
                return new string[] { };
            }

            // Both comma and semicolon separate values, and entries are trimmed after splitting,
            // so "a; ,b" yields "a", "" and "b".
            return text.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(t => t.Trim());
        }
    }
}
