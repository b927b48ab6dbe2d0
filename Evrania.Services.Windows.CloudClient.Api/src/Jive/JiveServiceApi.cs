/*
 * Wraps the raw Jive REST channel. The constructor builds a WebChannelFactory over HTTPS with
 * enlarged reader quotas and opens a channel. Each public call first runs CheckState, which
 * rebuilds the channel if it is missing or faulted. Search and GetContent call the raw channel
 * inside an OperationContextScope, pack the out parameters into JiveSearchResultItemRaw objects
 * and pass them through RawJiveSearchResultItemConverter. Search also takes the next page's start
 * index from the returned next link. Call failures are logged and rethrown, and Dispose closes the
 * channel.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    public class JiveServiceApi : IJiveService, IDisposable
    {
        private static readonly Logging.ILog Log = LogFactory.GetLogger(typeof (JiveServiceApi));

        /// <summary>
        /// Stays null until CreateChannel first succeeds.
        /// </summary>
        private IJiveServiceApiRaw _cloudProxy;
        /// <summary>
        /// Refers to the same object as _cloudProxy, seen as IContextChannel for the state check,
        /// the scopes and Close.
        /// </summary>
        private IContextChannel _context;
        /// <summary>
        /// Built once, then reused by CreateProxy to open replacement channels.
        /// </summary>
        private WebChannelFactory<IJiveServiceApiRaw> _apiFactory;
        private Uri _endpointAddress;

        private const string BaseJiveEndpointAddress = "https://community.knowledgebase.example/api/core/v3";

        private const string DefaultSortField = "relevanceDesc";
        private const string StartIndexParameterName = "startIndex";
        private const string QueryFilterParameterNameSearch = "search({0})";
        private const string QueryFilterParameterNameType = "type({0})";
        private const string QueryFilterParameterNameDepth = "depth({0})";
        private const string QueryFilterParameterNamePlace = "place({0})";

        /// <summary>
        /// Caps both the total received message size and the longest string in a response.
        /// </summary>
        private const int MaxRequestSize = 4194304; // 4 MB
        private const int MaxNodeDepth = 64;
        /// <summary>
        /// Used when a caller passes a page size of zero or less.
        /// </summary>
        private const int DefaultPageSize = 25;

        private readonly object _endpointSync = new object();

        /// <summary>
        /// Construction never throws. An endpoint failure is only logged and can leave _apiFactory
        /// null, after which CreateProxy returns without opening a channel.
        /// </summary>
        public JiveServiceApi()
        {
            if (Log.IsDebugEnabled)            
                Log.Debug("JIVE: Initializing Jive Service Endpoint.");

            try
            {
                InitializeJiveEndPoint();
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(
                        "JIVE: Failed to initialize Jive Service Endpoint. ", ex);

            }
        }

        private void InitializeJiveEndPoint()
        {
            lock (_endpointSync)
            {
                _endpointAddress = new Uri(BaseJiveEndpointAddress);

                // Transport mode needs an https address and sends no client credentials.
                var jiveBinding = new WebHttpBinding
                {
                    AllowCookies = false,
                    Security = { Mode = WebHttpSecurityMode.Transport, Transport =  { ClientCredentialType = HttpClientCredentialType.None } },
                    ReaderQuotas = { MaxStringContentLength = MaxRequestSize, MaxDepth = MaxNodeDepth }
                };

                // The chained assignment sets both limits to 4 MB, because WCF's buffered transfer
                // mode requires MaxBufferSize to equal MaxReceivedMessageSize.
                jiveBinding.MaxReceivedMessageSize = (jiveBinding.MaxBufferSize = MaxRequestSize);
            
                _apiFactory = new WebChannelFactory<IJiveServiceApiRaw>(jiveBinding, _endpointAddress);

                CreateProxy();
            }
        }

        /// <summary>
        /// If CreateChannel throws, the error is logged and the existing fields are left unchanged.
        /// </summary>
        private void CreateProxy()
        {    
            if (_apiFactory == null)
                return;

            try
            {
                _cloudProxy = _apiFactory.CreateChannel();

                _context = _cloudProxy;

                // IJiveServiceApiRaw already extends IContextChannel, so no cast is needed; this
                // logs only when CreateChannel returned null.
                if (_context == null && Log.IsErrorEnabled)
                    Log.Error(
                        "JIVE: Unable to cast cloud proxy to " +
                        typeof(IContextChannel).FullName);

            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("JIVE: Failed to create Jive Service Channel. ", ex);
            }
        }

        /// <summary>
        /// Only the Faulted state makes this false for an existing channel; any other state counts
        /// as online.
        /// </summary>
        private bool IsProxyOnline => _cloudProxy != null &&
                                      _context.State != CommunicationState.Faulted;

        private void CheckState()
        {
            if (!IsProxyOnline)
                CreateProxy();
        }

        /// <summary>
        /// Returns null for null parameters. Otherwise it returns one page of converted results, or
        /// logs any failure and rethrows it.
        /// </summary>
        public JiveSearchResult Search(JiveSearchParameters jsp)
        {
            if (jsp == null)
                return null;

            CheckState();

            var result = new JiveSearchResult();

            try
            {
                // The filter text is wrapped as search(...), so "printer" becomes search(printer).
                var filter = string.Format(QueryFilterParameterNameSearch, jsp.FilterText);

                var startIndex = 0;

                // With no next page metadata, the search starts at offset 0.
                if (jsp.NextPageMetadata != null)
                    startIndex = jsp.NextPageMetadata.StartIndex;

                // The defaults are written back into the caller's JiveSearchParameters object.
                if (jsp.PageSize <= 0)
                    jsp.PageSize = DefaultPageSize;

                if (string.IsNullOrWhiteSpace(jsp.SortField))
                    jsp.SortField = DefaultSortField;

                if (Log.IsDebugEnabled)
                    Log.Debug(
                        $"JIVE: Calling Jive API {_endpointAddress.AbsoluteUri} to search for '{jsp.FilterText}'");
                
                JiveSearchLinksRaw jiveSearchLinksRaw;
                JiveSearchResultItemRaw[] jiveSearchResultItemRaw;

                // The scope makes _context the current OperationContext for the length of the
                // call.
                using (new OperationContextScope(_context))
                {
                    // The returned itemsPerPage and startIndex are discarded; only the links and
                    // the item list are used.
                    _cloudProxy.Search(
                        filter, 
                        jsp.SortField, 
                        jsp.PageSize, 
                        jsp.Highlight,
                        startIndex, 
                        jsp.IncludeCategoryFacets, 
                        jsp.Fields, 
                        jsp.ReturnScore,
                        jsp.SocialSearch, 
                        jsp.Origin,
                        out _,
                        out jiveSearchLinksRaw, 
                        out jiveSearchResultItemRaw, 
                        out _);
                }

                if (Log.IsDebugEnabled)
                    Log.Debug(
                        $"JIVE: Search Completed Successfully. Search Result Count: {jiveSearchResultItemRaw?.Length ?? 0}");
                
                JiveSearchNextPageMetadata nextPage = null;

                // When a next link is present, its startIndex query value becomes the next offset;
                // for example, a link whose query is ?startIndex=50&count=25 gives nextStartIndex
                // 50.
                if (!string.IsNullOrWhiteSpace(jiveSearchLinksRaw?.Next))
                {
                    var nextStartIndex = 0;

                    var nextPageStartIndex = GetParameterFromUri(jiveSearchLinksRaw.Next, StartIndexParameterName);

                    // A missing or non-numeric value leaves nextStartIndex at 0.
                    if (!string.IsNullOrWhiteSpace(nextPageStartIndex))
                        int.TryParse(nextPageStartIndex, out nextStartIndex);

                    nextPage = new JiveSearchNextPageMetadata(jiveSearchLinksRaw.Next, jiveSearchLinksRaw.Previous,
                                                jsp.PageSize, nextStartIndex);
                }

                // This is null when the response had no next link.
                result.NextPageMetadata = nextPage;

                // The whole raw array goes through the converter and is materialized with ToArray.
                result.Items = new RawJiveSearchResultItemConverter().Convert(jiveSearchResultItemRaw).ToArray();
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("JIVE: Failed to perform jive search. ", ex);

                throw;
            }

            return result;
        }

        /// <summary>
        /// Fetches one content item by numeric id and returns it as a single-item result with no
        /// next page metadata.
        /// </summary>
        public JiveSearchResult GetContent(int contentId)
        {
            CheckState();

            var result = new JiveSearchResult();

            try
            {
                if (Log.IsDebugEnabled)
                    Log.Debug(
                        $"JIVE: Calling Jive API {_endpointAddress.AbsoluteUri} to get content for id {contentId}");

                JiveSearchResultItemAuthorRaw author;
                JiveContentResultItem content;
                JiveSearchResultItemResourcesRaw resources;
                JiveSearchResultItemParentPlaceRaw parentPlace;

                string subject, published, updated, parent;

                using (new OperationContextScope(_context))
                {
                    _cloudProxy.GetContent(contentId.ToString(), out subject, out published, out updated, out parent,
                                out content, out author, out resources, out parentPlace);
                }

                if (Log.IsDebugEnabled)
                    Log.Debug(
                        $"JIVE: Get content for id {contentId} completed successfully.");

                // The separate out parameters are reassembled into a raw item so the shared
                // converter applies. The content text takes the place of the highlight body, so it
                // also passes through StripHtml.
                var itemRaw = new JiveSearchResultItemRaw
                {
                    Author = author,
                    Parent = parent, 
                    ParentPlace = parentPlace, 
                    Published = published,
                    Updated = updated, 
                    Subject = subject,
                    Resources = resources,
                    HighlightBody = content.Text
                };
                                
                result.Items = new RawJiveSearchResultItemConverter().Convert(new[] { itemRaw }).ToArray();     
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                    Log.Error($"JIVE: Failed to get jive content for id {contentId}. ", ex);

                throw;
            }

            return result;
        }

        /// <summary>
        /// Reads one query parameter from an absolute URL; for example, a URL ending in
        /// ?startIndex=50 with name startIndex gives "50". Blank input, a relative string that new
        /// Uri rejects, or an absent parameter all give null, and parse errors are logged, not
        /// thrown.
        /// </summary>
        private static string GetParameterFromUri(string query, string parameterName)
        {
            if (string.IsNullOrWhiteSpace(query))
                return null;

            try
            {
                var uri = new Uri(query);

                return HttpUtility.ParseQueryString(uri.Query).Get(parameterName);
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled) 
                    Log.Error($"JIVE: Failed to get parameter {parameterName} from query {query}. ", ex);
            }

            return null;
        }

        /// <summary>
        /// Closes the channel; an error while closing is logged and swallowed, so Dispose does not
        /// throw for it.
        /// </summary>
        public void Dispose()
        {
            if (Log.IsDebugEnabled)           
                Log.Debug("JIVE: Disposing JiveService instance.");

            try
            {
                _context?.Close();
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)                    
                    Log.Error("JIVE: Failed to dispose JiveService instance. ", ex);
            }
        }
    }
}
