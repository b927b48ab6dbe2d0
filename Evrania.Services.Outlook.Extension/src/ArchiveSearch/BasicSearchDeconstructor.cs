namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    using System;
    using System.Linq;

    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

    /// <summary>
    /// Class to take an archive query filter and return the expected basic search settings
    /// </summary>
    public class BasicSearchDeconstructor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicSearchDeconstructor"/> class
        /// </summary>
        /// <param name="query">the archive query to deconstruct</param>
        public BasicSearchDeconstructor(ArchiveQuery query)
        {
            // Only queries whose context is BasicSearch and whose Search and Filter containers
            // both carry a "bsc" meta base are accepted, so every getter below can read Search and
            // Filter without a null check on the containers.
            if (!SearchDeconstructor.IsBasicSearch(query))
            {
                throw new ArgumentException("query is not a basic query");
            }

            this.Query = query;
        }

        /// <summary>
        /// Gets the archive query associated with the BasicSearchDeconstructor
        /// </summary>
        public ArchiveQuery Query { get; private set; }

        /// <summary>
        /// Gets the predicate.
        /// </summary>
        public TextSearchPredicate? WithTextPredicate
        {
            get
            {
                // Attempt meta tag deconstruction first
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithText");
                // A meta tag with a blank type falls through to the classic conditional below
                // instead of returning null, so older saved searches without a typed tag still
                // yield a predicate.
                if (tag != null && !string.IsNullOrWhiteSpace(tag.Type))
                {
                    // An unparseable type yields whatever TryParseEnum returns and does not fall
                    // back to the classic conditional.
                    return tag.Type.TryParseEnum<TextSearchPredicate>(true);
                }

                // Classic provider conditionals
                var container = SearchDeconstructor.GetFirstConditional(this.Query.Search, "WithText");
                if (container != null)
                {
                    if (container.Terms.Any())
                    {
                        // Only the first term decides the predicate; a conditional whose terms mix
                        // predicates reports the first one.
                        var term = container.Terms.First();
                        if (term != null)
                        {
                            // GetTextPredicate throws for a term predicate other than And, Or,
                            // Equal or Contains, so reading this property can throw.
                            return SearchExpressionFactory.GetTextPredicate(term.Predicate);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the association for basic withtext search
        /// </summary>
        public string WithTextValue
        {
            get
            {
                // Attempt meta tag deconstruction first
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithText");
                // A tag present but with a blank value falls back to reading the terms, joining
                // all matching conditionals and quoting exact terms.
                if (tag != null && !string.IsNullOrWhiteSpace(tag.Value))
                {
                    return tag.Value;
                }

                // Passing true joins every WithText conditional, so exact phrases come back
                // wrapped as "phrase " and the form shows them quoted.
                return SearchDeconstructor.GetValue(this.Query.Search, "WithText", true);
            }
        }

        /// <summary>
        /// Gets the association for basic sent with direction
        /// </summary>
        public SendDirection? WithSentDirection
        {
            get
            {
                // Attempt meta tag deconstruction first
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithSent");
                if (tag != null && !string.IsNullOrWhiteSpace(tag.Type))
                {
                    return tag.Type.TryParseEnum<SendDirection>(true);
                }

                // Direction is only ever stored in the meta tag; there is no classic conditional
                // fallback here.
                return null;
            }
        }

        /// <summary>
        /// Gets the value of the with sent
        /// </summary>
        public string WithSentValue
        {
            get
            {
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithSent");
                if (tag != null && !string.IsNullOrWhiteSpace(tag.Value))
                {
                    return tag.Value;
                }

                // join all the values together for a single box
                var result = SearchDeconstructor.GetValues(this.Query.Search, "WithSent");
                if (result != null)
                {
                    // Distinct drops repeated addresses, so a sender stored as two terms shows
                    // once, e.g. "a; b; a" becomes "a; b".
                    return string.Join("; ", result.Distinct());
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the association for basic withme direction
        /// </summary>
        public SendDirection? WithMyDirection
        {
            get
            {
                // Attempt meta tag deconstruction first
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithMe");
                if (tag != null && !string.IsNullOrWhiteSpace(tag.Type))
                {
                    return tag.Type.TryParseEnum<SendDirection>(true);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the association for basic sent in period of time predicate
        /// </summary>
        public SearchPeriod? WithSentInPeriod
        {
            get
            {
                // The period lives in the Filter container, unlike the text, sender and attachment
                // settings, which are read from Search.
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Filter, "WithSentInPeriod");
                if (tag == null)
                {
                    return null;
                }

                if (!string.IsNullOrWhiteSpace(tag.Type))
                {
                    return tag.Type.TryParseEnum<SearchPeriod>(true);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the association for basic sent in period of time predicate
        /// </summary>
        public DateTime? WithSentInPeriodBetweenFrom
        {
            get
            {
                var predicate = this.WithSentInPeriod;
                // Dates exist only for the Between period; any other period returns null even if a
                // value is stored.
                if (predicate.HasValue && predicate.Value == SearchPeriod.Between)
                {
                    // The stored value holds both dates separated by a space; index 0 is the
                    // start.
                    return GetDateBetweenValue(SearchDeconstructor.GetValue(this.Query.Filter, "WithSentInPeriod"), 0);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the association for basic sent in period of time predicate
        /// </summary>
        public DateTime? WithSentInPeriodBetweenTo
        {
            get
            {
                var predicate = this.WithSentInPeriod;
                if (predicate.HasValue && predicate.Value == SearchPeriod.Between)
                {
                    // Index 1 is the end date from the same space-separated pair.
                    return GetDateBetweenValue(SearchDeconstructor.GetValue(this.Query.Filter, "WithSentInPeriod"), 1);
                }

                return null;
            }
        }

        /// <summary>
        /// Takes an incoming string of 2 dates and returns a single date specified by the index
        /// </summary>
        /// <param name="period">Start and end period together</param>
        /// <param name="index">The location in the string array to take (0=from, 1=to)</param>
        /// <returns>A date if successfully found, otherwise null</returns>
        private static DateTime? GetDateBetweenValue(string period, int index)
        {
            if (!string.IsNullOrEmpty(period))
            {
                // Exactly two parts are required, so a value with an extra space or a time part
                // separated by a space returns null for both ends.
                string[] parts = period.Split(' ');
                DateTime dt;
                if (parts.Length == 2 && parts[index].TryParseIso8601(out dt))
                {
                    return dt;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the association for basic attachment type
        /// </summary>
        public AttachmentType? WithAttachmentType
        {
            get
            {
                // Attempt meta tag deconstruction first
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithAttachmentType");
                // Unlike the text getters, an empty or whitespace type still reaches TryParseEnum
                // here.
                if (tag != null && tag.Type != null)
                {
                    return tag.Type.TryParseEnum<AttachmentType>(true);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the association for extended attachment extension strings
        /// </summary>
        public string WithExtendedAttachmentTypes
        {
            get
            {
                // Attempt meta tag deconstruction first
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithAttachmentType");
                if (tag != null && tag.Value != null)
                {
                    return tag.Value;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the association for attachment name string
        /// </summary>
        public string WithAttachmentName
        {
            get
            {
                // This reads the first term value only and never the meta tag, whereas
                // WithFullAttachmentName reads the tag.
                return SearchDeconstructor.GetValue(this.Query.Search, "WithAttachmentName");
            }
        }

        /// <summary>
        /// Gets the full attachment name stored in the meta tag
        /// </summary>
        public string WithFullAttachmentName
        {
            get
            {
                var tag = SearchDeconstructor.GetMetaTag(this.Query.Search, "WithAttachmentName");
                if (tag != null && tag.Value != null)
                {
                    return tag.Value;
                }

                return null;
            }
        }
    }
}
