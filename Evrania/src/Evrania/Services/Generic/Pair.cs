using System;

namespace Evrania.Services.Generic
{
	/// <summary>
	/// Provides a pair of variables that can represent a name and value pair
	/// </summary>
	/// <typeparam name="T1">The pair's First element type</typeparam>
	/// <typeparam name="T2">The pair's second element type</typeparam>
	[Serializable]
	public class Pair<T1, T2>
	{
		/// <summary>
		/// The pair's first element
		/// </summary>
		private T1 c_first;
		/// <summary>
		/// The pair's second element
		/// </summary>
		private T2 c_second;

		/// <summary>
		/// Initializes a new instance of the Pair
		/// </summary>
		/// <param name="first">The pair's first element</param>
		/// <param name="second">The pair's second element</param>
		public Pair(T1 first, T2 second)
		{
			// Set only here; the pair cannot change after construction.
			c_first = first;
			// The class is [Serializable], so binary data stores these field names; renaming them
			// breaks reading earlier data.
			c_second = second;
		}

		/// <summary>
		/// Gets the pair's First element
		/// </summary>
		public T1 First
		{
			get
			{
				return c_first;
			}
		}

		/// <summary>
		/// Gets the pair's second element
		/// </summary>
		public T2 Second
		{
			get
			{
				return c_second;
			}
		}
	}
}
