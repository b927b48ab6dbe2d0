/*
 * An ObservableCollection that trims itself back to a maximum count after each insertion, by
 * dropping its last item.
 */
using System.Collections.ObjectModel;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public class FixedSizeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly int _maximumSize;

        protected FixedSizeObservableCollection()
        {
        }

        public FixedSizeObservableCollection(int maximumSize)
        {
            _maximumSize = maximumSize;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            
            // RemoveAt goes through RemoveItem, not InsertItem, so this does not recurse. Example:
            // maximum 3, inserting x at index 0 into [a,b,c] gives [x,a,b,c] and removes c; an Add
            // at the end removes the item just added.
            if (Count > _maximumSize)
            {
                RemoveAt(Count - 1);
            }
        }
    }
}
