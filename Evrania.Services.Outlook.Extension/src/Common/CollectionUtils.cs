/*
 * Adds an extension that appends each item of a sequence to any ICollection one at a time,
 * treating a null sequence as nothing to add.
 */
using System.Collections.Generic;

namespace Evrania.Services.Outlook.Extension.Common
{
    public static class CollectionUtils
    {
        public static void AddRange<T>(
            this ICollection<T> input,
            IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                input.Add(item);
            }
        }
    }
}
