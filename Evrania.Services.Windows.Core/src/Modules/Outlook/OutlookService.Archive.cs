namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System.Collections.Generic;
    using System.Linq;

    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

    using MailAddress = Evrania.Services.Windows.Interfaces.Data.MailAddress;

    /// <summary>
    /// Archive search, saved searches, contacts, archive folders and favourites.
    /// </summary>
    internal partial class OutlookService
    {
        #region Archive search

        public QueryResult Search(string query, string name, NextPageMetadata nextPageMetadata, bool saveAsRecent)
        {
            return _archiveSearch.Search(query, name, nextPageMetadata, saveAsRecent);
        }

        public QueryResult SearchSecureMessages(string query, string name, NextPageMetadata nextPageMetadata)
        {
            return _archiveSearch.SearchSecureMessages(query, name, nextPageMetadata);
        }

        public RetainedQuery[] GetSavedSearches(RetainType type)
        {
            var searches = _archiveSearch.GetSavedSearces(type);
            return searches == null ? null : searches.ToArray();
        }

        public RetainedQuery AddSavedSearch(RetainType retainType, string name, string query)
        {
            return _archiveSearch.SaveSearch(retainType, name, query);
        }

        public void DeleteSavedSearch(string id)
        {
            _archiveSearch.DeleteSavedSearch(id);
        }

        public void DeleteAllSavedSearches(RetainType type)
        {
            _archiveSearch.DeleteAllSavedSearches(type);
        }

        #endregion

        #region Contacts

        public MailAddress[] GetRecentContacts()
        {
            var contacts = _archiveSearch.GetRecentContacts();
            return contacts == null ? null : contacts.ToArray();
        }

        public IEnumerable<MailAddress> GetContacts(ContactQuery contactQuery)
        {
            var contacts = _msoService.GetContacts(contactQuery);
            return contacts == null ? null : contacts.ToList();
        }

        #endregion

        #region Archive folders and favourites

        public ArchiveFoldersFolderResult GetCompleteFolderTree(string user, bool archive)
        {
            return _msoService.GetCompleteFolderTree(user, archive);
        }

        public ArchiveFoldersFolderResult GetArchiveFolders_Folders(string emailAddress, bool archive, string parentId, long depth)
        {
            return _msoService.GetArchiveFolders_Folders(emailAddress, archive, parentId, depth);
        }

        public ArchiveFoldersMessageResult GetArchiveFoldersMessages(string emailAddress, bool archive, string parentId, long offset, long count, ArchiveFoldersMessageSortField sortField)
        {
            return _msoService.GetArchiveFoldersMessages(emailAddress, archive, parentId, offset, count, sortField);
        }

        public void AddArchiveFoldersFavourite(string emailAddress, string folderPath, string favouriteName)
        {
            _persistence.AddArchiveFoldersFavourite(SessionId, emailAddress, folderPath, favouriteName);
        }

        public ArchiveFoldersFavouriteResult GetArchiveFoldersFavourites(string emailAddress)
        {
            return new ArchiveFoldersFavouriteResult(_persistence.GetArchiveFoldersFavourites(SessionId, emailAddress));
        }

        public void DeleteArchiveFoldersFavourite(string mailbox, string folderPath)
        {
            _persistence.DeleteArchiveFoldersFavourite(SessionId, mailbox, folderPath);
        }

        public void DeleteAllArchiveFoldersFavourite(string mailbox)
        {
            _persistence.DeleteAllArchiveFoldersFavourite(SessionId, mailbox);
        }

        #endregion
    }
}
