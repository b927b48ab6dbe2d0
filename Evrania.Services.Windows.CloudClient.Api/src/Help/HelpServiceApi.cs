/*
 * Client for a remote help service that searches help articles and fetches a single article
 * through a WCF web channel. The constructor reads an optional endpoint override, builds the
 * binding and factory, and creates one channel, which _cloudProxy and _context hold as two views
 * of the same object. Before each call, CheckState recreates the channel if it is missing or
 * faulted; each call then runs inside an OperationContextScope that adds an Accept-Language
 * header. Raw DataContract replies are mapped to HelpSearchResultItem, and every item's
 * AbsoluteUrl is built from the base address. Errors during construction are logged and swallowed,
 * while errors during Search and GetContent are logged and rethrown.
 */
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.CloudClient.Api.Wcf;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using ILog = Evrania.Logging.ILog;

namespace Evrania.Services.Windows.CloudClient.Api.Help
{
    #region serialization objects

    /// <summary>
    /// Wire shape of one search hit; counts and dates are bound as strings, exactly as the JSON
    /// keys name them.
    /// </summary>
    [DataContract]
    public class HelpSearchResultItemRaw
    {
        [DataMember(Name = "articleNumber")]
        public string ArticleNumber { get; set; }

        [DataMember(Name = "downVoteCount")]
        public string DownVoteCount { get; set; }

        [DataMember(Name = "upVoteCount")]
        public string UpVoteCount { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "lastPublishedDate")]
        public string LastPublishedDate { get; set; }

        [DataMember(Name = "summary")]
        public string Summary { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "url")]
        public string Url { get; set; }

        [DataMember(Name = "urlName")]
        public string UrlName { get; set; }

        [DataMember(Name = "viewCount")]
        public string ViewCount { get; set; }

        [DataMember(Name = "viewScore")]
        public string ViewScore { get; set; }

        [DataMember(Name = "categoryGroups")]
        public HelpSearchResultCategoryGroupsRaw[] CategoryGroups { get; set; }
    }
    /// <summary>
    /// A category group of a hit, holding its selected categories.
    /// </summary>
    [DataContract]
    public class HelpSearchResultCategoryGroupsRaw
    {

        [DataMember(Name = "categoryName")]
        public string CategoryName { get; set; }

        [DataMember(Name = "categoryLabel")]
        public string CategoryLabel { get; set; }

        [DataMember(Name = "selectedCategories")]
        public HelpSearchResultCategoryGroupRaw[] SelectedCategories { get; set; }
    }

    [DataContract]
    public class HelpSearchResultCategoryGroupRaw
    {
        [DataMember(Name = "url")]
        public string Url { get; set; }

        [DataMember(Name = "categoryLabel")]
        public string CategoryLabel { get; set; }

        [DataMember(Name = "categoryName")]
        public string CategoryName { get; set; }
    }

    #endregion
    public class HelpServiceApi : IHelpService, IDisposable
    {
        private static readonly ILog Log = LogFactory.GetLogger<HelpServiceApi>();

        private const string DefaultHelpEndpointAddress = "https://community.vendor.example";

        /// <summary>
        /// The setting HelpService.Endpoint when set (appSettings, or the service's other settings
        /// sources; read as the endpoint is set up), else the default address.
        /// </summary>
        private string BaseHelpEndpointAddress { get; set; } = DefaultHelpEndpointAddress;

        /// <summary>
        /// The channel used for calls; the next field refers to the same object through its
        /// IContextChannel view.
        /// </summary>
        private IHelpServiceApiRaw _cloudProxy;
        private IContextChannel _context;
        private WebChannelFactory<IHelpServiceApiRaw> _apiFactory;
        private Uri _endpointAddress;
        /// <summary>
        /// Only InitializeEndPoint takes this lock; CheckState and CreateProxy run without it.
        /// </summary>
        private readonly object _endpointSync = new object();

        // Maximum allowed size of the request body. Also used both for message buffer size, and reader's quotas.
        // These values are specified to protect against DOS attacks.
        // See http://msdn.microsoft.com/en-us/library/ms735896.aspx 
        private const int MaxRequestSize = 4194304; // 4MB
        private const int MaxNodeDepth = 64; // Default is 32
        private const int DefaultPageSize = 25;

        /// <summary>
        /// Construction never throws: if setup fails, the factory can stay null and CreateProxy
        /// then leaves the proxy unset.
        /// </summary>
        public HelpServiceApi()
        {
            if (Log.IsDebugEnabled) Log.Debug("HELP: Initializing Help Service Endpoint.");
            try
            {
                InitializeEndPoint();
            }
            catch (Exception exc)
            {
                if (Log.IsErrorEnabled) Log.Error("HELP: Failed to initialize Help Service Endpoint. ", exc);
            }
        }

        private void InitializeEndPoint()
        {
            lock (_endpointSync)
            {
                // The override is read through ConfigMgr rather than only from appSettings; an
                // invalid value makes the Uri constructor below throw into the constructor's
                // catch.
                var overrideEndpoint = new ConfigMgr(null, null, MstToolFeed.Instance, null).Read("HelpService.Endpoint");
                if (!string.IsNullOrWhiteSpace(overrideEndpoint))
                    BaseHelpEndpointAddress = overrideEndpoint;
                _endpointAddress = new Uri(BaseHelpEndpointAddress);

                var binding = new WebHttpBinding();

                //wcf client must not support sticky sessions because it will break loadbalancers stickiness
                //this will ensure that the default session behavior is used as the sticky session header 
                //will not be sent
                binding.AllowCookies = false;  

                // Transport security needs https; an overriding http address (a loopback stand-in) goes without.
                binding.Security.Mode = _endpointAddress.Scheme == Uri.UriSchemeHttps ? WebHttpSecurityMode.Transport : WebHttpSecurityMode.None;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

                // One constant sets both the received-message limit and the buffer size, which
                // buffered web bindings need to agree.
                binding.MaxReceivedMessageSize = binding.MaxBufferSize = MaxRequestSize; // 4MB
                binding.ReaderQuotas.MaxStringContentLength = MaxRequestSize; // 4MB
                binding.ReaderQuotas.MaxDepth = MaxNodeDepth; // Default is 32
                _apiFactory = new WebChannelFactory<IHelpServiceApiRaw>(binding, _endpointAddress);
                // Mono's web formatter can neither write these calls nor read their wrapped replies;
                // the v1 endpoints' behaviour gives them one that does (unsigned: it holds no binding).
                if (Type.GetType("Mono.Runtime") != null)
                    _apiFactory.Endpoint.Behaviors.Add(new McAuthBehavior());

                // Must run after the factory is assigned, because CreateProxy returns early while
                // the factory is null.
                CreateProxy();
            }
        }

        /// <summary>
        /// Assigning the proxy to _context compiles only because the contract interface is an
        /// IContextChannel, so the null check fires only when no channel was created.
        /// </summary>
        private void CreateProxy()
        {
            if (_apiFactory == null)
                return;
            try
            {
                _cloudProxy = _apiFactory.CreateChannel();
                _context = _cloudProxy;
                if (_context == null && Log.IsErrorEnabled)
                    Log.Error("HELP: Unable to cast cloud proxy to " + typeof(IContextChannel).FullName);
            }
            catch (Exception exc)
            {
                if (Log.IsErrorEnabled) Log.Error("HELP: Failed to create Help Service Channel. ", exc);
            }
        }

        /// <summary>
        /// A Closed or Closing channel still counts as online here; only a null or Faulted one
        /// triggers recreation.
        /// </summary>
        private bool IsProxyOnline
        {
            get { return _cloudProxy != null && _context.State != CommunicationState.Faulted; }
        }

        /// <summary>
        /// A faulted channel is replaced by a fresh one from the same factory.
        /// </summary>
        private void CheckState()
        {
            if (!IsProxyOnline)
                CreateProxy();
        }

        #region Search

        /// <summary>
        /// A null parameter object returns null instead of calling the service.
        /// </summary>
        public HelpSearchResult Search(HelpSearchParameters hsp)
        {
            if (hsp == null) return null;

            CheckState();

            // The base address is returned so callers can resolve relative URLs themselves.
            var result = new HelpSearchResult { BaseHelpUrl = BaseHelpEndpointAddress };

            try
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("HELP: Calling Help API " + _endpointAddress.AbsoluteUri + " to search for '" + hsp.Text + "'");

                HelpSearchResultItemRaw[] resultArray;
                int totalRowCount;
                string searchQuery;
                string next;

                // The scope binds the outgoing message properties to this call only, so the header
                // below does not leak into later calls on the channel.
                using (new OperationContextScope(_context))
                {
                    // Attach headers
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = new HttpRequestMessageProperty
                    {
                        Headers = { { "Accept-Language", hsp.Language } }
                    };

                    // hsp.Language is passed both as an argument and as the Accept-Language
                    // header, with no default when it is null.
                    _cloudProxy.Search(hsp.Language, hsp.Text, out totalRowCount, out searchQuery, out next, out resultArray);

                }

                if (Log.IsDebugEnabled)
                    Log.Debug("HELP: Search Completed Successfully.");

               
                // Next-page metadata is attached only when the service returned a non-blank next
                // value, which marks further pages.
                if (!string.IsNullOrWhiteSpace(next))
                {
                    var i = new HelpSearchNextPageMetadata(next, searchQuery, totalRowCount, 0);

                    result.NextPageMetadata = i;
                }

                // A null result array is handed to the mapper, and Items stays unset when it
                // produces no instances.
                var mappedHelpSearchResults = new RawClassMapper<HelpSearchResultItemRaw, HelpSearchResultItem>(resultArray);
                if (mappedHelpSearchResults?.Instances != null)
                {
                    var mappedHelpSearchResultsArray = mappedHelpSearchResults.Instances.ToArray();
                    result.Items = UpdateAbsoluteHelpUrl(mappedHelpSearchResultsArray);
                }

            }
            catch (Exception exc)
            {
                if (Log.IsErrorEnabled) Log.Error("HELP: Failed to perform help search-query. ", exc);

                throw;
            }

            return result;
        }

        #endregion
   
        #region Get Help Content

        ///   <inheritdoc />
        public HelpSearchResult GetContent(string contentId, string language)
        {
            // Unlike Search, there is no null check on the id, and a null language falls back to
            // en-US below.
            CheckState();

            var result = new HelpSearchResult { BaseHelpUrl = BaseHelpEndpointAddress };

            try
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("HELP: Calling Help API " + _endpointAddress.AbsoluteUri + " to get content for id " + contentId);

                string title;
                string summary;
                string url;
                string urlName;

                using (new OperationContextScope(_context))
                {
                    // Attach headers
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = new HttpRequestMessageProperty
                    {
                        Headers = { { "Accept-Language", language ?? "en-US" } }
                    };

                    _cloudProxy.GetContent(contentId, out title, out summary, out url, out urlName);

                }

                if (Log.IsDebugEnabled)
                    Log.Debug("HELP: Get content for id " + contentId + " completed successfully.");

                // The four out values are wrapped as a single item so the same URL completion as
                // in Search applies.
                var items = new HelpSearchResultItem
                {
                    Title = title,
                    Summary = summary,
                    Url = url,
                    UrlName = urlName
                };

                result.Items = UpdateAbsoluteHelpUrl(new HelpSearchResultItem[] { items });

            }
            catch (Exception exc)
            {
                if (Log.IsErrorEnabled) Log.Error("HELP: Failed to get help content for id " + contentId + ". ", exc);

                throw;
            }

            return result;
        }

        #endregion 


        /// <summary>
        /// Plain concatenation with no separator: a Url of "/articles/1" gives
        /// BaseHelpEndpointAddress followed by "/articles/1". The items are changed in place and
        /// returned in a new array.
        /// </summary>
        private HelpSearchResultItem[] UpdateAbsoluteHelpUrl(HelpSearchResultItem[] items)
        {
            if (items == null) return null;

            return items.Select(i =>
            {
                i.AbsoluteUrl = BaseHelpEndpointAddress + i.Url;

                return i;
            }).ToArray();
                        
        }

        #region Implementation of IDisposable

        private bool disposed = false;
        /// <summary>
        /// The disposed flag makes repeat calls do nothing; a failure while closing the channel is
        /// logged, not rethrown.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            if (disposing)
            {
                if (Log.IsDebugEnabled) Log.Debug("HELP: Disposing HelpService instance.");
                try
                {
                    _context?.Close();
                }
                catch (Exception exc)
                {
                    if (Log.IsErrorEnabled) Log.Error("HELP: Failed to dispose HelpService instance. ", exc);
                }
            }
            disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
