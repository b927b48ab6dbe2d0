namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

    /// <summary>
    /// Static class for obtaining a query term object based on the given parameters
    /// </summary>
    public class SearchExpressionFactory
    {
        /// <summary>
        /// Gets a query term for searching for Email Message ID
        /// </summary>
        /// <param name="messageid">The message ID</param>
        /// <returns>The query term generated with the content</returns>
        public static QueryTerm WithMessageId(string messageid)
        {
            return new QueryTerm()
            {
                Type = TermType.And,
                Clause = TermClause.Posit,
                Field = QueryableField.MsgId,
                Predicate = TermPredicate.Equal,
                Value = messageid
            };
        }

        /// <summary>
        /// Gets a list of query terms based on the given text
        /// </summary>
        /// <param name="text">The text in the Subject</param>
        /// <param name="predicate">The predicate to use</param>
        /// <param name="posit">Whether the term should be additional or excluded</param>
        /// <returns>A list of query terms for use in a query statement</returns>
        public static IEnumerable<QueryTerm> WithSubject(string text, TextSearchPredicate predicate, bool posit = true)
        {
            return SearchExpressionFactory.GenerateQueryTerms(text, QueryableField.Subject, predicate, posit);
        }

        /// <summary>
        /// Gets a list of query terms based on the given text
        /// </summary>
        /// <param name="text">The text in the Headers</param>
        /// <param name="predicate">The predicate to use</param>
        /// <param name="posit">Whether the term should be additional or excluded</param>
        /// <returns>A list of query terms for use in a query statement</returns>
        public static IEnumerable<QueryTerm> WithHeaders(string text, TextSearchPredicate predicate, bool posit = true)
        {
            return SearchExpressionFactory.GenerateQueryTerms(text, QueryableField.Content, predicate, posit);
        }

        /// <summary>
        /// Gets a list of query terms based on the given text
        /// </summary>
        /// <param name="text">The text</param>
        /// <param name="field">The field to search on</param>
        /// <param name="predicate">The predicate to use</param>
        /// <param name="posit">Whether the term should be additional or excluded</param>
        /// <returns>A list of query terms for use in a query statement</returns>
        public static IEnumerable<QueryTerm> GenerateQueryTerms(string text, QueryableField field, TextSearchPredicate predicate, bool posit = true)
        {
            // convert text into terms

            // convert terms into Query Expressions

            var result = new List<QueryTerm>();

            // Blank text produces no terms, and the caller adds nothing to the query.
            if (string.IsNullOrWhiteSpace(text))
            {
                return result;
            }

            // special case when exact phrase is wanted
            if (predicate == TextSearchPredicate.ContainsExact)
            {
                var trimmed = text.RemoveDoubleQuotes().Trim();
                result.Add(new QueryTerm()
                        {
                            Type = TermType.And,
                            Clause = SearchExpressionFactory.GetClause(posit),
                            Field = field,
                            Predicate = TermPredicate.Equal,
                            Value = trimmed
                        });
                return result;
            }

            // The extractor's dictionary keys are reused as buckets rather than predicates: Equal
            // holds the without-quotes values, Or the loose words, and Contains the quoted
            // phrases.
            var searchTerms = ArchiveQueryFactory.ExtractSearchTerms(text);
            var withoutquotes = searchTerms[TermPredicate.Equal];
            var terms = searchTerms[TermPredicate.Or];
            var exactFields = searchTerms[TermPredicate.Contains];

            // special case if there is a wildcard search only then don't bother with WITHOUT_QUOTES
            if (predicate == TextSearchPredicate.ContainsExact && withoutquotes.Count == 0 && exactFields.Count == 1)
            {
                result.Add(new QueryTerm()
                        {
                            Type = TermType.And,
                            Clause = SearchExpressionFactory.GetClause(posit),
                            Field = field,
                            Predicate = TermPredicate.Contains,
                            Value = text
                        });
            }
            else if (terms.Count == 1 && withoutquotes.Count == 0)
            {
                result.Add(new QueryTerm()
                        {
                            Type = TermType.And,
                            Clause = SearchExpressionFactory.GetClause(posit),
                            Field = field,
                            Predicate = SearchExpressionFactory.GetTermPredicate(predicate),
                            Value = terms[0]
                        });

                // always append any fields that have quotation
                foreach (var exact in exactFields)
                {
                    result.Add(new QueryTerm()
                        {
                            Type = TermType.And,
                            Clause = SearchExpressionFactory.GetClause(posit),
                            Field = field,
                            Predicate = TermPredicate.Contains,
                            Value = exact
                        });
                }
            }
            else
            {
                foreach (var exact in withoutquotes)
                {
                    result.Add(new QueryTerm()
                        {
                            Type = TermType.And,
                            Clause = SearchExpressionFactory.GetClause(posit),
                            Field = field,
                            Predicate = SearchExpressionFactory.GetTermPredicate(TextSearchPredicate.ContainsExact),
                            Value = exact
                        });
                }

                // Loose words are joined with spaces into one Or term, e.g. terms "a" and "b" give
                // "a b" after trimming.
                var containstext = terms.Aggregate(string.Empty, (current, innerTerm) => current + (" " + innerTerm + " "));
                containstext = containstext.RemoveDoubleQuotes().Trim();
                if (!string.IsNullOrWhiteSpace(containstext))
                {
                    result.Add(new QueryTerm()
                        {
                            Type = TermType.And,
                            Clause = SearchExpressionFactory.GetClause(posit),
                            Field = field,
                            Predicate = SearchExpressionFactory.GetTermPredicate(TextSearchPredicate.ContainsAny),
                            Value = containstext
                        });
                }

                // always append any fields that have quotation
                foreach (var exact in exactFields)
                {
                    result.Add(new QueryTerm()
                        {
                            Type = TermType.And,
                            Clause = SearchExpressionFactory.GetClause(posit),
                            Field = field,
                            Predicate = TermPredicate.Contains,
                            Value = exact
                        });
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a query term for searching for email information based on whether it has attachments
        /// </summary>
        /// <param name="value">true to get emails with; otherwise, false to get emails without</param>
        /// <returns>The query term generated with the content</returns>
        public static QueryTerm WithAttachments(bool value)
        {
            return new QueryTerm()
            {
                Type = TermType.And,
                Clause = SearchExpressionFactory.GetClause(!value),
                Field = QueryableField.Attachments,
                Predicate = TermPredicate.Equal,
                Value = "0"
            };
        }

        /// <summary>
        /// Gets a list of query terms based on the given text
        /// </summary>
        /// <param name="text">The text of the attachment name</param>
        /// <param name="predicate">The predicate to use</param>
        /// <param name="posit">Whether the term should be additional or excluded</param>
        /// <returns>A list of query terms for use in a query statement</returns>
        public static IEnumerable<QueryTerm> WithAttachmentName(string text, TextSearchPredicate predicate, bool posit = true)
        {
            return SearchExpressionFactory.GenerateQueryTerms(text, QueryableField.AttachmentNames, predicate, posit);
        }

        /// <summary>
        /// Gets a list of query terms for searching for email information based on whether it is certain attachment Type
        /// </summary>
        /// <param name="attached">The Type of attachments the email has</param>
        /// <param name="predicate">The predicate to use</param>
        /// <param name="posit">Whether the term should be additional or excluded</param>
        /// <param name="extendedAttachTypes">The extended Type of attachments required</param>
        /// <returns>The list of query terms generated with the content</returns>
        public static IEnumerable<QueryTerm> WithAttachmentType(AttachmentType attached, TextSearchPredicate predicate, bool posit = true, string extendedAttachTypes = null)
        {
            CheckExtended(attached, ref extendedAttachTypes);

            Collection<QueryTerm> terms = new Collection<QueryTerm>();
            if (attached == AttachmentType.Extended)
            {
                // Extended types use the clause given by posit; the predicate
                // still controls how the extensions combine.
                terms.AddRange(GenerateQueryTerms(extendedAttachTypes, QueryableField.AttachmentExtensions, predicate, posit));
            }
            else
            {
                // For named categories the extended string is null here, since CheckExtended
                // rejects one given without Extended.
                terms.Add(WithAttachmentExtension(attached, predicate, posit, extendedAttachTypes));
            }

            return terms;
        }

        /// <summary>
        /// Extended requires a non-blank list; any other type must come with no list. Commas and
        /// semicolons become spaces so the list is space-separated like the category lists.
        /// </summary>
        private static void CheckExtended(AttachmentType attached, ref string extendedAttachTypes)
        {
            if (attached == AttachmentType.Extended)
            {
                if (string.IsNullOrWhiteSpace(extendedAttachTypes))
                {
                    throw new ArgumentException();
                }

                extendedAttachTypes = extendedAttachTypes.Replace(',', ' ').Replace(';', ' ');
                // A list made only of quotes and separators, e.g. "\",\"", is rejected as empty.
                if (string.IsNullOrWhiteSpace(extendedAttachTypes.Replace('"', ' ')))
                {
                    throw new ArgumentException();
                }
            }
            else if (!string.IsNullOrWhiteSpace(extendedAttachTypes))
            {
                // throw exception if extended provided but not type
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Gets a query term for searching for email information based on whether it is certain attachment Type
        /// </summary>
        /// <param name="attached">The Type of attachments the email has</param>
        /// <param name="predicate">The predicate to use</param>
        /// <param name="posit">Whether the term should be additional or excluded</param>
        /// <param name="extendedAttachTypes">The extended Type of attachments required</param>
        /// <returns>The query term generated with the content</returns>
        public static QueryTerm WithAttachmentExtension(AttachmentType attached, TextSearchPredicate predicate = TextSearchPredicate.ContainsAny, bool posit = true, string extendedAttachTypes = null)
        {
            CheckExtended(attached, ref extendedAttachTypes);

            // special case
            if (attached == AttachmentType.Any)
            {
                return WithAttachments(true);
            }

            QueryTerm term  = new QueryTerm()
            {
                Type = TermType.And,
                Clause = SearchExpressionFactory.GetClause(posit),
                Field = QueryableField.AttachmentExtensions,
                Predicate = SearchExpressionFactory.GetTermPredicate(predicate),
            };

            if (attached == AttachmentType.Extended)
            {
                term.Value = extendedAttachTypes.RemoveDoubleQuotes();
            }
            else
            {
                term.Value = SearchExpressionFactory.GetAttachmentExtension(attached);
            }

            return term;
        }

        /// <summary>
        /// Returns the space separated list of attachment extensions given the Type is a defined attachment category
        /// </summary>
        /// <param name="attached">The Type to check</param>
        /// <returns>The value string if defined; otherwise, the document extensions</returns>
        private static string GetAttachmentExtension(AttachmentType attached)
        {
            switch (attached)
            {
                case AttachmentType.Documents:
                // Unknown or unlisted types fall back to the document extensions rather than
                // throwing.
                default:
                    return "doc dot docx docm dotx dotm pdf rtf html";

                case AttachmentType.Spreadsheets:
                    return "xls xlt xlsx xlsm xltx xltm xlsb xlam csv";

                case AttachmentType.Presentations:
                    return "ppt pptx pptm potx potm ppam ppsx ppsm sldx sldm thmx pps";

                case AttachmentType.Text:
                    return "txt text html log";

                case AttachmentType.Images:
                    return "jpg jpeg png bmp gif psd tif tiff";

                case AttachmentType.Media:
                    return "mp3 mp4 m4a mpg mpeg avi wav aac wma mov";

                case AttachmentType.Zips:
                    return "zip rar cab gz gzip 7z";
            }
        }

        /// <summary>
        /// Gets the term clause to go with the archive query based on the given posit value
        /// </summary>
        /// <param name="posit">true for AND; otherwise, false for AND NOT</param>
        /// <returns>The clause</returns>
        private static TermClause GetClause(bool posit)
        {
            return posit ? TermClause.Posit : TermClause.Remove;
        }

        /// <summary>
        /// Gets the term predicate to go with the archive query based on the given predicate type
        /// </summary>
        /// <param name="predicate">The predicate to convert</param>
        /// <returns>The correct TermPredicate</returns>
        public static TermPredicate GetTermPredicate(TextSearchPredicate predicate)
        {
            switch (predicate)
            {
                case TextSearchPredicate.ContainsAll:
                    return TermPredicate.And;
                case TextSearchPredicate.ContainsAny:
                    return TermPredicate.Or;
                case TextSearchPredicate.ContainsExact:
                    return TermPredicate.Equal;
            }

            // Any predicate outside the three cases maps to Or, the same as ContainsAny.
            return TermPredicate.Or;
        }

        /// <summary>
        /// Gets the term predicate to go with the archive query based on the given predicate type
        /// </summary>
        /// <param name="predicate">The predicate to convert</param>
        /// <returns>The correct TextSearchPredicate</returns>
        public static TextSearchPredicate GetTextPredicate(TermPredicate predicate)
        {
            switch (predicate)
            {
                case TermPredicate.And:
                    return TextSearchPredicate.ContainsAll;
                case TermPredicate.Or:
                    return TextSearchPredicate.ContainsAny;
                case TermPredicate.Equal:
                    return TextSearchPredicate.ContainsExact;
                // Contains maps back to ContainsAll, so a Contains term read back and written
                // again becomes an And term.
                case TermPredicate.Contains:
                    return TextSearchPredicate.ContainsAll;
            }

            throw new ArgumentException("term is not a text search predicate");
        }
    }
}
