using System;
using System.Collections.ObjectModel;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// Class ObservableCollectionExtensions. Some of the extension methods for <see cref="ObservableCollection{T}"/>.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Removes all.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="condition">The condition.</param>
        public static void RemoveAll<T>(this ObservableCollection<T> collection, Func<T, bool> condition)
        {
            // Walks from the end so RemoveAt does not shift the items still to be checked; a
            // forward loop would skip the item after each removal.
            for (var i = collection.Count - 1; i >= 0; i--)
                if (condition(collection[i]))
                    collection.RemoveAt(i);
        }
    }
}
