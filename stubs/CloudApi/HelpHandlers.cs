// Stand-in for the help community's knowledge-article API, for running and testing the client here.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>
    /// Help search and help content (010 HelpServiceApi, v1 Wrapped replies keyed by the
    /// out-parameter names) from the articles the store holds, and the article pages their urls
    /// name (relative to this server, as the client makes them absolute on its help address).
    /// </summary>
    internal static class HelpHandlers
    {
        private const string Articles = "/services/data/v46.0/support/knowledgeArticles";

        public static void Register(CloudApiServer s)
        {
            s.Add("GET", Articles, Search);
            s.Add("GET", Articles + "/{contentId}", Content);
            s.Add("GET", "/s/article/{urlName}", Page);
        }

        private static string Url(CloudHelpArticle article) => "/s/article/" + Uri.EscapeDataString(article.UrlName);

        private static string Language(Call c) => c.Query("language") ?? c.Header("Accept-Language") ?? "en-US";

        /// <summary>?language=…&amp;q=…: the articles in that language holding every word of q in
        /// their title or summary (no q: all of them), most viewed first, on one page.</summary>
        private static Reply Search(Call c)
        {
            var language = Language(c);
            var words = (c.Query("q") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var found = c.Store.HelpArticles
                .Where(a => string.Equals(a.Language, language, StringComparison.OrdinalIgnoreCase))
                .Where(a => words.All(w => (a.Title + " " + a.Summary).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderByDescending(a => a.ViewCount)
                .ToList();
            c.Server.Say("Help search '{0}' ({1}): {2} articles", c.Query("q"), language, found.Count);
            return Reply.Wrapped(
                "pageNumber", 1,
                "currentPageUrl", Articles + "?language=" + Uri.EscapeDataString(language) + "&q=" + Uri.EscapeDataString(c.Query("q") ?? string.Empty),
                "nextPageUrl", null,
                "articles", new JArray(found.Select(a => new JObject
                {
                    ["id"] = a.Id,
                    ["articleNumber"] = a.ArticleNumber,
                    ["title"] = a.Title,
                    ["summary"] = a.Summary,
                    ["url"] = Url(a),
                    ["urlName"] = a.UrlName,
                    ["viewCount"] = a.ViewCount.ToString()
                })));
        }

        /// <summary>One article by its id or url name, in the Accept-Language language.</summary>
        private static Reply Content(Call c)
        {
            var id = c["contentId"];
            var article = c.Store.HelpArticles.FirstOrDefault(a => (a.Id == id || a.UrlName == id) && string.Equals(a.Language, Language(c), StringComparison.OrdinalIgnoreCase))
                          ?? throw new ApiException(404, "err_not_found", "0404 No such article: " + id);
            article.ViewCount++;
            c.Server.Say("Help article {0} sent", article.Id);
            return Reply.Wrapped("title", article.Title, "summary", article.Summary, "url", Url(article), "urlName", article.UrlName);
        }

        private static Reply Page(Call c)
        {
            var article = c.Store.HelpArticles.FirstOrDefault(a => a.UrlName == c["urlName"])
                          ?? throw new ApiException(404, "err_not_found", "0404 No such article: " + c["urlName"]);
            return Reply.Html("<html><head><title>" + WebUtility.HtmlEncode(article.Title) + "</title></head><body><h1>"
                + WebUtility.HtmlEncode(article.Title) + "</h1><p>" + WebUtility.HtmlEncode(article.Summary) + "</p></body></html>");
        }
    }
}
