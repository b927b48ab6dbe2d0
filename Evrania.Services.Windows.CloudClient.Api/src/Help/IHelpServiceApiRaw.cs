/*
 * WCF REST contract for searching knowledge articles and fetching a single article, with JSON
 * requests and replies. The wrapped body style binds each out parameter to the JSON member named
 * in its MessageParameter. As a result, both methods return void and give their results only
 * through out parameters. Because it extends IContextChannel, a proxy from a channel factory can
 * also be used as a channel.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Evrania.Services.Windows.CloudClient.Api.Discovery;

namespace Evrania.Services.Windows.CloudClient.Api.Help
{
	[ServiceContract(SessionMode = SessionMode.Allowed)]
	public interface IHelpServiceApiRaw : IContextChannel
	{
        /// <summary>
        /// Both inputs go into the query string; the reply holds paging data and the array of
        /// articles.
        /// </summary>
        [OperationContract,
         WebGet(UriTemplate = "/services/data/v46.0/support/knowledgeArticles?language={languageToUse}&q={textToSearch}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped)]
        void Search(string languageToUse, string textToSearch, [MessageParameter(Name = "pageNumber")] out int pageNumber, [MessageParameter(Name = "currentPageUrl")] out string currentPageUrl, [MessageParameter(Name = "nextPageUrl")] out string nextPageUrl, [MessageParameter(Name = "articles")] out HelpSearchResultItemRaw[] helpSearchResultItemRaw);

        /// <summary>
        /// contentId becomes the last path segment.
        /// </summary>
        [OperationContract,
         WebGet(UriTemplate = "/services/data/v46.0/support/knowledgeArticles/{contentId}", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped)]
        void GetContent(string contentId, [MessageParameter(Name = "title")] out string title, [MessageParameter(Name = "summary")] out string summary, [MessageParameter(Name = "url")] out string url, [MessageParameter(Name = "urlName")] out string urlName);
    }
}
