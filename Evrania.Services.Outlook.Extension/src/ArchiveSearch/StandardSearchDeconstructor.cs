/*
 * Reads a standard ArchiveQuery's Search and Filter sections into typed properties, recomputing
 * each value on every access. Content, sender and recipient getters prefer a non-blank meta tag
 * value and fall back to the plain value. Date getters parse the WithSentInPeriod filter, whose
 * Type picks the period and whose value holds either two space-separated ISO 8601 dates or a
 * "$LESS:" expression. Construction rejects non-standard queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
	public class StandardSearchDeconstructor
	{
		public StandardSearchDeconstructor(ArchiveQuery query)
		{
			if (!query.IsStandardSearch())
			{
				throw new ArgumentException("query is not a standard query");
			}

			Query = query;
		}

		public ArchiveQuery Query { get; private set; }

		public IEnumerable<QueryableField> WithContentFields
		{
			get
			{
				// The field list comes from the first content meta tag found, in the order any,
				// all, without.
				var value = Query.Search.GetMetaTag("WithAnyContent") ??
				            Query.Search.GetMetaTag("WithAllContent") ??
				            Query.Search.GetMetaTag("WithoutContent");

				var fields = value?.Fields;

				// Returns an empty array, never null, when no tag or no fields exist.
				return fields == null || !fields.Any() ? new QueryableField[0] : fields.Select(s => s.ParseEnum<QueryableField>(false));
			}
		}

		public string WithAnyContent
		{
			get
			{
				var value = Query.Search.GetMetaTag("WithAnyContent");

				// A meta tag whose Value is blank falls through to the plain search value.
				return value != null && !string.IsNullOrWhiteSpace(value.Value) ? value.Value : Query.Search.GetValue("WithAnyContent", false);
			}
		}

		public string WithAllContent
		{
			get
			{
				var value = Query.Search.GetMetaTag("WithAllContent");

				return value != null && !string.IsNullOrWhiteSpace(value.Value) ? value.Value : Query.Search.GetValue("WithAllContent", false);
			}
		}

		public string WithoutContent
		{
			get
			{
				var value = Query.Search.GetMetaTag("WithoutContent");

				return value != null && !string.IsNullOrWhiteSpace(value.Value) ? value.Value : Query.Search.GetValue("WithoutContent", false);
			}
		}

		public string WithSentBy
		{
			get
			{
				var value = Query.Search.GetMetaTag("WithSentBy");

				if (value != null && !string.IsNullOrWhiteSpace(value.Value)) return value.Value;

				var values = Query.Search.GetValues("WithSentBy");

				// Repeated senders are dropped before joining; for example, "a", "b", "a" become
				// "a; b". The result is null when there are no values.
				return values == null ? null : string.Join("; ", values.Distinct());
			}
		}

		public string WithSentTo
		{
			get
			{
				var value = Query.Search.GetMetaTag("WithSentTo");

				if (value != null && !string.IsNullOrWhiteSpace(value.Value)) return value.Value;

				var values = Query.Search.GetValues("WithSentTo");

				return values == null ? null : string.Join("; ", values.Distinct());
			}
		}

		public SearchPeriod? WithSentInPeriod
		{
			get
			{
				var value = Query.Filter.GetMetaTag("WithSentInPeriod");

				// A missing tag or a blank Type gives null, meaning no period filter.
				return value == null || string.IsNullOrWhiteSpace(value.Type) ? (SearchPeriod?) null : value.Type.TryParseEnum<SearchPeriod>(true);
			}
		}

		public int? WithSentInPeriodLastMonths
		{
			get
			{
				var value = WithSentInPeriod;

				if (value != null && value.Value == SearchPeriod.LastMonths)
				{
					var valueExpression = Query.Filter.GetValue("WithSentInPeriod", false);
					// Only a "$LESS:" expression is parsed. Any other form leaves the result null.
					if (valueExpression.StartsWith("$LESS:"))
					{
						long months = 0;
						if (long.TryParse(valueExpression.Replace("$LESS:", string.Empty).Replace("$NOW", string.Empty).Trim(), out months))
						{
							// After "$LESS:" and "$NOW" are stripped, the number is read as
							// milliseconds and converted to whole days. Those days are divided by
							// 30 with integer division; for example, 7776000000 ms is 90 days,
							// which gives 3.
							return TimeSpan.FromMilliseconds(months).Days/30;
						}
					}
				}

				return null;
			}
		}

		public DateTime? WithSentInPeriodBetweenFrom
		{
			get
			{
				var value = WithSentInPeriod;

				// From is the first of the two dates; To reads the second from the same value.
				return value != null && value.Value == SearchPeriod.Between
					? GetDateBetweenValue(Query.Filter.GetValue("WithSentInPeriod", false), 0)
					: (DateTime?) null;
			}
		}

		public DateTime? WithSentInPeriodBetweenTo
		{
			get
			{
				var value = WithSentInPeriod;

				return value != null && value.Value == SearchPeriod.Between
					? GetDateBetweenValue(Query.Filter.GetValue("WithSentInPeriod", false), 1)
					: (DateTime?) null;
			}
		}

		private static DateTime? GetDateBetweenValue(string period, int index)
		{
			if (!string.IsNullOrEmpty(period))
			{
				var parts = period.Split(' ');

				// The value must split into exactly two space-separated parts. Anything else, or
				// an unparsable date, gives null.
				if (parts.Length == 2)
				{
					var stringValue = parts[index];

					DateTime value;
					if (stringValue.TryParseIso8601(out value))
					{
						return value;
					}
				}
			}

			return null;
		}

		public AttachmentType? WithAttachmentType
		{
			get
			{
				var meta = Query.Search.GetMetaTag("WithAttachmentType");
				return meta != null && meta.Type != null ? meta.Type.TryParseEnum<AttachmentType>(true) : (AttachmentType?) null;
			}
		}

		public string WithExtendedAttachmentTypes
		{
			get
			{
				var meta = Query.Search.GetMetaTag("WithAttachmentType");
				// This is the Value of the same tag whose Type feeds WithAttachmentType, holding
				// the extended type text.
				return meta != null ? meta.Value : null;
			}
		}

		public string WithAttachmentName
		{
			// The plain search value, whereas WithFullAttachmentName reads the meta tag's Value.
			get { return Query.Search.GetValue("WithAttachmentName", false); }
		}

		public string WithFullAttachmentName
		{
			get
			{
				var meta = Query.Search.GetMetaTag("WithAttachmentName");
				return meta != null ? meta.Value : null;
			}
		}

		public string WithAttachmentContent
		{
			get { return Query.Search.GetValue("WithAttachmentContent", false); }
		}

		public string WithFullAttachmentContent
		{
			get
			{
				var meta = Query.Search.GetMetaTag("WithAttachmentContent");
				return meta != null ? meta.Value : null;
			}
		}
	}
}
