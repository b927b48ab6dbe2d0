using System.Collections.ObjectModel;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// A list that keeps each item once: adding an item equal to one already held leaves the list as it is.
    /// </summary>
    public class UniqueList<T> : Collection<T>
    {
        protected override void InsertItem(int index, T item)
        {
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }

        public T[] ToArray()
        {
            var items = new T[Count];
            CopyTo(items, 0);
            return items;
        }
    }
}
