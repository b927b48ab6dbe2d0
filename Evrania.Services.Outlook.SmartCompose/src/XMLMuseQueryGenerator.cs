/*
 * Builds Muse XML query strings for an email archive search in one of two modes, picked by which
 * constructor is used. One mode works from a composed message's subject, body keywords and
 * contact, each gated by SmartComposeSettings; the other works from DocumentSearchParameters. Both
 * emit the same metadata (page size 25 from row 0, seven fixed return fields, one mailbox with
 * aliases included) and then a muse block holding text, a date selector and a docs selector.
 * Shared helpers build the last two, and the fields of the mode not chosen keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.SmartCompose.Settings;

namespace Evrania.Services.Outlook.SmartCompose
{
    public class XmlMuseQueryGenerator
    {
        /// <summary>
        /// The date helper's own fallback for unlisted periods is last_month too, so the two agree.
        /// </summary>
        public const SmartComposeSearchQueryPeriod DefaultSearchPeriod = SmartComposeSearchQueryPeriod.LastMonth;
        private readonly string _subject;
        private readonly List<BodyKeyword> _bodyKeywords;
        private readonly string _withContact;
        private readonly string _mailbox;
        /// <summary>
        /// Assigned only by the document-search constructor. After the keyword constructor it is
        /// the zeroed struct, so Name and Content are null and the period is the enum's zero value.
        /// </summary>
        private readonly DocumentSearchParameters _dsp;

        /// <summary>
        /// Keyword mode. A null subject, contact or keyword list is allowed, because each clause
        /// checks for it and is left out.
        /// </summary>
        public XmlMuseQueryGenerator(string mailbox, string subject, List<BodyKeyword> bodyKeywords, string withcontact)
        {
            _subject = subject;
            _bodyKeywords = bodyKeywords;
            _withContact = withcontact;
            _mailbox = mailbox;
        }

        /// <summary>
        /// Document mode. The keyword fields stay null, so XmlMuseQuery on this instance would give
        /// an empty text element, the settings' date period and docs select="any".
        /// </summary>
        public XmlMuseQueryGenerator(string mailbox, DocumentSearchParameters documentSearchParameters)
        {
            _mailbox = mailbox;
            _dsp = documentSearchParameters;
        }

        /// <summary>
        /// Each read rebuilds the string, so the keyword query reflects SmartComposeSettings as
        /// they stand at the moment of reading.
        /// </summary>
        public string XmlMuseQuery => GenerateXmlQuery();
        public string XmlMuseQueryDocumentSearch => GenerateXmlQueryForDocumentSearch();


        /// <summary>
        /// Emits compact XML with no line breaks. The text element joins up to three clauses, and
        /// every clause but the subject starts with a space, so a missing subject leaves a leading
        /// space. Example: subject Budget, text keywords q3 and plan, and contact sales give
        /// "(subject: Budget) (body: q3 plan) (with: sales)".
        /// </summary>
        private string GenerateXmlQuery()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<xmlquery>");

            builder.Append(
                string.Format(
                    "<metadata page-size=\"{0}\" page-row=\"0\" query-type=\"emailarchive\" edit-type=\"advanced\">",
                    25));
            builder.Append("<mailboxes>");
            // Escape turns the XML special characters into entities, so the mailbox value cannot
            // break the markup.
            builder.Append(string.Format("<mailbox include-aliases=\"true\">{0}</mailbox>", SecurityElement.Escape(_mailbox)));
            builder.Append("</mailboxes>");
            builder.Append("<return-fields>");
            builder.Append("<return-field>id</return-field>");
            builder.Append("<return-field>displayfrom</return-field>");
            builder.Append("<return-field>displayto</return-field>");
            builder.Append("<return-field>attachmentcount</return-field>");
            builder.Append("<return-field>receiveddate</return-field>");
            builder.Append("<return-field>subject</return-field>");
            builder.Append("<return-field>size</return-field>");
            builder.Append("</return-fields>");
            builder.Append("</metadata>");

            builder.Append("<muse>");

            StringBuilder queryWhole = new StringBuilder();

            // Clauses are added raw, and the whole text is escaped once at the end; escaping here
            // as well would turn & into &amp;amp;.
            if (SmartComposeSettings.IncludeSubject && !string.IsNullOrWhiteSpace(_subject))
            {
                queryWhole.Append("(subject: ");
                queryWhole.Append(_subject);
                queryWhole.Append(")");
            }

            if (SmartComposeSettings.IncludeBody && _bodyKeywords != null && _bodyKeywords.Any())
            {
                // Only Text-typed keywords form the body clause. When none are Text, the first
                // keyword's value is appended bare, with no body: prefix, parentheses or leading
                // space, so it runs straight on after a subject clause.
                if (_bodyKeywords.Any(keyword => keyword.Type == BodyKeywordType.Text))
                {
                    queryWhole.Append(" (body: ");
                    StringBuilder cleanedStringBuilder = new StringBuilder();
                    foreach (var body in _bodyKeywords.Where(keyword => keyword.Type == BodyKeywordType.Text))
                    {
                        cleanedStringBuilder.Append(body.Value);
                        cleanedStringBuilder.Append(" ");
                    }


                    // Each value was followed by a space, and trimming drops the one after the
                    // last, so q3 and plan give "q3 plan".
                    queryWhole.Append(cleanedStringBuilder.ToString().TrimEnd(' '));
                    queryWhole.Append(")");
                }
                else
                {
                    queryWhole.Append(_bodyKeywords.First().Value);
                }
            }

            if (SmartComposeSettings.IncludeTo && !string.IsNullOrWhiteSpace(_withContact))
            {
                queryWhole.Append(" (with: ");
                queryWhole.Append(_withContact);
                queryWhole.Append(")");
            }

            builder.Append($"<text>{SecurityElement.Escape(queryWhole.ToString())}</text>");

            // The period comes from SmartComposeSettings, and no explicit bounds are passed.
            string museDateSelect = GenerateMuseDateSelectText(SmartComposeSettings.SearchQueryPeriod);

            builder.Append(museDateSelect);

            // The break after the switch ends the loop after one pass, so only the first keyword's
            // type picks the docs selector. Text, Attach and unlisted types map to TextFile, the
            // starting value, which the docs helper renders as "any"; with no keywords the value
            // also stays TextFile.
            var attachmentType = MuseAttachmentType.TextFile;
            if (_bodyKeywords != null && _bodyKeywords.Any())
            {
                foreach (var bodyKeyword in _bodyKeywords)
                {
                    switch (bodyKeyword.Type)
                    {
                        case BodyKeywordType.Presentation:
                            attachmentType = MuseAttachmentType.Presentation;
                            break;
                        case BodyKeywordType.Spreadsheet:
                            attachmentType = MuseAttachmentType.Spreadsheet;
                            break;
                        case BodyKeywordType.TextFile:
                            attachmentType = MuseAttachmentType.TextFile;
                            break;
                        case BodyKeywordType.Document:
                            attachmentType = MuseAttachmentType.Document;
                            break;
                        case BodyKeywordType.Image:
                            attachmentType = MuseAttachmentType.Image;
                            break;
                        case BodyKeywordType.Zip:
                            attachmentType = MuseAttachmentType.Compressed;
                            break;
                        case BodyKeywordType.Attach:
                        default:
                            attachmentType = MuseAttachmentType.TextFile;
                            break;
                    }

                    break;
                }
            }

            // Empty content gives an empty element, such as <docs select="images"></docs> when the
            // first keyword is an Image.
            var musedocSelect = GenerateMuseDocSelectText(attachmentType, string.Empty);

            builder.Append(musedocSelect);

            builder.Append("</muse>");
            builder.Append("</xmlquery>");

            return builder.ToString();
        }

        /// <summary>
        /// Uses the same metadata as the keyword query, but laid out on separate indented lines
        /// joined by Environment.NewLine. Here the text comes from Name alone, with no subject,
        /// body or with clauses.
        /// </summary>
        private string GenerateXmlQueryForDocumentSearch()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<xmlquery>");
            builder.Append(Environment.NewLine);
            builder.Append(
                $"  <metadata page-size=\"{25}\" page-row=\"0\" query-type=\"emailarchive\" edit-type=\"advanced\">");
            builder.Append(Environment.NewLine);
            builder.Append("    <mailboxes>");
            builder.Append(Environment.NewLine);
            builder.Append($"      <mailbox include-aliases=\"true\">{SecurityElement.Escape(_mailbox)}</mailbox>");
            builder.Append(Environment.NewLine);
            builder.Append("    </mailboxes>");
            builder.Append(Environment.NewLine);
            builder.Append("    <return-fields>");
            builder.Append(Environment.NewLine);
            builder.Append("      <return-field>id</return-field>");
            builder.Append(Environment.NewLine);
            builder.Append("      <return-field>displayfrom</return-field>");
            builder.Append(Environment.NewLine);
            builder.Append("      <return-field>displayto</return-field>");
            builder.Append(Environment.NewLine);
            builder.Append("      <return-field>attachmentcount</return-field>");
            builder.Append(Environment.NewLine);
            builder.Append("      <return-field>receiveddate</return-field>");
            builder.Append(Environment.NewLine);
            builder.Append("      <return-field>subject</return-field>");
            builder.Append(Environment.NewLine);
            builder.Append("      <return-field>size</return-field>");
            builder.Append(Environment.NewLine);
            builder.Append("    </return-fields>");
            builder.Append(Environment.NewLine);
            builder.Append("  </metadata>");
            builder.Append(Environment.NewLine);

            builder.Append("  <muse>");
            builder.Append(Environment.NewLine);

            // Unlike the keyword query, this leaves the text element out entirely when no name is
            // given, rather than writing it empty.
            if (!string.IsNullOrWhiteSpace(_dsp.Name))
            {
                builder.Append($"    <text>{SecurityElement.Escape(_dsp.Name)}</text>");
                builder.Append(Environment.NewLine);
            }

            // The explicit bounds matter only for Between: for LastThreeMonths the helper replaces
            // them, and for named periods it ignores them.
            string museDateSelect = GenerateMuseDateSelectText(_dsp.DocumentSearchPeriodPeriod, _dsp.FromPeriod, _dsp.ToPeriod);

            builder.Append($"    {museDateSelect}");
            builder.Append(Environment.NewLine);

            // Content goes inside the docs element; the constructor turned blank content into
            // null, which the helper writes as an empty element.
            var museDocSelect = GenerateMuseDocSelectText(_dsp.AttachmentType, _dsp.Content);

            builder.Append($"    {museDocSelect}");
            builder.Append(Environment.NewLine);

            builder.Append("  </muse>");
            builder.Append(Environment.NewLine);

            builder.Append("</xmlquery>");

            return builder.ToString();
        }

        /// <summary>
        /// Maps the attachment type to a Muse docs select value and places the escaped content
        /// inside. All, TextFile and any value not listed give "any".
        /// </summary>
        private string GenerateMuseDocSelectText(MuseAttachmentType attachmentType, string documentContent)
        {
            string museAttachmentType;

            switch (attachmentType)
            {
                case MuseAttachmentType.Presentation:
                    museAttachmentType = "presentations";
                    break;
                case MuseAttachmentType.Spreadsheet:
                    museAttachmentType = "spreadsheets";
                    break;
                case MuseAttachmentType.All:
                    museAttachmentType = "any";
                    break;
                case MuseAttachmentType.Document:
                    museAttachmentType = "documents";
                    break;
                case MuseAttachmentType.Image:
                    museAttachmentType = "images";
                    break;
                case MuseAttachmentType.Compressed:
                    museAttachmentType = "zips";
                    break;
                case MuseAttachmentType.Multimedia:
                    museAttachmentType = "media";
                    break;
                case MuseAttachmentType.TextFile:
                default:
                    museAttachmentType = "any";
                    break;
            }

            // Null content becomes empty, so the element is always written as an open and close
            // pair.
            if (documentContent == null)
            {
                documentContent = string.Empty;
            }

            return $"<docs select=\"{museAttachmentType}\">{SecurityElement.Escape(documentContent)}</docs>";
        }

        /// <summary>
        /// Produces the date element in one of two shapes: a between range with from and to
        /// attributes, or a single named select value.
        /// </summary>
        private string GenerateMuseDateSelectText(SmartComposeSearchQueryPeriod smartComposeSearchQueryPeriod,
            DateTime fromPeriod = default(DateTime), DateTime toPeriod = default(DateTime))
        {
            if (smartComposeSearchQueryPeriod == SmartComposeSearchQueryPeriod.LastThreeMonths)
            {
                smartComposeSearchQueryPeriod = SmartComposeSearchQueryPeriod.Between;
                // Both ends use the current local time. AddMonths keeps the day of month when it
                // exists and otherwise clamps to the last day, so a call on the 31st starts three
                // months back on that month's last day.
                fromPeriod = DateTime.Now.AddMonths(-3);
                toPeriod = DateTime.Now;
            }

            if (smartComposeSearchQueryPeriod == SmartComposeSearchQueryPeriod.Between)
            {
                var fromDateString = MuseTools.ConvertFromDateTime(fromPeriod, DateNormalizationType.BeginningOfDay);
                var toDateString = MuseTools.ConvertFromDateTime(toPeriod, DateNormalizationType.EndOfDay);

                return $"<date select=\"between\" from=\"{fromDateString}\" to=\"{toDateString}\"/>";
            }
            else
            {
                // Between and LastThreeMonths never reach this switch. Any other unlisted value
                // falls back to last_month, the same default FromQueryTimePeriodType uses for
                // unmatched names.
                string menuValue = string.Empty;
                switch (smartComposeSearchQueryPeriod)
                {
                    case SmartComposeSearchQueryPeriod.Today:
                        menuValue = "today";
                        break;
                    case SmartComposeSearchQueryPeriod.Yesterday:
                        menuValue = "yesterday";
                        break;
                    case SmartComposeSearchQueryPeriod.LastWeek:
                        menuValue = "last_week";
                        break;
                    case SmartComposeSearchQueryPeriod.LastMonth:
                        menuValue = "last_month";
                        break;
                    case SmartComposeSearchQueryPeriod.LastYear:
                        menuValue = "last_year";
                        break;
                    case SmartComposeSearchQueryPeriod.Last5Years:
                        menuValue = "last_5_years";
                        break;
                    case SmartComposeSearchQueryPeriod.AllTime:
                        menuValue = "all_time";
                        break;
                    default:
                        menuValue = "last_month";
                        break;
                }

                return $"<date select=\"{menuValue}\"/>";
            }
    }
    }
}
