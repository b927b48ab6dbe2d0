namespace Evrania.Services.Outlook.Ttp.Extensions
{
    /// <summary>
    /// Integer extension methods.
    /// </summary>
    public static class IntegerExtentions
    {
        #region Public Methods

        /// <summary>
        /// Limits the specified number to the specified limit.
        /// </summary>
        /// <param name="number">The number to limit.</param>
        /// <param name="limit">The maximum allowed number.</param>
        /// <returns>The limited number.</returns>
        public static int LimitTo(this int number, int limit)
        {
            return number <= limit ? number : limit;
        }

        #endregion Public Methods
    }
}
