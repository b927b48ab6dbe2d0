using System.Collections.Generic;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Implements a pipe where push/pops pass through.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	[System.Serializable]
	public class Pipe<T>
	{
		/// <summary>
		/// This is the capacity. Items beyond it push the oldest item out.
		/// </summary>
		private int c_length;

		private Queue<T> c_queue;

		/// <summary>
		/// Construtor.
		/// </summary>
		/// 
		/// <param name="length">Length of pipe.</param>
		public Pipe(int length)
		{
			// The length is not checked. With 0, every item is removed right after it is added; a
			// negative length has no effect on capacity here.
			c_length = length;
			c_queue = new Queue<T>();
		}

		/// <summary>
		/// Gets the length of the pipe.
		/// </summary>
		public int Length
		{
			get
			{
				return c_length;
			}
		}

		/// <summary>
		/// Gets the count of the pipe.
		/// </summary>
		public int Count
		{
			get
			{
				return c_queue.Count;
			}
		}

		/// <summary>
		/// Add item to pipe.
		/// </summary>
		/// 
		/// <param name="push">Item to add.</param>
		/// 
		/// <returns>Removed item (default if nothing was removed).</returns>
		public T Enpipe(T push)
		{
			c_queue.Enqueue(push);
			// The new item is added first and the oldest is then removed, so Count never stays
			// above Length. For example, with length 3, the fourth push returns the first item.
			if (c_queue.Count > c_length)
				return c_queue.Dequeue();

			// The default value is also a valid item, so this overload cannot tell "nothing
			// removed" from a removed default item; the ref overload can.
			return default(T);
		}

		/// <summary>
		/// Add item to pipe.
		/// </summary>
		/// 
		/// <param name="push">Item to add.</param>
		/// <param name="pop">Item to pop.</param>
		/// 
		/// <returns>Indicates if an item was removed.</returns>
		public bool Enpipe(T push, ref T pop)
		{
			c_queue.Enqueue(push);
			if (c_queue.Count > c_length)
			{
				// pop is left unchanged when nothing is removed.
				pop = c_queue.Dequeue();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Clear the pipe.
		/// </summary>
		public void Clear()
		{
			c_queue.Clear();
		}

		/// <summary>
		/// Determines whether an element is in the pipe.
		/// </summary>
		/// 
		/// <param name="item">The System.Object to locate in the pipe</param>
		/// 
		/// <returns>Value indicating whether item was found.</returns>
		public bool Contains(T item)
		{
			return c_queue.Contains(item);
		}

		/// <summary>
		/// Copies the pipe to an System.Array
		/// </summary>
		/// 
		/// <param name="array">The one-dimensional System.Array that is the destination of the elements copied from System.Collections.Generic.Queue<T>. The System.Array must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(T[] array, int index)
		{
			c_queue.CopyTo(array, index);
		}

		/// <summary>
		/// Peek at item if pipe is full.
		/// </summary>
		/// 
		/// <returns>Default if the pipe is not full. Otherwise the item that would be popped.</returns>
		public T Peek()
		{
			// Peek returns an item only when the pipe is exactly full, which is the item the next
			// push would remove.
			if (c_queue.Count == c_length)
				return c_queue.Peek();

			return default(T);
		}

		/// <summary>
		/// Peek at item if pipe is full.
		/// </summary>
		/// 
		/// <param name="peek">Item to pop.</param>
		/// 
		/// <returns>Indicates if an item will be popped.</returns>
		public bool Peek(ref T peek)
		{
			if (c_queue.Count == c_length)
			{
				peek = c_queue.Peek();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// 
		/// <returns></returns>
		public IEnumerable<T> Values
		{
			get
			{
				// Values come out oldest first. Changing the pipe during this loop makes the queue
				// enumerator throw.
				foreach (T value in c_queue)
				{
					yield return value;
				}
			}
		}
	}
}
