using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveFolders
{
    /// <summary>
    /// Sent under the contract name sortBy, and each member is written as its EnumMember string
    /// rather than as a number.
    /// </summary>
    [DataContract(Name = "sortBy")]
    public enum ArchiveFoldersMessageSortField
    {
        // skipping 0 because this has a special meaning in the web app. Keeping the values in sync with web
        // for python developer sanity.

        /// <summary>
        /// Sort by date oldest to newest.
        /// </summary>
        [EnumMember(Value = "DATE_ASC")]
        DATE_ASC = 1,

        /// <summary>
        /// Sort by date newest to oldest.
        /// </summary>
        [EnumMember(Value = "DATE_DESC")]
        DATE_DESC,

        /// <summary>
        /// Sort by subject alphabetically.
        /// </summary>
        [EnumMember(Value = "SUBJECT_ASC")]
        SUBJECT_ASC,

        /// <summary>
        /// Sort by subject inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "SUBJECT_DESC")]
        SUBJECT_DESC,

        /// <summary>
        /// Sort by relevance. Only supported by smart search display. 
        /// For non-smart search display this defaults to newest first (date desc).
        /// </summary>
        [EnumMember(Value = "RELEVANCE")]
        RELEVANCE,

        /// <summary>
        /// Sort by address alphabetically.
        /// </summary>
        [EnumMember(Value = "FROM_ADDRESS_ASC")]
        FROM_ADDRESS_ASC,

        /// <summary>
        /// Sort by address inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "FROM_ADDRESS_DESC")]
        FROM_ADDRESS_DESC,

        /// <summary>
        /// Sort by name alphabetically.
        /// </summary>
        [EnumMember(Value = "FROM_NAME_ASC")]
        FROM_NAME_ASC,

        /// <summary>
        /// Sort by name inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "FROM_NAME_DESC")]
        FROM_NAME_DESC,

        /// <summary>
        /// Sort by recipients alphabetically.
        /// </summary>
        [EnumMember(Value = "TO_ASC")]
        TO_ASC,

        /// <summary>
        /// Sort by recipients inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "TO_DESC")]
        TO_DESC,

        /// <summary>
        /// Sort by size in MB asc.
        /// </summary>
        [EnumMember(Value = "SIZE_ASC")]
        SIZE_ASC,

        /// <summary>
        /// Sort by size in MB desc.
        /// </summary>
        [EnumMember(Value = "SIZE_DESC")]
        SIZE_DESC,

        /// <summary>
        /// Sort by type alphabetically.
        /// </summary>
        [EnumMember(Value = "TYPE_ASC")]
        TYPE_ASC,

        /// <summary>
        /// Sort by type inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "TYPE_DESC")]
        TYPE_DESC,

        /// <summary>
        /// Sort by sensitivity alphabetically.
        /// </summary>
        [EnumMember(Value = "SENSITIVITY_ASC")]
        SENSITIVITY_ASC,

        /// <summary>
        /// Sort by sensitivity inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "SENSITIVITY_DESC")]
        SENSITIVITY_DESC,

        /// <summary>
        /// Sort by read asc - read, unread.
        /// </summary>
        [EnumMember(Value = "READ_ASC")]
        READ_ASC,

        /// <summary>
        /// Sort by read desc - unread,read.
        /// </summary>
        [EnumMember(Value = "READ_DESC")]
        READ_DESC,

        /// <summary>
        /// Sort by importance asc - Normal, low, high.
        /// </summary>
        [EnumMember(Value = "IMPORTANCE_ASC")]
        IMPORTANCE_ASC,

        /// <summary>
        /// Sort by importance desc - High, low, normal.
        /// </summary>
        [EnumMember(Value = "IMPORTANCE_DESC")]
        IMPORTANCE_DESC,

        /// <summary>
        /// Sort by flag status alphabetically.
        /// </summary>
        [EnumMember(Value = "FLAGSTATUS_ASC")]
        FLAGSTATUS_ASC,

        /// <summary>
        /// Sort by flag status inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "FLAGSTATUS_DESC")]
        FLAGSTATUS_DESC,

        /// <summary>
        /// Sort by flag mark alphabetically.
        /// </summary>
        [EnumMember(Value = "FLAGMARK_ASC")]
        FLAGMARK_ASC,

        /// <summary>
        /// Sort by flag mark inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "FLAGMARK_DESC")]
        FLAGMARK_DESC,

        /// <summary>
        /// Sort by categories alphabetically.
        /// </summary>
        [EnumMember(Value = "CATEGORIES_ASC")]
        CATEGORIES_ASC,

        /// <summary>
        /// Sort by categories inverse alphabetically.
        /// </summary>
        [EnumMember(Value = "CATEGORIES_DESC")]
        CATEGORIES_DESC,

        /// <summary>
        /// Sort by number of attachments asc.
        /// </summary>
        [EnumMember(Value = "ATTACHMENTS_ASC")]
        ATTACHMENTS_ASC,

        /// <summary>
        /// Sort by number of attachments desc.
        /// </summary>
        [EnumMember(Value = "ATTACHMENTS_DESC")]
        ATTACHMENTS_DESC,

        // Names the callers in the other parts use; "A = B" names the existing value B.
        [EnumMember(Value = "SEND_DATE_ASC")]
        SendDateAscending,

        [EnumMember(Value = "SEND_DATE_DESC")]
        SendDateDescending,

        [EnumMember(Value = "RECEIVED_DATE")]
        ReceivedDate,

        [EnumMember(Value = "SENT_DATE")]
        SentDate,

        ReceivedDateAscending = DATE_ASC,
        ReceivedDateDescending = DATE_DESC,
        SubjectAscending = SUBJECT_ASC,
        SubjectDescending = SUBJECT_DESC,
        FromEmailAscending = FROM_ADDRESS_ASC,
        FromEmailDescending = FROM_ADDRESS_DESC,
        SizeAscending = SIZE_ASC,
        SizeDescending = SIZE_DESC
    }
}
