using System.Collections.Generic;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Implements IEqualityComparer for objects with key.
	/// </summary>
	/// <typeparam name="TKey">Key type.</typeparam>
	/// <typeparam name="TValue">Object with key</typeparam>
	public class ObjectKeyComparer<TKey, TValue> : IEqualityComparer<TValue> where TValue : class, IHasKey<TKey>
	{
		/// <summary>
		/// The lazy default is not locked, so concurrent first calls may create separate instances;
		/// both behave the same.
		/// </summary>
		private static ObjectKeyComparer<TKey, TValue> _default;

		/// <summary>
		/// Default comparer.
		/// </summary>
		public static ObjectKeyComparer<TKey, TValue> Default
		{
			get
			{
				if (_default == null)
					_default = new ObjectKeyComparer<TKey, TValue>();
				return _default;
			}
		}

		private IEqualityComparer<TKey> _keyComparer;

		/// <summary>
		/// Constructor using default compare for TKey of EqualityComparer{TKey}.Default.
		/// </summary>
		public ObjectKeyComparer() : this(null)
		{
		}

		/// <summary>
		/// Constructor that allows the specification of TKey equality comparer.
		/// </summary>
		/// <param name="keyComparer">Key comparer.</param>
		public ObjectKeyComparer(IEqualityComparer<TKey> keyComparer)
		{
			// Passing null means the key type's default equality is used.
			_keyComparer = keyComparer ?? EqualityComparer<TKey>.Default;
		}

		/// <summary>
		/// Determines whether the specified objects are equal.
		/// </summary>
		/// <param name="x">The first object of type T to compare. </param>
		/// <param name="y">The second object of type T to compare. </param>
		public bool Equals(TValue x, TValue y)
		{
			// Two nulls are equal, and null never equals a non-null object.
			if (x == null)
				return y == null;
			if (y == null)
				return false;
			// Objects with equal keys are equal even when their other data differs.
			return _keyComparer.Equals(x.Key, y.Key);
		}

		/// <summary>
		/// Returns a hash code for the specified object.
		/// </summary>
		/// <param name="obj">The System.Object for which a hash code is to be returned.</param>
		public int GetHashCode(TValue obj)
		{
			// Null hashes to 0, which matches Equals treating two nulls as equal.
			if (obj == null)
				return 0;
			return _keyComparer.GetHashCode(obj.Key);
		}
	}
}
