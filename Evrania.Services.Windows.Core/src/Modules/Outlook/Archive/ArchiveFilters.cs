/*
 * Filters two kinds of mailbox data for display. ApplyFavouritesLegacyFilter finds archive folder
 * favourites in the old form with IsLegacyFavourite and rewrites them into the current name and
 * path form through ConvertArchiveFolderFavouriteFromLegacy, keeping current ones unchanged.
 * ApplyUserContactsFilter matches contacts against a search text and drops any whose display name
 * contains image, link or iframe markup, as found by HtmlContainsImages. It returns the matches in
 * three ranked, ordered groups. Both are static and share only the fixed regex pattern list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Archive
{
    public class ArchiveFilters
    {
        private static readonly ILog Log = LogFactory.GetLogger(typeof(ArchiveFilters));

        /// <summary>
        /// Patterns for an img tag with a src attribute, an href assignment followed later by a
        /// closing bracket, and an iframe with a src attribute; HtmlContainsImages treats any match
        /// as markup.
        /// </summary>
        private static readonly string[] RegexExcludeTermsList =
        {
            @"<img\s[^>]*?src\s*=\s*['\""]([^'\""]*?)['\""][^>]*?>",
            @"href\s*=\s*.*>",
            @"iframe\s[^>]*?src\s*=\s*['\""]([^'\""]*?)['\""][^>]*?>"
        };
        
        /// <summary>
        /// Legacy favourites are kept only when their folder path begins with emailAddress,
        /// compared ignoring case, and are then converted; legacy ones for other mailboxes are
        /// dropped, and non-legacy ones pass through as they are. Any exception during the pass
        /// makes the method return null instead of a partial result.
        /// </summary>
        public static ArchiveFoldersFavouriteResult ApplyFavouritesLegacyFilter(ArchiveFoldersFavouriteResult folderResult, string emailAddress)
        {
            var areaList = new List<ArchiveFoldersFavourite>();
            var legacyFavourites = folderResult.Favourites.ToList();

            try
            {
                foreach (var item in legacyFavourites)
                {
                    if (IsLegacyFavourite(item))
                    {
                        if (item.FolderPath.StartsWith(emailAddress, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var newItem = ConvertArchiveFolderFavouriteFromLegacy(item, emailAddress);

                            // The converted path is checked against the paths of the input list,
                            // compared ordinally, so a legacy favourite whose converted form
                            // already exists as a favourite is not added a second time.
                            var duplicate = legacyFavourites.Any(favourite => string.Compare(favourite.FolderPath, newItem.FolderPath, StringComparison.Ordinal) == 0);
                            if (!duplicate)
                            {
                                areaList.Add(newItem);
                            }
                        }
                    }
                    else
                    {
                        areaList.Add(item);
                    }
                }

            }
            catch (Exception e)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("{0}: Unable to convert 6.3 legacy favourite item to version 7: {1}", "DATA", e.Message);
                }

                return null;
            }

            return new ArchiveFoldersFavouriteResult(areaList);
        }

        /// <summary>
        /// Returns null for a null list, and every contact ordered by display name when the query
        /// or its search text is null or blank.
        /// </summary>
        public static IEnumerable<MailAddress> ApplyUserContactsFilter(IEnumerable<MailAddress> apiList, ContactQuery contactQuery)
        {
            if (apiList == null)
            {
                return null;
            }

            var allContactsList = apiList.ToList();

            if (string.IsNullOrWhiteSpace(contactQuery?.SearchText))
            {
                var userContactsListOrderedAllFields = allContactsList
                    .OrderBy(address => address.DisplayName);
                return userContactsListOrderedAllFields;
            }

            var displayNameContactsList = new List<MailAddress>();
            var emailAddressContactsList = new List<MailAddress>();
            var excludedContactsList = new List<MailAddress>();

            // The search text and each display name or address are lowercased with the invariant
            // culture, so matching ignores case while Contains itself compares ordinally.
            var searchText = contactQuery.SearchText.ToLowerInvariant();

            foreach (var contact in allContactsList)
            {
                var displayName = contact.DisplayName;

                if (!string.IsNullOrWhiteSpace(displayName))
                {
                    displayName = displayName.ToLowerInvariant();

                    // The skip happens before the address test, so such a contact cannot be found
                    // by its address either.
                    if (HtmlContainsImages(displayName))
                    {
                        // Exclude the contact from all searches, idea here is we need to stop folks embedding images into displayname's to make it pretty in Outlook
                        // which has the unintended consequence that it blows up using anything that doesn't support html code embedding (i.e. us!)
                        continue;
                    }

                    // The search for anything with spaces basically, ie: if search text found in the parts of the display name, pull back based on first name, surname etc
                    var displayNameSplit = displayName.Split(' ');
                    var matchFound = false;

                    // Example with search text "ann": "Ann Lee" splits into "ann" and "lee" and
                    // lands in the name-part list, while "Joanne" is one word and falls through to
                    // the full-name test below. A contact is added once per matching part, and the
                    // Union at the end removes those repeats.
                    if (displayNameSplit.Length > 1)
                    {
                        foreach (var namePart in displayNameSplit)
                        {
                            if (namePart.Contains(searchText))
                            {
                                displayNameContactsList.Add(contact);
                                matchFound = true;
                            }
                        }
                    }

                    // A search spanning a space, such as "ann lee", matches no single part but
                    // does match the whole name, so it is gathered here into the lowest-ranked
                    // group.
                    if (matchFound == false)
                    {
                        // Search full name for searchtext, this will usually match anything ordered by first name surname
                        if (displayName.Contains(searchText))
                        {
                            excludedContactsList.Add(contact);
                        }
                    }
                }

                // Address matching runs whether the display name matched, missed or was blank, so
                // one contact can appear in several lists.
                var address = contact.Address;

                if (!string.IsNullOrWhiteSpace(address) && address.ToLowerInvariant().Contains(searchText))
                {
                    emailAddressContactsList.Add(contact);
                }
            }

            var displayNameOrderedNameSearch = displayNameContactsList
                .OrderBy(mailAddress => mailAddress.DisplayName);

            var displayNameSearchByEmailAddress = emailAddressContactsList
                .OrderBy(mailAddress => mailAddress.Address);

            var displayNameSearchSearch = excludedContactsList
                .OrderBy(mailAddress => mailAddress.DisplayName);

            // Union keeps the first occurrence of each contact by its equality. The result lists
            // name-part matches by display name, then address matches by address, then full-name
            // matches, with each contact at its highest-ranked position.
            return displayNameOrderedNameSearch.Union(displayNameSearchByEmailAddress).Union(displayNameSearchSearch).ToList();
        }

        private static bool HtmlContainsImages(string htmlSource)
        {
            foreach (var opt in RegexExcludeTermsList)
            {
                var option = opt;

                // Returns at the first pattern that matches; the caller passes an already
                // lowercased name, and IgnoreCase keeps the patterns case-blind for any other
                // input.
                var match = Regex.Match(htmlSource, option, RegexOptions.IgnoreCase | RegexOptions.Multiline);

                if (match.Success)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsLegacyFavourite(ArchiveFoldersFavourite item)
        {
            // a legacy favourite name contains a hyphen, so check for one first
            if (!item.Name.Contains('-'))
            {
                return false;
            }

            // a legacy favourite name is separated from the path so we need to return the trimmed value for checking against the path
            var name = item.Name.Split('-')[0].Trim();

            // Example: the name "Sales - Inbox" gives "Sales", and a path "Sales\Inbox\Q1" starts
            // with it, so the item counts as legacy.
            return item.FolderPath.StartsWith(name, StringComparison.InvariantCultureIgnoreCase);
        }

        private static ArchiveFoldersFavourite ConvertArchiveFolderFavouriteFromLegacy(ArchiveFoldersFavourite item, string emailAddress)
        {
            var newfolder = new ArchiveFoldersFavourite();
            newfolder.Mailbox = emailAddress;
            newfolder.Created = item.Created;
            // Only the text between the first and second hyphen is kept: "Sales - Inbox" gives
            // "Inbox", and "A - B - C" gives "B".
            newfolder.Name = item.Name.Split('-')[1].Trim();

            // the legacy path starts with the mailbox, so drop everything up to the first backslash
            var index = item.FolderPath.IndexOf(@"\", StringComparison.Ordinal);

            // With no backslash, or one at the very start, FolderPath keeps whatever the new
            // object sets it to. Example: "Sales\Inbox\Q1" becomes "Inbox>Q1".
            if (index > 0)
            {
                var newPath = item.FolderPath.Substring(index + 1);
                newfolder.FolderPath = newPath.Replace(@"\", ">");
            }

            return newfolder;
        }
    }
}
