namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    /// <summary>
    /// Contains message direction types.
    /// </summary>
    public enum SendDirection
    {
        /// <summary>
        /// Instructs to search from direction.
        /// </summary>
        From,

        /// <summary>
        /// Instructs to search to direction.
        /// </summary>
        To,

        /// <summary>
        /// Instructs to search with direction.
        /// </summary>
        With,

        Any = With,

        Outbound = From,

        ToMe = From,

        // The direction 022's context menu gives a selected mail: None for received mail (its sender), Outgoing for sent
        // mail (its recipients).
        None = From,

        Outgoing = To,
    }
}
