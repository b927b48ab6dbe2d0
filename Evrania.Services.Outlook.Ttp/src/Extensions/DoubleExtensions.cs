namespace Evrania.Services.Outlook.Ttp.Extensions
{
    using System;

    /// <summary>
    /// Double extension methods.
    /// </summary>
    public static class DoubleExtensions
    {
        #region Public Methods

        /// <summary>
        /// Limits the specified number to the specified limit.
        /// </summary>
        /// <param name="number">The number to limit.</param>
        /// <param name="limit">The maximum allowed number.</param>
        /// <returns>The limited number.</returns>
        public static double LimitTo(this double number, double limit)
        {
            // Caps from above only: 7.5 limited to 5 gives 5, and -3.0 gives -3. NaN compares
            // false, so it is returned unchanged.
            return number > limit ? limit : number;
        }

        #endregion Public Methods
    }
}
