/*
 * Plain data holder for one search request: a query string, its name and three flags, all set by
 * the constructor but left as public mutable fields.
 */
namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
	public class SearchRequest
	{
		public string Query;
		public string Name;
		public bool Retain;
		public bool IsSearchInFolder;
		public bool IsFirstPage;

		public SearchRequest(string query, string name, bool retain, bool isSearchInFolder, bool isFirstPage)
		{
			Query = query;
			Name = name;
			Retain = retain;
			IsSearchInFolder = isSearchInFolder;
			IsFirstPage = isFirstPage;
		}
	}
}
