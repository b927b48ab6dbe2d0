namespace Evrania.Services.Outlook.Ttp.Extensions
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// String array extension methods.
    /// </summary>
    public static class ArrayExtensions
    {
        #region Public Methods

        /// <summary>
        /// Retrieves the first index of the row in the two dimension array where the X dimension matches the specified text.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="x">The X dimension.</param>
        /// <param name="text">The text.</param>
        /// <returns>The index where the text was found, otherwise -1.</returns>
        public static int FindIndexInDimensionX(this string[,] array, int x, string text)
        {
            // A null text never matches.
            if (text == null)
            {
                return -1;
            }

            // GetLength(0) is the row count. x picks the column read in each row and must be below
            // GetLength(1), or the read throws IndexOutOfRangeException.
            int lenRow = array.GetLength(0);
            string textLower = text.ToLowerInvariant();

            for (int indexRow = 0; indexRow < lenRow; indexRow++)
            {
                // Whole-value match that ignores case, and the first matching row wins. Rows
                // {"a","X"} and {"b","x"} with x = 1 and text "x" return 0.
                int result = string.Compare(array[indexRow, x], textLower, StringComparison.OrdinalIgnoreCase);
                if (result == 0)
                {
                    return indexRow;
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks whether the specified two dimension array contains an array element in its X dimension containing the specified text.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="x">The X dimension.</param>
        /// <param name="text">The text.</param>
        /// <returns>True if the element in the arrays X dimension contains the specified text.</returns>
        public static bool ContainsInDimensionX(this string[,] array, int x, string text)
        {
            // A null text never matches.
            if (text == null)
            {
                return false;
            }

            int lenRow = array.GetLength(0);
            string textLower = text.ToLowerInvariant();

            for (int indexRow = 0; indexRow < lenRow; indexRow++)
            {
                if (array[indexRow, x].ToLowerInvariant().Contains(textLower))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets all elements in the two dimension array where the X dimension value meets the predicate condition supplied.
        /// </summary>
        /// <param name="array">The two dimension array to search.</param>
        /// <param name="x">The index in the X dimension to check.</param>
        /// <param name="condition">The condition to check for.</param>
        /// <returns>A collection of matching values.</returns>
        public static IEnumerable<string> GetDimensionX(this string[,] array, int x, Predicate<string> condition = null)
        {
            int lenRow = array.GetLength(0);
            // Capacity is preset to the row count, the most that can match. A null condition
            // returns every value in the column, nulls included.
            var matchingValues = new List<string>(lenRow);

            for (int indexRow = 0; indexRow < lenRow; indexRow++)
            {
                string value = array[indexRow, x];
                if (condition != null && !condition(value))
                {
                    continue;
                }

                matchingValues.Add(array[indexRow, x]);
            }

            return matchingValues;
        }

        #endregion Public Methods
    }
}
