/*
 * Picks templates for items inside a search control's composer in two steps. It first finds the
 * composer category from the data context of the nearest SearchControl above the container. It
 * then maps the item's view model type to the Shell or Outlook variant of the matching template.
 * The template properties are filled in from XAML, one set per category.
 */
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Infrastructure.DataTemplateSelector
{
	public class SearchControlComposerTemplateSelector : System.Windows.Controls.DataTemplateSelector
	{
		public DataTemplate ShellComposerSuggestionsTemplate { get; set; }
		public DataTemplate ShellComposerOptionsTemplate { get; set; }
		public DataTemplate ShellComposerContactAutoCompleteTemplate { get; set; }
		public DataTemplate ShellComposerSearchSuggestionItemTemplate { get; set; }
		public DataTemplate ShellComposerContactSuggestionItemTemplate { get; set; }

		public DataTemplate OutlookComposerSuggestionsTemplate { get; set; }
		public DataTemplate OutlookComposerOptionsTemplate { get; set; }
		public DataTemplate OutlookComposerContactAutoCompleteTemplate { get; set; }
		public DataTemplate OutlookComposerSearchSuggestionItemTemplate { get; set; }
		public DataTemplate OutlookComposerContactSuggestionItemTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var searchControl = TreeHelper.TryFindParent<SearchControl>(container);
			// The null-conditional chain yields null when no SearchControl is found or its data
			// context does not implement ISearchComposerDataViewModel; SelectTemplateInternal then
			// returns null.
			var category = (searchControl?.DataContext as ISearchComposerDataViewModel)?.Category;

			return SelectTemplateInternal(category, item);
		}

		/// <summary>
		/// Any category other than Shell or Outlook also returns null.
		/// </summary>
		private DataTemplate SelectTemplateInternal(SearchComposerCategoryNames? composerCategory, object item)
		{
			if (composerCategory != null)
			{
				switch (composerCategory)
				{
					case SearchComposerCategoryNames.Shell:
						return SelectShellTemplateInternal(item);
					case SearchComposerCategoryNames.Outlook:
						return SelectOutlookTemplateInternal(item);
				}
			}
            return null;
		}

		/// <summary>
		/// Type checks run in order and the first match wins; an item of none of the five types
		/// gets null.
		/// </summary>
		private DataTemplate SelectShellTemplateInternal(object item)
		{
			DataTemplate template = null;

			if (item is SearchSuggestionsDataViewModel)
			{
				template = ShellComposerSuggestionsTemplate;
			}
			else if (item is SearchOptionsDataViewModel)
			{
				template = ShellComposerOptionsTemplate;
			}
			else if (item is SearchSuggestionItemViewModel)
			{
				template = ShellComposerSearchSuggestionItemTemplate;
			}
			else if (item is ContactSuggestionItemViewModel)
			{
				template = ShellComposerContactSuggestionItemTemplate;
			}
			else if (item is ContactSuggestionsDataViewModel)
			{
				template = ShellComposerContactAutoCompleteTemplate;
			}

			return template;
		}

		/// <summary>
		/// Uses the same type checks in the same order as the Shell variant, mapped to the Outlook
		/// templates.
		/// </summary>
		private DataTemplate SelectOutlookTemplateInternal(object item)
		{
			DataTemplate template = null;

			if (item is SearchSuggestionsDataViewModel)
			{
				template = OutlookComposerSuggestionsTemplate;
			}
			else if (item is SearchOptionsDataViewModel)
			{
				template = OutlookComposerOptionsTemplate;
			}
			else if (item is SearchSuggestionItemViewModel)
			{
				template = OutlookComposerSearchSuggestionItemTemplate;
			}
			else if (item is ContactSuggestionItemViewModel)
			{
				template = OutlookComposerContactSuggestionItemTemplate;
			}
			else if (item is ContactSuggestionsDataViewModel)
			{
				template = OutlookComposerContactAutoCompleteTemplate;
			}

			return template;
		}
	}
}
