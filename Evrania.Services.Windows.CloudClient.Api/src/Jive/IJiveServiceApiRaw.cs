/*
 * Declares the REST contract that WebChannelFactory turns into a client channel. Each method is an
 * HTTP GET whose arguments fill the URI template and whose out parameters receive members of the
 * JSON response. Because it inherits IContextChannel, the same channel object can serve as the
 * context for OperationContextScope.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{  
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IJiveServiceApiRaw : IContextChannel
    {
        /// <summary>
        /// Each input parameter fills the placeholder with its own name. The input offset is called
        /// startIndexIn because the out parameter already uses the startIndex message name, but the
        /// query key is still startIndex.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/search/contents?filter={textToSearch}&sortBy={sortField}&count={count}&highlight={highlight}&startIndex={startIndexIn}&includeCategoryFacets={includeCategoryFacets}&fields={fields}&returnScore={returnScore}&socialSearch={socialSearch}&origin={origin}",
                RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped)]
        void Search(string textToSearch, string sortField, int count, bool highlight,
                        int startIndexIn, bool includeCategoryFacets, string fields,
                        bool returnScore, bool socialSearch, string origin, [MessageParameter(Name="itemsPerPage")]out int itemsPerPage,
                        [MessageParameter(Name="links")]out JiveSearchLinksRaw jiveSearchLinksRaw,
                        [MessageParameter(Name="list")]out JiveSearchResultItemRaw[] jiveSearchResultItemRaw, 
                        [MessageParameter(Name="startIndex")]out int returnedStartIndex);

        /// <summary>
        /// contentId goes into the path. Under the wrapped body style, each out parameter binds to
        /// the top-level JSON member named in its MessageParameter, such as subject or parentPlace.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/contents/{contentId}",
                RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetContent(string contentId, [MessageParameter(Name="subject")] out string subject, 
                             [MessageParameter(Name="published")] out string published, [MessageParameter(Name="updated")] out string updated, 
                             [MessageParameter(Name="parent")] out string parent, [MessageParameter(Name="content")] out JiveContentResultItem content,
                             [MessageParameter(Name="author")] out JiveSearchResultItemAuthorRaw author, 
                             [MessageParameter(Name="resources")] out JiveSearchResultItemResourcesRaw resources,
                             [MessageParameter(Name="parentPlace")] out JiveSearchResultItemParentPlaceRaw parentPlace);            
    }
}
