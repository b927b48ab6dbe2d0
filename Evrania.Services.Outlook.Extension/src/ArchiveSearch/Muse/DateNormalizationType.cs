namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Contains available date normalization types.
    /// </summary>
    public enum DateNormalizationType
    {
        /// <summary>
        /// Instructs to do not normalize dates.
        /// </summary>
        None,

        /// <summary>
        /// Instructs to normalize dates by time.
        /// </summary>
        Up,

        /// <summary>
        /// Instructs to normalize dates by midnight.
        /// </summary>
        Down,

        StartOfDay = Down,

        BeginningOfDay = Down,

        EndOfDay = Up,
    }
}
