namespace Evrania.Logging.Model
{
    /// <summary>
    ///     file system attributes
    /// </summary>
    public enum FileAgePolicy
    {
        /// <summary>
        ///     last access time
        /// </summary>
        LastAccessTime,

        /// <summary>
        ///     last write time
        /// </summary>
        WriteTime,

        /// <summary>
        ///     creation time
        /// </summary>
        CreationTime,
    }
}
