/*
 * Names the kinds of search a user can run or pick from.
 */
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
	public enum SearchCategoryNames
	{
		Recent,
		Saved,
		Advanced,
		SmartSearch,
		SmartTag,
		Quick
	}
}
