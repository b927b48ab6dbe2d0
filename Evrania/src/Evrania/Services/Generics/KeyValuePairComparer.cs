using System.Collections.Generic;

namespace Evrania.Services.Generics
{
	/// <summary>
	/// Implements IEqualityComparer for key value pairs.
	/// </summary>
	/// <typeparam name="TKey">Key type.</typeparam>
	/// <typeparam name="TValue">Value type.</typeparam>
	public class KeyValuePairComparer<TKey, TValue> : IEqualityComparer<KeyValuePair<TKey, TValue>>
	{
		/// <summary>
		/// The lazy default is not locked, so two threads may each create one; both behave the
		/// same.
		/// </summary>
		private static KeyValuePairComparer<TKey, TValue> _default;

		/// <summary>
		/// Default comparer.
		/// </summary>
		public static KeyValuePairComparer<TKey, TValue> Default
		{
			get
			{
				if (_default == null)
					_default = new KeyValuePairComparer<TKey, TValue>();
				return _default;
			}
		}

		private IEqualityComparer<TKey> _keyComparer;

		/// <summary>
		/// Constructor using default compare for TKey of EqualityComparer{TKey}.Default.
		/// </summary>
		public KeyValuePairComparer()
			: this(null)
		{
		}

		/// <summary>
		/// Constructor that allows the specification of TKey equality comparer.
		/// </summary>
		/// <param name="keyComparer">Key comparer.</param>
		public KeyValuePairComparer(IEqualityComparer<TKey> keyComparer)
		{
			// Passing null means the key type's default equality is used.
			_keyComparer = keyComparer ?? EqualityComparer<TKey>.Default;
		}

		/// <summary>
		/// Determines whether the specified objects are equal.
		/// </summary>
		/// <param name="x">The first object of type T to compare. </param>
		/// <param name="y">The second object of type T to compare. </param>
		public bool Equals(KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y)
		{
			// Only keys are compared, and values are ignored. For example, (1,"a") equals (1,"b"),
			// so in a set the second pair counts as a duplicate.
			return _keyComparer.Equals(x.Key, y.Key);
		}

		/// <summary>
		/// Returns a hash code for the specified object.
		/// </summary>
		/// <param name="obj">The System.Object for which a hash code is to be returned.</param>
		public int GetHashCode(KeyValuePair<TKey, TValue> obj)
		{
			// The hash uses the key only, which matches Equals.
			return _keyComparer.GetHashCode(obj.Key);
		}
	}
}
