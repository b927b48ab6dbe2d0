/*
 * Tells apart a shell-side and an Outlook-side search composer.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
	public enum SearchComposerCategoryNames
	{
		Shell,
		Outlook
	}
}
