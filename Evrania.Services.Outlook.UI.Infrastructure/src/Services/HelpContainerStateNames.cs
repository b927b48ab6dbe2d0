/*
 * States of the help search view, from empty input through searching to results or none.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
	public enum HelpContainerStateNames
	{
		NoSearchText,
		Searching,
		SearchItemsReturned,
		NoSearchItemsReturned
	}
}
