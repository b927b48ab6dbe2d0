namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Defines search query validator.
    /// </summary>
    public interface IQueryValidator
    {
        /// <summary>
        /// Gets a value indicating whether this query is valid.
        /// </summary>
        /// <returns>
        /// True or false.
        /// </returns>
        bool IsValid { get; }
    }
}
