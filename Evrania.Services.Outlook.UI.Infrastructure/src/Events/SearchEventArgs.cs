using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
	/// <summary>
	/// Provides data for cancelable search events.
	/// </summary>
	public class SearchEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the SearchEventArgs class.
		/// </summary>
		public SearchEventArgs()
		{
		}

		/// <summary>
		/// Sets only the new query; OldQuery stays null until assigned.
		/// </summary>
		public SearchEventArgs(IQuery query, SearchCategoryNames category)
		{
			NewQuery = query;
			Category = category;
		}

		public IQuery OldQuery { get; set; }
		public IQuery NewQuery { get; set; }
		public SearchCategoryNames Category { get; set; }
	}
}
