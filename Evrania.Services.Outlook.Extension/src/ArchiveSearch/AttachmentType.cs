namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    /// <summary>
    /// Contains search attachment types.
    /// </summary>
    public enum AttachmentType
    {
        /// <summary>
        /// Instructs to search messages with documents.
        /// </summary>
        Documents,

        /// <summary>
        /// Instructs to search messages with spreadsheets.
        /// </summary>
        Spreadsheets,

        /// <summary>
        /// Instructs to search messages with presentations.
        /// </summary>
        Presentations,

        /// <summary>
        /// Instructs to search messages with text documents.
        /// </summary>
        Text,

        /// <summary>
        /// Instructs to search messages with images.
        /// </summary>
        Images,

        /// <summary>
        /// Instructs to search messages with media files.
        /// </summary>
        Media,

        /// <summary>
        /// Instructs to search messages with archives.
        /// </summary>
        Zips,

        /// <summary>
        /// Instructs to search messages with extended types.
        /// </summary>
        Extended,

        /// <summary>
        /// Instructs to search messages with any attachment.
        /// </summary>
        Any,
    }
}
