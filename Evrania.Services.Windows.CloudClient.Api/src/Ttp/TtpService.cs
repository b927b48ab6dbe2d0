/*
 * Wraps the cloud API's TTP endpoints for decoding short URLs, scanning URLs, following
 * auto-enrolment redirects and recalling sent messages. Calls use an ApiBinding that is built
 * lazily from the token held by the injected IMsoService. Decode and scan split their input into
 * batches of 20 and 10, build JSON payloads by hand through JsonEscape, post them through
 * WebClientFactory clients and read the replies with DataContractJsonSerializer. RecallMessage
 * first finds the message id by running an archive search and a sent-items listing in parallel,
 * then matching subject and date locally. Most failures are logged and turned into null or default
 * results instead of exceptions.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Ttp
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Security;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Interfaces.Data;
    using Interfaces.Data.Ttp;
    using Logging;
    using Model;
    using Xdk;
    using Api.Binding;
    using Common;
    using Data;
    using Data.Ttp;

    public class TtpService : ITtpService
    {
        /// <summary>
        /// Shared logger. Every failure path in this class writes to it and then returns a fallback
        /// value instead of rethrowing.
        /// </summary>
        private readonly ILog _log = LogFactory.GetLogger(typeof(TtpService));
        private readonly IMsoService _msoService;
        /// <summary>
        /// Cached binding, filled on the first successful read of the ApiBinding property and
        /// reused afterwards.
        /// </summary>
        private ApiBinding _apiBinding;

        public TtpService(IMsoService msoService)
        {
            // The service is required because the binding token and the mailbox name are both read
            // from it on demand.
            if (msoService == null) throw new ArgumentNullException("msoService");
            _msoService = msoService;
        }

        /// <summary>
        /// Returns null and caches nothing while the token is null, so a later read tries again
        /// once a token exists. GetApiBinding also returns null for a blank token, which is
        /// likewise not cached. After a binding is stored, it is returned even if the service's
        /// token changes later.
        /// </summary>
        private ApiBinding ApiBinding
        {
            get
            {
                if (_apiBinding == null)
                {
                    if (_msoService.Token == null) return null;
                    _apiBinding = GetApiBinding(_msoService.Token);
                }
                return _apiBinding;
            }
        }

        /// <summary>
        /// Read live from the service each time. It is used only when FindUniqueMessageId builds
        /// the archive search query.
        /// </summary>
        private string MailboxName
        {
            get { return _msoService.MailboxName; }
        }

        /// <summary>
        /// Decode ttp shortened url's to their full url's
        /// </summary>
        /// <param name="shortUrlList">List of ttp shortened url's to decode</param>
        /// <returns>List of decoded url's which also contains the original short url's in case the decode failed for that url</returns>
        public virtual Dictionary<string, string> TtpDecodeShortUrl(IEnumerable<string> shortUrlList)
        {
            // A null input gives a null result, not an empty dictionary, so callers must check for
            // both.
            if (shortUrlList == null) {
                // no urls to decode
                return null;
            }

            // The input is materialized so that positions can be matched back to the results
            // later. Batching by index/20 splits 45 URLs into indexes 0-19, 20-39 and 40-44. Each
            // batch becomes one API call, and the batches are processed in input order.
            var urlList = shortUrlList.ToList();

            //divide into smaller groups
            //each group contains a maximum of 20 ttp short url's
            var shortUrlGroups =
            from url in urlList.Select((url, index) => new { url, index })
            group url.url by url.index/20
            into grp
            select
                grp.ToList();

            //create a list to hold decoded url's
            var tmpReturnList = new List<string>();

            //process each groups
            foreach (var group in shortUrlGroups)
            {
                //call api to decode the url's
                var listOfDecodedUrl = TtpDecodeShortUrlInternal(group)?.ToList();
                // A group whose call failed, or whose result count differs, adds its own short URLs so results stay aligned with inputs.
                if (listOfDecodedUrl != null && listOfDecodedUrl.Count == group.Count) tmpReturnList.AddRange(listOfDecodedUrl);
                else tmpReturnList.AddRange(group);
            }

            // tmpReturnList holds exactly one entry per input URL, in input order, because each
            // batch adds either its decoded list or its own URLs, and both have group.Count items.
            var returnList = new Dictionary<string, string>(tmpReturnList.Count);
            for (var index = 0; index < tmpReturnList.Count; index++)
            {
                // The key is the input URL at the same position as the decoded value, which relies
                // on the alignment kept in the loop above.
                var shortUrl = urlList[index];
                // With duplicate input URLs, the first position wins. If the same short URL
                // appears at indexes 3 and 25, the value from index 3 is kept.
                if (!returnList.ContainsKey(shortUrl)) returnList.Add(shortUrl, tmpReturnList[index]);
            }

            // The dictionary can have fewer entries than there were inputs, but only because
            // duplicate inputs collapse into one key.
            return returnList;
        }

        /// <summary>
        ///     Scan the Non-TTP Url(s) in multiple concurrent requests
        /// </summary>
        public virtual Dictionary<string, bool> TtpScanUrl(IEnumerable<string> urlList, TtpUrlScanLevel ttpUrlScanLevel)
        {
            // A null input gives null, matching TtpDecodeShortUrl.
            if (urlList == null) return null;
            // Batching by index/10 splits 25 URLs into batches of 10, 10 and 5. Parallel.ForEach
            // sends the batches as separate requests in parallel, so completion order is not
            // fixed.
            var allUrls = urlList.ToList();

            //group into smaller meanageable groups of max 10
            var urlGroups =
            from url in allUrls.Select((url, index) => new { url, index })
            group url.url by url.index/10
            into grp
            select
                grp.ToList();

            //create a backing dictionary
            var totalResult=new ConcurrentDictionary<string, bool>();

            //run this in pareallel to get the scan results faster
            Parallel.ForEach(urlGroups, urls =>
            {
                // A batch whose call fails returns null and is skipped. Its URLs are then missing
                // from the result, so callers must treat a missing key as "not scanned".
                var scanResult = TtpScanUrlInternal(urls, ttpUrlScanLevel);
                if(scanResult == null) return;

                //loop over the scan result and load into a final result set
                foreach (var result in scanResult)
                {
                    //in case of duplicated urls across the groups, we need to use only ones that are not
                    //already there in the dictionary
                    if (!totalResult.ContainsKey(result.Key)) totalResult.TryAdd(result.Key, result.Value);
                }
            });

            // Keys are the URLs as echoed by the API, not the input strings. When the same URL
            // comes back from two batches, the batch that adds it first keeps its value; TryAdd
            // never overwrites.
            return new Dictionary<string, bool>(totalResult);
        }

        /// <summary>
        ///     Scan the Non-TTP Url in one single request
        /// </summary>
        private Dictionary<string, bool> TtpScanUrlInternal(IEnumerable<string> urlList, TtpUrlScanLevel ttpUrlScanLevel
        )
        {
            // Scans one batch with a single request. Returns a URL-to-SafeUrl map, or null on any
            // failure.
            if (urlList == null) return null;

            var urls = new StringBuilder();
            // Each URL becomes {"url":"...", "scanLevel":"LEVEL"} followed by a comma. The
            // trailing comma is trimmed when the items are wrapped in {"data":[ ... ]}. For
            // example, URLs a and b give {"data":[ {"url":"a", "scanLevel":"X"},{"url":"b",
            // "scanLevel":"X"} ]}. An empty batch gives an empty data array.
            foreach (var url in urlList)
            {
                urls.Append("{\"url\":\"");
                urls.Append(JsonEscape(url));
                urls.Append("\", ");
                urls.Append("\"scanLevel\":\"");
                // The enum member name is upper-cased with the invariant culture, so the result
                // does not depend on the machine's locale.
                urls.Append(ttpUrlScanLevel.ToString().ToUpperInvariant());
                urls.Append("\"");
                urls.Append("},");
            }

            //build the json payload for api
            var jsonPayload = @"{""data"":[ " + urls.ToString().TrimEnd(',') + " ]}";

            try
            {
                //call api
                string results;
                // Each call gets its own client, which is disposed as soon as the response text
                // has been read.
                using (var webClient = WebClientFactory.GetWebClientV2(ApiBinding, "/api/ttp/url/scan-url"))
                    results = webClient.ExecuteRequest(jsonPayload);

                //deserialize response
                var scanResponse = GetApiResponse<ApiV2ResponseRaw<TtpScannedUrlRaw>>(results);
                if (scanResponse != null)
                {
                    // Only the first error of the first failure is logged. Processing then goes on
                    // to Data, so a partly failed batch still returns the URLs that were scanned.
                    if (scanResponse.Failures != null && scanResponse.Failures.Any())
                    {
                        if (scanResponse.Failures.First().Errors != null &&
                            scanResponse.Failures.First().Errors.Any())
                        {
                            var error = scanResponse.Failures.First().Errors.First();
                            if (_log.IsErrorEnabled)
                                _log.Error(string.Format("TtpScanUrlUrl: Failed to scan non-ttp url. {0}", error));
                        }
                    }

                    if (scanResponse.Data != null)
                    {
                        var result = new Dictionary<string, bool>();
                        foreach (var scannedUrlRaw in scanResponse.Data)
                        {
                            // If the response lists a URL twice, the first SafeUrl value is kept.
                            if (!result.ContainsKey(scannedUrlRaw.Url))
                                result.Add(scannedUrlRaw.Url, scannedUrlRaw.SafeUrl);
                        }

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("TtpScanUrlUrl: Failed to scan non-ttp url. ", ex);
            }
            // Null is returned when the call throws, when the response cannot be deserialized, or
            // when it has no Data.
            return null;
        }

        /// <summary>
        ///     Get the decoded Ttp Url from the newsletter url
        /// </summary>
        public TtpAutoEnrolRedirect TtpAutoEnrol(string enrolmentUrl, bool resolveRedirectUrl)
        {
            // A blank URL gives null without any network call.
            if (string.IsNullOrWhiteSpace(enrolmentUrl)) return null;
            
            try
            {
                //make sure that /s/ is followed by a/ as used by all urls in the newsletter
                var indexOfAutoEnrolmentUrl = enrolmentUrl.IndexOf("/s/",StringComparison.OrdinalIgnoreCase);
                if (indexOfAutoEnrolmentUrl > 0)
                {
                    enrolmentUrl = Regex.Replace(enrolmentUrl, "/s/", "/s/a/",RegexOptions.IgnoreCase);
                }
               
                // An invalid URL throws here and is caught by the general catch below, so the
                // method returns null.
                var uri = new Uri(enrolmentUrl);
                
                if (_log.IsDebugEnabled)
                    _log.Debug("Auto Enrol Url: " + uri.AbsoluteUri);
                
                var webReq = (HttpWebRequest) WebRequest.Create(enrolmentUrl);
                webReq.Method = "GET";
                webReq.KeepAlive = true;
                // Automatic redirects are turned off so that the first hop's 302/307 response,
                // with its Location and Set-Cookie headers, can be read directly.
                webReq.AllowAutoRedirect = false;
                // A fresh container makes the framework parse the response's Set-Cookie headers
                // into webResponse.Cookies.
                webReq.CookieContainer = new CookieContainer();

                // Signing uses the rewritten URI, so the signature matches the URL that is
                // actually requested.
                RequestSigning.Sign(uri, webReq.Headers, ApiBinding);

                using (var webResponse = (HttpWebResponse) webReq.GetResponse())
                {
                    // Only 302 Found and 307 Temporary Redirect produce a result. Other success
                    // statuses fall through to null. Error statuses make GetResponse throw a
                    // WebException, which is caught below.
                    if (webResponse.StatusCode == HttpStatusCode.Found ||
                        webResponse.StatusCode == HttpStatusCode.TemporaryRedirect)
                    {
                        if (webResponse.Headers != null)
                        {
                            if (webResponse.Headers.AllKeys.Contains("Location"))
                            {
                                var cookies = webResponse.Cookies;

                                string rawSetCookieValue = null;
                                // The raw header is kept for the caller and is also the fallback
                                // source of cookies when the parsed collection comes back empty.
                                if (webResponse.Headers.AllKeys.Contains("Set-Cookie"))
                                {
                                    rawSetCookieValue = webResponse.Headers["Set-Cookie"]; 
                                }

                                //in few environment the cookie collection is null
                                //and the cookie is the raw header collection
                                if (cookies != null && cookies.Count == 0 && rawSetCookieValue != null)
                                {
                                    //so to get cookie from raw header
                                    cookies = GetAllCookiesFromHeader(rawSetCookieValue, enrolmentUrl);
                                }

                                // The Location value is used exactly as the server sent it, both
                                // in the result and as the target of the second request.
                                var location = webResponse.Headers["Location"];
                                string resolvedUrl = null;

                                // The optional second request follows redirects automatically and
                                // carries the first hop's cookies. If it fails, resolvedUrl stays
                                // null, but the redirect and cookie details are still returned.
                                if (resolveRedirectUrl)
                                {
                                    //do a web get to the url
                                    try
                                    {
                                        //same as before just do a manual webrequest to the location to get the resolved url
                                        
                                        var webreqBis = (HttpWebRequest)WebRequest.Create(location);
                                        webreqBis.Method = "GET";
                                        webreqBis.KeepAlive = false; //explicitly don't do keepalive 
                                        webreqBis.AllowAutoRedirect = true; //allow redirect
                                        if (cookies != null)
                                        {
                                            webreqBis.CookieContainer = new CookieContainer();
                                            webreqBis.CookieContainer.Add(cookies);
                                        }

                                        using (var webResponseBis = (HttpWebResponse)webreqBis.GetResponse())
                                        {
                                           
                                            var url = webResponseBis.ResponseUri;
                                            var partialLeftPart = url.GetLeftPart(UriPartial.Path);
                                            resolvedUrl = partialLeftPart.Replace("/s/a/", "/s/");

                                            // The resolved URL is then sent through the decode
                                            // API. The first returned item replaces it; that item
                                            // is the original short URL again if the API marks it
                                            // as failed. A null decode result keeps the undecoded
                                            // URL.
                                            var decodedTtpUrl = TtpDecodeShortUrlInternal(new[] { resolvedUrl });
                                            if (decodedTtpUrl != null)
                                            {
                                                var urls = decodedTtpUrl.ToList();
                                                if (urls.Any()) resolvedUrl = urls.First();
                                            }

                                            if (_log.IsDebugEnabled)
                                                _log.Debug("TtpAutoEnrol: Resolved redirect url to: " + resolvedUrl);
                                        }
                                        
                                    }
                                    catch (Exception ex)
                                    {
                                        //Couldn't get the location
                                        if (_log.IsErrorEnabled)
                                            _log.Error("TtpAutoEnrol: Failed to get auto resolved rediection url. ",
                                                ex);
                                    }

                                }

                                // Only the first cookie is exposed as Cookie. All cookies stay
                                // available to the caller through CookieRaw.
                                return new TtpAutoEnrolRedirect
                                {
                                    RedirectUrl = location,
                                    CookieRaw = rawSetCookieValue,
                                    Cookie = (cookies != null && cookies.Count > 0) ? cookies[0] : null,
                                    ResolvedUrl = resolvedUrl
                                };
                                
                            }
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                //Problems with web request
                if (_log.IsDebugEnabled)
                    _log.Error("TtpAutoEnrol: Failed to get auto enrolment redirection url {0}", webEx.Message);
            }
            catch (Exception ex)
            {
                //Serious error. Could be of the of several type, not all serious but this indicates a real faliure ATM
                if (_log.IsErrorEnabled)
                    _log.Error("TtpAutoEnrol: Failed to get auto enrolment redirection url. ", ex);
            }

            // Null covers a blank URL, a non-redirect status, a missing Location header and any
            // exception.
            return null;
        }



        /// <summary>
        ///     Decode a list of short Ttp Url's to its full url's
        /// </summary>
        private IEnumerable<string> TtpDecodeShortUrlInternal(IEnumerable<string> shortUrlList)
        {
            // Decodes one batch with a single request. Returns a deferred sequence lined up with
            // the input, or null on failure.
            if (shortUrlList == null) return null;
            // This copy supplies the fallback value for each position whose decode failed.
            var shortUrls = shortUrlList.ToList();

            var builder = new StringBuilder();
            // The payload for inputs a and b is {"data":[ {"url":"a"},{"url":"b"} ]}. A null URL
            // is written as an empty string by JsonEscape.
            foreach (var url in shortUrlList)
            {
                builder.Append(@"{""url"":""");
                builder.Append(JsonEscape(url));
                builder.Append(@"""},");
            }

            //build the json payload for api
            var jsonPayload = @"{""data"":[ " + builder.ToString().TrimEnd(',') + " ]}";

            try
            {
                //call api
                string results;
                // Same request pattern as the scan call: a short-lived client per request, with
                // the response read as text.
                using (var webClient = WebClientFactory.GetWebClientV2(ApiBinding, "/api/ttp/url/decode-url"))
                    results = webClient.ExecuteRequest(jsonPayload);

                //deserialize response
                var decodeResponse = GetApiResponse<ApiV2ResponseRaw<TtpDecodedShortUrlRaw>>(results);
                if (decodeResponse != null)
                {
                    // Only the first error of the first failure is logged. Data is still returned
                    // when present.
                    if (decodeResponse.Failures != null && decodeResponse.Failures.Any())
                    {
                        if (decodeResponse.Failures.First().Errors != null && decodeResponse.Failures.First().Errors.Any())
                        {
                            var error = decodeResponse.Failures.First().Errors.First();
                            if (_log.IsErrorEnabled)
                                _log.Error(String.Format("TtpDecodeShortUrlInternal: Failed to decode ttp short url. {0}", error));
                        }
                    }

                    // Example: inputs [a, b] with data [{Success:true, Url:A}, {Success:false}]
                    // give [A, b]. Items beyond the input count always give raw.Url.
                    // TtpDecodeShortUrl discards the whole batch when the counts differ.
                    if (decodeResponse.Data != null)
                    {
                        // Items flagged as successful give their decoded URL. Failed items give the
                        // original short URL at the same position. The sequence is deferred
                        // until it is enumerated.
                        return decodeResponse.Data.Select((raw, i) => raw.Success || i >= shortUrls.Count ? raw.Url : shortUrls[i]);
                    }
                }

            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("TtpDecodeShortUrlInternal: Failed to decode ttp short url. ", ex);
            }

            // Null covers transport errors, deserialization failures and a response without Data.
            return null;
        }
       

        /// <summary>
        ///     Issue Recall Request and recall message from user's inbox
        /// </summary>
        public TtpRecallMessageResult RecallMessage(MailXSmash mailXSmash)
        {
            // Unlike the URL methods, a null message throws instead of returning null.
            if (mailXSmash == null) throw new ArgumentNullException("mailXSmash");

            if (_log.IsDebugEnabled) _log.Debug(String.Format("{0}: Recalling Message Sent from {1}", "TTP", mailXSmash.From));

            // These defaults are what the result reports if any step below throws. A failure then
            // gives success false, a null request id and a null reason.
            var recallRequestSuccess = false;
            string secureRequestId = null;
            string failureReason = null;

            try
            {
                //find unique message
                var uniqueMessageId = FindUniqueMessageId(mailXSmash);

                //issue recall request
                string results;
                using (var webClient = WebClientFactory.GetWebClientV2(ApiBinding, "/api/ttp/remediation/recall"))
                {
                    var payload = new TtpRecallMessagePayloadRaw(mailXSmash, uniqueMessageId);
                    results = webClient.ExecuteRequest(payload.JsonPayload);
                }

                //check result
                var recallResult = new ApiV2ResponseRaw<TtpRecallMessageResponseRaw>(results);
                // The reply is parsed by ApiV2ResponseRaw's own constructor, not by
                // GetApiResponse. failureReason is set only on this API-error path, never when an
                // exception is thrown.
                if (recallResult.ApiErrorRaw != null)
                {
                    failureReason = recallResult.ApiErrorRaw?.Message;
                    if (_log.IsErrorEnabled)
                        _log.Error(String.Format("{0} RecallMessage: Failed to recall message. {1}", "TTP", recallResult.ApiErrorRaw));
                }
                else
                {
                    if (recallResult.Data != null)
                    {
                        // Only the first data item decides the outcome. An empty list leaves the
                        // request id null and success false.
                        var listOfResults = recallResult.Data.ToList();
                        var firstResult = listOfResults.FirstOrDefault();
                        secureRequestId = firstResult?.SecureRequestId;
                        recallRequestSuccess = firstResult?.Success ?? false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("TTP RecallMessage: Failed to recall message. ", ex);
            }

            // With a non-null message, a result object is always returned, even after an
            // exception.
            return new TtpRecallMessageResult(secureRequestId, recallRequestSuccess, failureReason);
        }



        
        /// <summary>
        /// Find the message in user's mailbox using a variety of search, get message listing and also locally
        /// </summary>
        /// <param name="mailXSmash"></param>
        /// <returns>Unique message Id from the user's mailbox. If not found, returns null</returns>
        private string FindUniqueMessageId(MailXSmash mailXSmash)
        {
            //do online search/live and get-message-list in parallel to save some

            string searchResponse = null, messageListResponse = null;

            // Both requests run at the same time. Each lambda writes only its own variable, and
            // Parallel.Invoke returns only after both finish, so the reads below see the final
            // values. A failed request leaves its variable null.
            Parallel.Invoke(
                () =>
                {
                    //search
                    try
                    {
                        // A page size of 10 caps how many search hits can be compared locally.
                        var searchPayload = GenerateSearchMuseQueryV2(mailXSmash, MailboxName, 10);
                        using (var webClient = WebClientFactory.GetWebClientV2(ApiBinding, "/api/archive/search"))
                        {
                            var v2Search = new ApiV2SearchPayloadRaw(searchPayload, "archive");
                            searchResponse = webClient.ExecuteRequest(v2Search.JsonPayload);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                            _log.Error("TTP FindUniqueMessageId: Unable to search in archive/live. ", ex);
                    }
                },
                () =>
                {
                    //Message List (Sent Item)
                    try
                    {
                        using (var webClient = WebClientFactory.GetWebClientV2(ApiBinding, "/api/archive/get-message-list"))
                        {
                            // Requests the sent-items folder listing. The message is matched
                            // against these items when the search yields no id.
                            var messageListPayload = new ApiV2MessageListPayloadRaw(OnlineMessagesFolderKind.SentItems, null, null, null, null, false, false, 0, 0, null);
                            messageListResponse = webClient.ExecuteRequest(messageListPayload.JsonPayload);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                            _log.Error("TTP FindUniqueMessageId: Unable to get online sent-items. ", ex);
                    }
                });


            //get raw response
            var apiSearchResponse = new ApiV2ResponseRaw<ApiV2SearchResponseRaw>(searchResponse);
            // Both wrappers are built even from null response text. Only their Data values are
            // checked before use.
            var apiMessageListResponse = new ApiV2ResponseRaw<ApiV2MessageListResponseRaw>(messageListResponse);

            //deserialize response and look for title/subject and date
            string uniqueMessageId = null;

            //first check in search response
            if (apiSearchResponse.Data != null)
            {
                var apiSearchResult = apiSearchResponse.Data.ToList();
                if (apiSearchResult.Count > 0)
                {
                    // Only the Items of the first search result set are used. Each item keeps its
                    // subject, received date and token for the local compare.
                    var searchMessages = apiSearchResult.First()?
                        .Items?
                        .Select(
                            raw => new MailCompareInfo(raw.Subject, raw.ReceivedDate, raw.Token));

                    if (searchMessages != null)
                    {
                        //materialize
                        var apiSearch = searchMessages.ToList();
                        // A single hit is accepted without comparing subject or date. Several hits
                        // go through FilterUniqueMessageId, which can return null. Zero hits leave
                        // the id null, so the sent-items listing is checked next.
                        if (apiSearch.Count == 1) uniqueMessageId = apiSearch[0].Token;
                        if (apiSearch.Count > 1) uniqueMessageId = FilterUniqueMessageId(apiSearch, mailXSmash);
                    }
                }
            }

            //no luck in search response, let's check in message list response
            if (uniqueMessageId == null && apiMessageListResponse.Data != null)
            {
                // This fallback runs only when the search gave no id. A filter that found no match
                // also gets here.
                var apiMessageListResult = apiMessageListResponse.Data.ToList();
                if (apiMessageListResult.Count > 0)
                {
                    // Each listed item becomes a candidate, with its Id used as the token.
                    var messageListMessages = apiMessageListResult.Select(
                            raw => new MailCompareInfo(raw.Subject, raw.Received, raw.Id));

                    //materialize
                    var apiMessageList = messageListMessages.ToList();

                    // As with the search, a sole item is taken as the match without comparing
                    // subject or date.
                    if (apiMessageList.Count == 1) uniqueMessageId = apiMessageList[0].Token;
                    if (apiMessageList.Count > 1) uniqueMessageId = FilterUniqueMessageId(apiMessageList, mailXSmash);
                }
            }

            if (_log.IsDebugEnabled)
                _log.Debug(uniqueMessageId == null
                    ? "TTP FindUniqueMessageId: Unable to find the message in the sent-items/live/archive."
                    : "TTP FindUniqueMessageId: Found unique message from smash with id: " + uniqueMessageId);
            
            // Null means neither source produced a match. RecallMessage still sends the recall
            // request in that case.
            return uniqueMessageId;

        }

        /// <summary>
        /// Generates the new Muse Query
        /// </summary>
        /// <param name="mailXSmash"></param>
        /// <param name="mailbox">authenticated user mailbox</param>
        /// <param name="pageSize"></param>
        private string GenerateSearchMuseQueryV2(MailXSmash mailXSmash, string mailbox, int pageSize)
        {
            // A null message or blank mailbox gives null. That null is then passed to
            // ApiV2SearchPayloadRaw unchanged.
            if (mailXSmash == null || String.IsNullOrWhiteSpace(mailbox)) return null;

            var sb = new StringBuilder();

            sb.Append(@"<?xml version=""1.0""?>");
            sb.Append(@"<xmlquery trace=""iql,muse"">");
            // The page-row and startrow values of 0 ask for the first page. pageSize sets how many
            // rows that page holds.
            sb.Append(@"<metadata query-type=""emailarchive"" archive=""true"" active=""true"" page-row=""0"" page-size=""" + pageSize.ToString().Trim() + @""" startrow=""0"">");
            sb.Append(@"<mailboxes>");
            // SecurityElement.Escape replaces &, <, >, quotes and apostrophes with XML entities,
            // so user text cannot break the query markup.
            sb.Append(@"<mailbox include-aliases=""false"">" + SecurityElement.Escape(mailbox) + "</mailbox>");
            sb.Append(@"</mailboxes>");
            sb.Append(@"<smartfolders/>");
            sb.Append(@"<return-fields>");
            sb.Append(@"<return-field>id</return-field>");
            sb.Append(@"<return-field>status</return-field>");
            sb.Append(@"<return-field>displayfrom</return-field>");
            sb.Append(@"<return-field>displayto</return-field>");
            sb.Append(@"<return-field>attachmentcount</return-field>");
            sb.Append(@"<return-field>receiveddate</return-field>");
            sb.Append(@"<return-field>subject</return-field>");
            sb.Append(@"<return-field>size</return-field>");
            sb.Append(@"</return-fields>");
            sb.Append(@"</metadata>");

            sb.Append(@"<muse>");

            sb.Append(@"<text>");

            //not using other element like environmental, client ip, whois, message id cause from api this does not actually return any result (supported available for ssl original)
            //check first using from and subject messsage 
            var fromAddress = mailXSmash.From?.Address;
            var subject = mailXSmash.Subject;

            if (!String.IsNullOrWhiteSpace(fromAddress))
                sb.Append(@"(from: " + SecurityElement.Escape(fromAddress) + @")");

            if (!String.IsNullOrWhiteSpace(subject))
                sb.Append(@" (subject: " + SecurityElement.Escape(subject) + @")");

            sb.Append(@"</text>");

            // The header date is rebuilt to whole seconds, dropping milliseconds and leaving the
            // Kind unspecified. One hour is taken off, and ToUniversalTime then treats the value
            // as local time. A header time of 10:30:15.500 thus becomes 09:30:15 local, converted
            // to UTC.
            var fromDate = new DateTime(mailXSmash.HeaderDate.Year, mailXSmash.HeaderDate.Month, mailXSmash.HeaderDate.Day,
                mailXSmash.HeaderDate.Hour, mailXSmash.HeaderDate.Minute, mailXSmash.HeaderDate.Second).AddHours(-1).ToUniversalTime().ToApiDateTime();

            // The search window runs from one hour before the header date up to the current UTC
            // time.
            var toDate = DateTime.UtcNow.ToApiDateTime();

            sb.Append(@"<date select=""between"" from=""" + fromDate + @""" to=""" + toDate + @"""/>");

            //complete muse string
            sb.Append(@"</muse>");
            sb.Append(@"</xmlquery>");

            return sb.ToString();
        }



        /// <summary>
        /// Returns null when data is null, because Encoding.GetBytes throws and is caught here. It
        /// also returns null when the JSON cannot be read or the object is not a T.
        /// </summary>
        private T GetApiResponse<T>(string data) where T : class
        {
            try
            {
                var js = new DataContractJsonSerializer(typeof(T));
                // The response text is turned into UTF-8 bytes before it is deserialised.
                return js.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(data))) as T;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("Failed to deserialize API V2 the response. ", ex);
            }
            return null;
        }

        private static string JsonEscape(string value)
        {
            if (value == null) return string.Empty;
            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20 || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// A blank token gives null, which the ApiBinding property does not cache.
        /// </summary>
        private static ApiBinding GetApiBinding(string token)
        {
            if (String.IsNullOrWhiteSpace(token))
                return null;

            return ApiBinding.Deserialize(token);
        }

        /// <summary>
        /// strHost receives the full enrolment URL; its host is the default cookie domain. An
        /// exactly empty header gives an empty collection. A parse exception is logged, and the
        /// empty collection created before the attempt is returned.
        /// </summary>
        private CookieCollection GetAllCookiesFromHeader(string strHeader, string strHost)
        {
            if (strHeader == string.Empty)
                return new CookieCollection();

            var cc = new CookieCollection();

            try
            {
                var al = ConvertCookieHeaderToArrayList(strHeader);
                cc = ConvertCookieArraysToCookieCollection(al, strHost);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) 
                    _log.Error("Failed to parse cookie header. ", ex);
            }

            return cc;
        }

        private ArrayList ConvertCookieHeaderToArrayList(string strCookHeader)
        {
            // CR and LF are removed so that a header folded over several lines is split as one
            // line.
            strCookHeader = strCookHeader.Replace("\r", "");
            strCookHeader = strCookHeader.Replace("\n", "");
            // Several cookies can share one Set-Cookie value separated by commas, but an expires
            // date also contains a comma after the weekday. A piece that contains "expires=" after
            // its start is therefore joined with the next piece. For example, "a=1; expires=Wed,
            // <rest of date>, b=2" gives "a=1; expires=Wed, <rest of date>" and " b=2".
            var strCookTemp = strCookHeader.Split(',');
            var al = new ArrayList();

            for (int i = 0, n = strCookTemp.Length; i < n; i++)
            {
                if (strCookTemp[i].IndexOf("expires=", StringComparison.OrdinalIgnoreCase) > 0)
                {
                    al.Add(strCookTemp[i] + "," + strCookTemp[i + 1]);
                    i++;
                }
                else
                {
                    al.Add(strCookTemp[i]);
                }
            }

            return al;
        }


        /// <summary>
        /// Builds one Cookie per entry. Attributes after the first ';' are found by
        /// case-insensitive substring matching.
        /// </summary>
        private CookieCollection ConvertCookieArraysToCookieCollection(ArrayList al, string strHost)
        {
            var cc = new CookieCollection();

            for (int i = 0, alcount = al.Count; i < alcount; i++)
            {
                var str = al[i].ToString();
                //strArr holds the Set-Cookie header parts, strArr[0] is name/value
                var strArr = str.Split(';');
                int strArrcount = strArr.Length;
                var ck = new Cookie();

                for (int j = 0; j < strArrcount; j++)
                {
                    if (j == 0) //name/value
                    {
                        var nameVal = strArr[j];
                        if (nameVal != string.Empty)
                        {
                            // The split is at the first '=', so a value that contains '=' is kept
                            // whole. The name is trimmed but the value is not. A first part
                            // without '=' makes Substring throw, and GetAllCookiesFromHeader logs
                            // that and returns an empty collection.
                            var posEqual = nameVal.IndexOf("=", StringComparison.Ordinal);
                            var name = nameVal.Substring(0, posEqual);
                            var value = nameVal.Substring(posEqual + 1, nameVal.Length - (posEqual + 1));
                            ck.Name = name.Trim();
                            ck.Value = value;
                        }
                    }

                    else if (strArr[j].IndexOf("path", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        var pathStr = strArr[j];
                        if (pathStr != string.Empty)
                        {
                            var temp = pathStr.Split('=');
                            // Only the text between the first and second '=' is taken. An empty
                            // path value becomes "/".
                            ck.Path = temp[1] != string.Empty ? temp[1] : "/";
                        }
                    }

                    else
                    {
                        if (strArr[j].IndexOf("domain", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            var domainStr = strArr[j];
                            if (domainStr != string.Empty)
                            {
                                var temp = domainStr.Split('=');
                                // An empty domain value falls back to the enrolment URL's host.
                                ck.Domain = temp[1] != string.Empty ? temp[1] : new Uri(strHost).Host;
                            }
                        }

                        if (strArr[j].IndexOf("expires", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            var eStr = strArr[j];
                            if (eStr != string.Empty)
                            {
                                var temp = eStr.Split('=');
                                var rawExpires = temp[1];
                                if (!string.IsNullOrWhiteSpace(rawExpires))
                                {
                                    DateTime dt;
                                    // The exact pattern expects a literal UTC suffix and is
                                    // adjusted to universal time. If it does not match, a general
                                    // parse in the current culture is tried. If both fail, Expires
                                    // is left unset.
                                    var r = DateTime.TryParseExact(rawExpires, "ddd, d MMM yyyy HH:mm:ss UTC", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dt);
                                    if (!r) r = DateTime.TryParse(rawExpires, out dt);
                                    if (r) ck.Expires = dt;
                                }
                            }
                        }

                        // HttpOnly is set just by the word appearing in the part, with no value
                        // needed.
                        if (strArr[j].IndexOf("httponly", StringComparison.OrdinalIgnoreCase) >= 0) ck.HttpOnly = true;
                    }
                }

                // If the header gave no path or domain, they default to "/" and the enrolment URL's host.
                if (ck.Path == string.Empty) ck.Path = "/";
                if (ck.Domain == string.Empty) ck.Domain = new Uri(strHost).Host;
                cc.Add(ck);
            }

            return cc;
        }




        /// <summary>
        /// Picks the token of the first candidate that matches the sent message. Returns
        /// String.Empty for an empty list and null when nothing matches.
        /// </summary>
        private string FilterUniqueMessageId(IEnumerable<MailCompareInfo> searchMessages, MailXSmash mailXSmash)
        {
            if (searchMessages == null || mailXSmash == null) return null;

            if (_log.IsDebugEnabled)
                _log.Debug("TTP FindUniqueMessageId: Search returned multiple messages. Applying local filter.");

            var messages = searchMessages.ToList();
            if (!messages.Any()) return String.Empty;
            var messageCount = messages.Count;

            //single messages
            if (messageCount == 1)
            {
                // A single candidate is checked on subject alone, with no date check.
                var message = messages.First();
                if (CompareMessageToMailXSmash(message.Subject, message.Date, mailXSmash, compareSubjectsOnly: true))
                    return message.Token;
            }
            else
            {
                //loop over several messages to find unique message
                foreach (var message in messages)
                {
                    // With several candidates, both subject and date must match. Candidates are
                    // checked in list order and the first match wins.
                    if (CompareMessageToMailXSmash(message.Subject, message.Date, mailXSmash, compareSubjectsOnly: false))
                        return message.Token;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares one API message with the sent message by subject and, unless
        /// compareSubjectsOnly is set, by received date.
        /// </summary>
        private bool CompareMessageToMailXSmash(string apiSubject, string apiReceivedDate, MailXSmash mailXSmash, bool compareSubjectsOnly=false)
        {
            if (apiSubject == null || mailXSmash == null) return false;
            var smashSubject = String.Empty;
            // Only trailing spaces are trimmed. A blank subject on the sent message becomes "", so
            // it matches only an API subject that is empty or all spaces.
            if (!String.IsNullOrWhiteSpace(mailXSmash.Subject)) smashSubject = mailXSmash.Subject.TrimEnd(' ');

            //always compare the subjects
            var subjectIsSame = CompareSubject(apiSubject, smashSubject);

            //if force to compare subjects only, return the result now
            if (compareSubjectsOnly) return subjectIsSame;

            //if the subject match, also need to compare dates
            if (!subjectIsSame) return false;

            // A missing received date becomes DateTime.MinValue, which fails the same-day check
            // for any ordinary header date.
            var apiDateTime = String.IsNullOrWhiteSpace(apiReceivedDate) ? DateTime.MinValue : apiReceivedDate.FromApiDateTime();
            var dateIsSame = CompareHeaderDates(mailXSmash.HeaderDate.ToUniversalTime(), apiDateTime.ToUniversalTime());

            //return final result
            return dateIsSame;
        }

        /// <summary>
        /// Compare the sending date
        /// </summary>
        private bool CompareHeaderDates(DateTime headerDateTime, DateTime smashDateTime)
        {
            // The calendar day must match first; CompareMessageToMailXSmash passes both values in
            // UTC.
            var bothDatesAreTheSameDay = headerDateTime.Date.Equals(smashDateTime.Date);
            if (!bothDatesAreTheSameDay) return false;

            //now check the datetime (this api return some odd date/time, hence the nasty compare below
            var span = smashDateTime.Subtract(headerDateTime);
            // The span is the second argument (the API date) minus the first (the header date).
            // Days, Hours and Minutes are components, and they are negative when the span is
            // negative. A date 7 minutes later passes and 15 minutes later fails. One 50 minutes
            // earlier passes, because Minutes is -50 and Hours is 0.
            return (span.Days == 0 && span.Hours == 0 && span.Minutes <= 10);
        }

        private bool CompareSubject(string subject1, string subject2)
        {
            if (subject1 == null || subject2 == null) return false;
            // The compare ignores case using the invariant culture and trims only trailing spaces,
            // so "Hello " equals "hello" but " Hello" does not. A null subject never matches.
            return String.Compare(subject1.TrimEnd(' '), subject2.TrimEnd(' '), true, CultureInfo.InvariantCulture) == 0;
        }
    }
}
