/*
 * Fetches message metadata, message bodies, raw messages and attachments from the cloud service,
 * and also uploads files, pages through continuity tokens, sends mail, changes the password, runs
 * archive searches and manages saved searches. Every public method first calls CheckState and then
 * calls the service through `_cloudProxy` or a streaming URI. Most of these calls run inside an
 * OperationContextScope: `_context` for ordinary calls, and `_streamsContext` for body,
 * raw-message and RFC-attachment downloads. The raw out-parameters or arrays that come back are
 * mapped into interface data types, mostly through converters or `ToXxx` helpers. Null or empty
 * service results usually surface as null rather than empty collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.CloudClient.Api.Xdk;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Faults;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Utils;
using MailMessage = Evrania.Services.Windows.Interfaces.Data.MailMessage;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Evrania.Services.Windows.CloudClient.Api {
	internal partial class MsoServiceApi: XdkClientBase, IMsoService, IDisposable {
		#region Public Methods

		/// <summary>
		/// Sends the ids as an array together with `previewSize` in a single proxy call, then
		/// converts the raw details into `MailMessage` objects.
		/// </summary>
		public virtual IEnumerable<MailMessage> GetBatchMessageDetail(IEnumerable<string> messageIdList, int previewSize) {
			CheckState();

			if (messageIdList == null) {
				throw new ArgumentNullException(nameof(messageIdList));
			}

			// Stays null unless the service returned at least one raw detail, so callers get null
			// rather than an empty sequence when nothing matches.
			IEnumerable<MailMessage> net = null;
			BatchMessageDetailRaw[] netRaw;
			using (new OperationContextScope(_context)) {
				_cloudProxy.GetBatchMessageDetail(previewSize, messageIdList.ToArray(), out netRaw);
			}

			if (netRaw != null && netRaw.Any()) {
				net = new RawBatchMessageDetailConverter().Convert(netRaw);
			}

			return net;
		}

		/// <summary>
		/// Looks a message up only by its token and date; `accountAddress` is not used. The raw
		/// token is what gets sent to the service.
		/// </summary>
		public virtual MailMessage GetStubbedMessageDetail(string accountAddress, string messageSmashOrXToken, DateTime messageDate) {
			if (string.IsNullOrEmpty(messageSmashOrXToken)) {
				throw new ArgumentNullException(nameof(messageSmashOrXToken));
			}

			CheckState();

			// This URL-encoded form is used only in the debug log, to compare it with the raw
			// token.
			string escapedToken = System.Web.HttpUtility.UrlEncode(messageSmashOrXToken);
			if(_log.IsDebugEnabled) {
				_log.Debug("GetStubbedMessageDetail: Raw Token: {0}. UrlEncoded Token: {1}", messageSmashOrXToken, escapedToken);
			}


			string smash;
			string status;
			string messageId;
			string cleanInteriorTime;
			string cleanArriveTime;
			string subject;
			int attachmentCount;

			RcptRaw fromRaw, senderRaw, additionalRcptRaw;
			RcptRaw[] toRaw, ccRaw;

			string internetMessageId;
			string exchangeId;
			MailAttachmentRaw[] attachments;

			KeyValuesPairRaw[] extraPropertiesRaw;

			bool plainTextBodyExists;
			bool htmlTextBodyExists;
			bool additionalFlag1;
			bool additionalFlag2;

			using(new OperationContextScope(_context)) {
				// Every positional input except the date lookup and the token is blank, false or
				// zero. The two additional flags, the additional recipient and the extra
				// properties that come back are ignored.
				_cloudProxy.GetStubbedMessageDetail(string.Empty, false, 0, "", messageDate.ToApiDateTimeLookup(), string.Empty, string.Empty, messageSmashOrXToken, string.Empty, string.Empty,
					out smash, out status, out messageId, out cleanInteriorTime, out subject, out fromRaw, out senderRaw, out additionalRcptRaw, out cleanArriveTime,
					out plainTextBodyExists, out htmlTextBodyExists, out additionalFlag1, out additionalFlag2, out attachmentCount, out toRaw, out ccRaw, out exchangeId, out internetMessageId, out attachments,
					out extraPropertiesRaw);
			}

			// The status is parsed case-insensitively, so "delivered" and "Delivered" give the
			// same value. A null or unknown status makes Enum.Parse throw.
			MailMessage mm = new MailMessage((MailMessageStatus)Enum.Parse(typeof(MailMessageStatus), status, true), messageId, GetTimeFromApiDateTime(cleanInteriorTime), GetTimeFromApiDateTime(cleanArriveTime), subject, attachmentCount, exchangeId);
			// Falls back to the Sender recipient when the service returns no From. If both are
			// null, From stays null.
			var rcptRaw = fromRaw ?? senderRaw;
			mm.From = rcptRaw?.ToAddress();
			mm.To = RcptRaw.ToAddress(toRaw);
			mm.Cc = RcptRaw.ToAddress(ccRaw);
			// Attachments are assigned only when the converter returns a non-null sequence, so
			// otherwise the constructor's default is kept.
			var attaches = new RawMailAttachmentConverter().Convert(attachments);
			if(attaches != null) {
				mm.Attachments = attaches.ToArray();
			}
			mm.InternetMessageId = internetMessageId;
			mm.Token = smash;

			// Plain text comes before HTML in the list. When neither body exists, BodyTypes is an
			// empty array rather than null.
			var bodyTypes = new List<BodyType>();
			if(plainTextBodyExists) {
				bodyTypes.Add(BodyType.PlainText);
			}
			if (htmlTextBodyExists) {
				bodyTypes.Add(BodyType.HtmlText);
			}
			mm.BodyTypes = bodyTypes.ToArray();

			return mm;
		}

		/// <summary>
		/// Identifies the message by the fields of `mailXSmash` instead of a bare token, passing
		/// culture, header date, internet id, sender, legacy smash, subject and thread id. A null
		/// culture is sent as an empty string.
		/// </summary>
		public virtual MailMessage GetMailMessageBySmash(MailXSmash mailXSmash, string culture) {
			if (mailXSmash == null) {
				throw new ArgumentNullException(nameof(mailXSmash));
			}

			CheckState();

			if (culture == null) {
				culture = string.Empty;
			}

			string smash;
			string status;
			string messageId;
			string cleanInteriorTime;
			string cleanArriveTime;
			string subject;
			int attachmentCount;

			RcptRaw fromRaw, senderRaw, additionalRcptRaw;
			RcptRaw[] toRaw, ccRaw;

			string internetMessageId;
			string exchangeId;
			MailAttachmentRaw[] attachments;

			KeyValuesPairRaw[] extraPropertiesRaw;

			bool plainTextBodyExists;
			bool htmlTextBodyExists;
			bool additionalFlag1;
			bool additionalFlag2;

			using(new OperationContextScope(_context)) {
				var headerDate = mailXSmash.HeaderDate.ToApiDateTimeLookup();
				var from = mailXSmash.From.DisplayName + " <" + mailXSmash.From.Address + ">";

				_cloudProxy.GetStubbedMessageDetail(string.Empty, false, 0, culture, headerDate, mailXSmash.InternetMessageId, from, mailXSmash.LegacySmash, mailXSmash.Subject, mailXSmash.ExchangeThreadId,
					out smash, out status, out messageId, out cleanInteriorTime, out subject, out fromRaw, out senderRaw, out additionalRcptRaw, out cleanArriveTime, out plainTextBodyExists, out htmlTextBodyExists, out additionalFlag1, out additionalFlag2, out attachmentCount, out toRaw, out ccRaw, out exchangeId, out internetMessageId,
					out attachments, out extraPropertiesRaw);
			}
			// The mapping below is the same as in GetStubbedMessageDetail, including the
			// From-to-Sender fallback and the body-type order.
			MailMessage mm = new MailMessage((MailMessageStatus)Enum.Parse(typeof(MailMessageStatus), status, true), messageId, GetTimeFromApiDateTime(cleanInteriorTime), GetTimeFromApiDateTime(cleanArriveTime), subject, attachmentCount, exchangeId);
			var rcptRaw = fromRaw ?? senderRaw;
			mm.From = rcptRaw?.ToAddress();
			mm.To = RcptRaw.ToAddress(toRaw);
			mm.Cc = RcptRaw.ToAddress(ccRaw);
			var attaches = new RawMailAttachmentConverter().Convert(attachments);
			if(attaches != null) {
				mm.Attachments = attaches.ToArray();
			}
			mm.InternetMessageId = internetMessageId;
			mm.Token = smash;

			var bodyTypes = new List<BodyType>();
			if(plainTextBodyExists) {
				bodyTypes.Add(BodyType.PlainText);
			}
			if(htmlTextBodyExists) {
				bodyTypes.Add(BodyType.HtmlText);
			}
			mm.BodyTypes = bodyTypes.ToArray();

			return mm;
		}

		/// <summary>
		/// Downloads one body over the streaming context. The prefix check is case-insensitive:
		/// "abc" becomes "MTOKEN:abc", while "mtoken:abc" is left unchanged.
		/// </summary>
		public virtual string GetMessageBody(string accountAddress, string messageId, BodyType bodyType, out bool bodyExists) {
			CheckState();
			string body = null;
			bodyExists = false;
			if(!messageId.ToUpperInvariant().StartsWith("MTOKEN:")) {
				messageId = "MTOKEN:" + messageId;
			}
			using(new OperationContextScope(_streamsContext)) {
				Stream stream;
				try {
					Uri uri;
					// Any `bodyType` other than PlainText selects the HTML download URI.
					if(bodyType == BodyType.PlainText) {
						uri = _msoStreamingXdkUri.DownloadPlainMessageBody(BaseUri, messageId);
					} else {
						uri = _msoStreamingXdkUri.DownloadHtmlMessageBody(BaseUri, messageId);
					}
					stream = DownloadStream(uri);
				} catch(EndpointNotFoundException ex) {
					if(_log.IsErrorEnabled) {
						_log.Error(string.Format("{0} message body not found. Ignoring EndpointNotFoundException and returning empty body.", bodyType), ex);
					}
					return string.Empty;
				} catch(WebClientExceptionApi ex) {
					// HTTP 404, 204 and 500 are all treated as "no body" and return an empty
					// string. Any other status code is logged and rethrown.
					if(ex.StatusCode == System.Net.HttpStatusCode.NotFound || ex.StatusCode == System.Net.HttpStatusCode.NoContent || ex.StatusCode == System.Net.HttpStatusCode.InternalServerError) {
						if(_log.IsErrorEnabled) {
							_log.Error(string.Format("{0} message body not found. Ignoring WebClientExceptionApi and returning empty body. Http Status Code: {1}", bodyType, ex.StatusCode), ex);
						}
						return string.Empty;
					}
					if (_log.IsErrorEnabled)
					{
						_log.Error(string.Format("Failed to download {0} message body.", bodyType), ex);
					}
					throw;
				}
				using(StreamReader reader = new StreamReader(stream)) {
					body = reader.ReadToEnd();
				}

			}
			// Set only after the stream has been read successfully, so an empty but existing body
			// still reports true.
			bodyExists = true;
			return body;
		}

		/// <summary>
		/// Unlike GetMessageBody, `messageId` is passed without adding the MTOKEN prefix. Only
		/// EndpointNotFoundException is translated, into FileNotFoundException; other errors
		/// propagate.
		/// </summary>
		public virtual string DownloadRawMessage(string accountAddress, string messageId) {
			CheckState();
			using(new OperationContextScope(_streamsContext)) {
				Stream strm;
				try {
					var uri = _msoStreamingXdkUri.DownloadRawMessage(BaseUri, messageId);
					strm = DownloadStream(uri);
				} catch(EndpointNotFoundException) {
					throw new FileNotFoundException("Mail Message Raw Content not found");
				}

				using(StreamReader reader = new StreamReader(strm)) {
					return reader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Opens no OperationContextScope of its own. The caller owns the returned stream and must
		/// dispose it.
		/// </summary>
		public virtual Stream DownloadMessageAttachment(string accountAddress, string attachmentId) {
			CheckState();
			Uri uri = _msoStreamingXdkUri.DownloadAttachment(BaseUri, attachmentId);
			return DownloadStream(uri);
		}

		/// <summary>
		/// Reads the attachment stream as text. Any failure is logged and swallowed, so a null
		/// result means failure, while an empty string means the content was empty.
		/// </summary>
		public virtual string DownloadRfcAttachment(string accountAddress, string attachmentId) {
			CheckState();
			try {
				using(new OperationContextScope(_streamsContext)) {
					using(Stream strm = DownloadMessageAttachment(accountAddress, attachmentId)) {
						using(StreamReader reader = new StreamReader(strm)) {
							return reader.ReadToEnd();
						}
					}
				}
			} catch(Exception ex) {
				if (_log.IsErrorEnabled)
				{
					_log.Error("Failed to get raw message body from attachment stream.", ex);
				}
			}
			return null;
		}

		/// <summary>
		/// Buffers the whole content in memory so its SHA-256 and length can be computed before
		/// upload. `originalSha256` and `originalSize` are not compared or sent; the hash and size
		/// sent are those computed here.
		/// </summary>
		public virtual string UploadFile(string originalSha256, long originalSize, Stream wcfContent) {
			CheckState();
			try {
				using(MemoryStream dataStream = new MemoryStream()) {
					wcfContent.CopyTo(dataStream);
					// CopyTo leaves the position at the end, so it must be rewound or the hash
					// would cover zero bytes.
					dataStream.Position = 0;
					string streamSha256 = HashUtils.CalculateStreamSha256(dataStream);
					long size = dataStream.Length;
					// Reset the stream pointer before passing to the web client.
					dataStream.Position = 0;
					if (_log.IsDebugEnabled) {
						_log.Debug("UploadFile: Stream Upload, SHA256: [{0}], Size: {1}", streamSha256, size);
					}
					string token = WebClientV2.FileUpload(GetApiBinding(Token), dataStream, streamSha256, size);
					if(_log.IsDebugEnabled) {
						_log.Debug("UploadFile: Successfully Received Token: [{0}]", token);
					}
					return token;
				}
			} catch (Exception ex) {
				if(_log.IsErrorEnabled) {
					_log.Error("SPAM: UploadFile: Unable to Upload File to the API. ", ex);
				}
				// Any exception, including one from copying or hashing, becomes a service fault
				// that carries only the original message text.
				throw McFault.CreateFault(McFault.FaultReason.ServiceMessageExceptionFault, ex.Message);
			}
		}

		/// <summary>
		/// A null account falls back to `_userName`, and the value is escaped for use in the URI.
		/// The date is sent as a Unix timestamp formatted with the en-US culture so the digits do
		/// not depend on the current culture.
		/// </summary>
		public virtual string GetLastMessageIdBefore(string accountAddress, DateTime date) {
			CheckState();
			using(new OperationContextScope(_context)) {
				string lastTransactionId;
				long dateUnixTimestamp = date.ToUnixTimestamp();
				_cloudProxy.GetLastContinuityMessageIdBefore(
					Uri.EscapeDataString((accountAddress ?? _userName)),
					dateUnixTimestamp.ToString(FixedCulture.EnUs),
					out lastTransactionId);
				return lastTransactionId;
			}
		}

		/// <summary>
		/// Returns one page. The `nextMessageId` from the service is what the caller passes as
		/// `lastMessageId` on the next call. A null raw token array gives the page a null token
		/// list.
		/// </summary>
		public ContinuityTokenPage GetContinuityTokens( string accountAddress, string lastMessageId ) {
			CheckState();
			using(new OperationContextScope(_context)) {
				ContinuityTokenRaw[] continuityTokenRaw;
				string nextMessageId;
				_cloudProxy.GetContinuityPage(
					Uri.EscapeDataString((accountAddress ?? _userName)),
					lastMessageId,
					out nextMessageId,
					out continuityTokenRaw);

				return new ContinuityTokenPage( lastMessageId, nextMessageId, continuityTokenRaw == null ? null : ContinuityTokenRaw.ToContinuityTokens( continuityTokenRaw ) );
			}
		}

		#region Messages

		#region Send

		/// <summary>
		/// Builds a log line such as "TO (2): [a] [b] " from the "f" format of each address. A null
		/// sequence gives "TO (empty)"; SendMessage always passes arrays, so an empty one gives "TO
		/// (0): ".
		/// </summary>
		private string GetRecipientsLog(string prefix, IEnumerable<MailAddress> addresses) {
			if (addresses == null) {
				return prefix + " (empty)";
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(prefix);
			sb.Append(" (");
			sb.Append(addresses.Count());
			sb.Append("): ");
			foreach (MailAddress mailAddress in addresses) {
				sb.Append("[");
				sb.Append(mailAddress.ToString("f", null));
				sb.Append("] ");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Requires a sender, a non-null subject and at least one recipient across To, Cc and Bcc.
		/// The empty arrays below are used only for that check and for logging; null inputs are
		/// still sent to the service as null arrays.
		/// </summary>
		public virtual string SendMessage(MailAddress from, MailAddress sender, string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, NameValueCollection extraHeaders, string plainText, string htmlText, IEnumerable<MailAttachment> attachmentTokens) {
			CheckState();
			if (from == null) {
				throw new ArgumentNullException("From field is missing from the email.");
			}
			MailAddress[] toAddresses = to == null ? new MailAddress[] {} : to.ToArray();
			MailAddress[] ccAddresses = cc == null ? new MailAddress[] {} : cc.ToArray();
			MailAddress[] bccAddresses = bcc == null ? new MailAddress[] {} : bcc.ToArray();
			if (!toAddresses.Any() && !ccAddresses.Any() && !bccAddresses.Any()) {
				throw new ArgumentNullException("to", "To, Cc or Bcc required");
			}
			if (subject == null) {
				throw new ArgumentNullException("Subject is missing from the email.");
			}

			using (new OperationContextScope(_context)) {
				string msgIds, dateTime;
				KeyValuePairRaw[] extraHeadersRaw = null;
				if (_log.IsDebugEnabled) {
					_log.Debug("{0}: Sending message ({1})...", "SEND", subject);
					_log.Debug("{0}: {1}", "SEND", GetRecipientsLog("TO", toAddresses));
					_log.Debug("{0}: {1}", "SEND", GetRecipientsLog("CC", ccAddresses));
					_log.Debug("{0}: {1}", "SEND", GetRecipientsLog("BCC", bccAddresses));
				}
				if (extraHeaders != null && extraHeaders.Count > 0) {
					// Each header name is paired with `extraHeaders[hn]`. For a name added several
					// times, the NameValueCollection indexer joins the values with commas.
					extraHeadersRaw = extraHeaders.Cast<string>().Select(hn => new KeyValuePairRaw(hn, extraHeaders[hn])).ToArray();
				}
				AttachmentTokenRaw[] attachmentTokensRaw =
					attachmentTokens?.Select(a => new AttachmentTokenRaw(a.Name, a.Size, a.Token, a.ContentId)).ToArray();

				RcptRaw fromRaw = new RcptRaw(from);

				RcptRaw[] toRaw = to?.Select(a => new RcptRaw(a)).ToArray();
				RcptRaw[] ccRaw = cc?.Select(a => new RcptRaw(a)).ToArray();
				RcptRaw[] bccRaw = bcc?.Select(a => new RcptRaw(a)).ToArray();

				// if there is no html text use plain text
				if (string.IsNullOrWhiteSpace(htmlText)) {

					// This branch sends only the plain text part.
					MailBodyPartRaw plainTextAlternativeRaw = new MailBodyPartRaw(plainText);

					// Rejected recipients returned by the service are discarded, so a partial
					// rejection does not surface to the caller.
					RcptRaw[] rejectedRecipients;

					_cloudProxy.SendMessagePlain(attachmentTokensRaw, bccRaw, ccRaw, extraHeadersRaw, fromRaw, plainTextAlternativeRaw, subject, toRaw, out rejectedRecipients, out msgIds, out dateTime);

					if(_log.IsDebugEnabled) {
						_log.Debug("{0}: Plain text message sent, internet id: [{1}], date: [{2}]", "SEND", msgIds, dateTime);
					}
				} else {

					MailBodyPartRaw htmlTextRaw = new MailBodyPartRaw(htmlText);
					RcptRaw[] rejectedRecipients;

					// When HTML text is present, only the HTML part is sent and `plainText` is
					// dropped.
					_cloudProxy.SendMessageHtml(attachmentTokensRaw, bccRaw, ccRaw, extraHeadersRaw, fromRaw, htmlTextRaw, subject, toRaw, out rejectedRecipients, out msgIds, out dateTime);
					if (_log.IsDebugEnabled) {
						_log.Debug("{0}: Html message sent, internet id: [{1}], date: [{2}]", "SEND", msgIds, dateTime);
					}

				}
				// Returns the internet message id string from the service; the returned date is
				// used only for logging.
				return msgIds;
			}
		}

		#endregion Send

		#endregion

		#region Account

		//Change password
		public virtual void ChangePassword(string currentPassword, string newPassword)
		{
			// Any exception gets its Source set to "ChangePassword" and is rethrown with `throw;`,
			// which keeps the original stack trace.
			try
			{
			CheckState();
			using (new OperationContextScope(_context)) {
				_cloudProxy.ChangeMyPassword(_userName, currentPassword, newPassword);
			}
	}
	catch (Exception ex)
	{
				ex.Source = "ChangePassword";
				throw;
			}
		}

		#endregion

		#region Misc
		/// <summary>
		/// The first page sends the XML query as a UTF-8 request body. Later pages send only the
		/// token from `nextPageMetadata`, but `xmlQuery` must still be non-null.
		/// </summary>
		public virtual Interfaces.Data.ArchiveQuery.QueryResult Search(string xmlQuery, NextPageMetadata nextPageMetadata) {
			CheckState();
			if (xmlQuery == null) {
				throw new ArgumentNullException(nameof(xmlQuery));
			}

			if (_log.IsDebugEnabled) {
				_log.Debug(xmlQuery);
			}

			using (new OperationContextScope(_context)) {
				// The XML content type is set only when a web operation context exists for the
				// call.
				if (WebOperationContext.Current != null) {
					WebOperationContext.Current.OutgoingRequest.ContentType = "application/xml";
				}

				ResultMessageRaw[] results;
				NextPageMetadataRaw[] nextPageMetadataRaw;
				bool messageLoadedFromApiDb;
				long elapsedApiMilliseconds;
				long totalCount;
				using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlQuery))) {
					// Times the whole round trip so it can be logged next to the server-reported
					// grid query time.
					System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
					if (nextPageMetadata == null) {
						_cloudProxy.Search(stream, out nextPageMetadataRaw, out messageLoadedFromApiDb, out elapsedApiMilliseconds, out totalCount, out results);
					} else {
						_cloudProxy.SearchNextPageId(nextPageMetadata.NextPageToken, out nextPageMetadataRaw, out messageLoadedFromApiDb, out elapsedApiMilliseconds, out totalCount, out results);
					}

					stopWatch.Stop();
					if (_log.IsDebugEnabled) {
						_log.Debug("Search - Web query completed in: {0}. Results: {1}. Grid query time: {2} ms.", stopWatch.Elapsed, totalCount, elapsedApiMilliseconds);
					}
				}

				NextPageMetadata nextPageMetadataProcessed = null;
				// Next-page metadata is mapped only when this page has results and the service
				// returned metadata, and only the first element is used. A null NextPageMetadata
				// therefore tells the caller there is no further page.
				if (results != null && results.Any() && nextPageMetadataRaw != null && nextPageMetadataRaw.Any()) {
					RawClassMapper<NextPageMetadataRaw, NextPageMetadata> mapper = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(nextPageMetadataRaw.First());
					nextPageMetadataProcessed = mapper.Instance;
				}

				return new Interfaces.Data.ArchiveQuery.QueryResult {
					NextPageMetadata = nextPageMetadataProcessed,
					TotalCount = totalCount,
					QueryDuration = elapsedApiMilliseconds,
					Results = Convert(results)
				};
			}
		}

		/// <summary>
		/// Always lists the current user's searches, with the name escaped for the URI. Returns
		/// null, not an empty list, when the service returns none.
		/// </summary>
		public virtual IEnumerable<RetainedQuery> GetSavedSearches() {
			CheckState();
			using (new OperationContextScope(_context)) {
				RetainedQueryRaw[] savedSearches;
				string encoded = Uri.EscapeDataString( _userName );
				_cloudProxy.GetSavedSearches( encoded, out savedSearches);
				return savedSearches == null ? null : new List<RetainedQuery>(savedSearches.Select(q => q.ToRetainedQuery()));
			}
		}

		/// <summary>
		/// Builds the result from the given name and query plus the id and creation time returned
		/// by the service.
		/// </summary>
		public virtual RetainedQuery AddSavedSearch(string name, string query) {
			CheckState();
			using (new OperationContextScope(_context)) {
				string id;
				string dateCreated;
				string encoded = Uri.EscapeDataString( _userName );
				_cloudProxy.AddSavedSearch(encoded, name, query, out id, out dateCreated);
				return new RetainedQuery(id, name, query, GetTimeFromApiDateTime(dateCreated));
			}
		}

		/// <summary>
		/// Deletes by id within the current user's saved searches, identified by the escaped user
		/// name.
		/// </summary>
		public virtual void DeleteSavedSearch(string id) {
			CheckState();
			using (new OperationContextScope(_context)) {
				string encoded = Uri.EscapeDataString( _userName );
				_cloudProxy.DeleteSavedSearch(encoded, id);
			}
		}
		#endregion

		#endregion
	}
}
