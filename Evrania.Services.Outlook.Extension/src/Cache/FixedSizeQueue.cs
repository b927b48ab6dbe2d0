using System.Collections.Generic;

namespace Evrania.Services.Outlook.Extension.Cache
{
    /// <summary>
    /// A queue with a fixed size. When it is full, the head of the queue is removed.
    /// </summary>
    /// <typeparam name="T">The type of each item contained within the queue.</typeparam>
    public class FixedSizeQueue<T> : Queue<T>
    {
        /// <summary>
        /// The underlying size of this queue.
        /// </summary>
        private int _size = -1;

        /// <summary>
        /// Gets or sets the queue size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedSizeQueue{T}"/> class.
        /// </summary>
        /// <param name="limit">The fixed size of this queue.</param>
        public FixedSizeQueue(int limit) : base(limit)
        {
            this.Size = limit;
        }

        /// <summary>
        /// Adds the element given to the queue.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public new void Enqueue(T item)
        {
            // When the queue is full, the oldest item is removed first, so Count never exceeds
            // Size. A Size change takes effect only on the next Enqueue.
            if (this.Count >= this.Size)
            {
                this.Dequeue();
            }

            base.Enqueue(item);
        }
    }
}
