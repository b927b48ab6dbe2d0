/*
 * Null-tolerant array helpers: disposing elements, searching by value, and turning sequences into
 * arrays with optional per-item conversion. The ToArray overloads pass work to one another by
 * testing the runtime type, from IEnumerable to ICollection to List. Counted sources are copied
 * into a presized buffer, and a null source yields null rather than an exception. Conversion goes
 * through Copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evrania.Services.Common
{
	public static class ArrayUtils
	{
		/// <summary>
		/// Each element is tested for IDisposable at run time, so object arrays with mixed contents
		/// work. Null and non-disposable elements are skipped, a null array does nothing, and the
		/// array keeps its references.
		/// </summary>
		public static void Dispose(Array array)
		{
			if (array != null)
			{
				for (int i = 0, n = array.Length; i < n; ++i)
				{
					var value = array.GetValue(i) as IDisposable;

					if (value != null)
					{
						value.Dispose();
					}
				}
			}
		}

		public static void Dispose<T>(T [] array) where T: IDisposable
		{
			if (array != null)
			{
				for (int i = 0, n = array.Length; i < n; ++i)
				{
					var item = array[i];

					if (item != null)
					{
						item.Dispose();
					}
				}
			}
		}

		public static bool ContainsValue<T>(T [] array, T value)
		{
			if (array != null)
			{
				// The default comparer uses IEquatable<T> when T implements it and accepts nulls,
				// so a null value matches a null slot.
				EqualityComparer<T> equalityComparer = EqualityComparer<T>.Default;
				for (int i = 0, n = array.Length; i < n; ++i)
				{
					if (equalityComparer.Equals(array[i], value))
					{
						return true;
					}
				}
			}

			return false;
		}

		public static TTarget [] ToArray<TSource, TTarget>(IEnumerable items, Converter<TSource, TTarget> conversion)
		{
			return ToArray(new Generic.CastEnumerator<TSource>(items), conversion);
		}

		public static TTarget [] ToArray<TSource, TTarget>(IEnumerable<TSource> items, Converter<TSource, TTarget> conversion)
		{
			if (items == null)
			{
				return null;
			}

			// Collections report their count, so they take the presized overload. Other sequences
			// are first buffered in a growing list.
			var collection = items as ICollection<TSource>;
			if (collection != null)
			{
				return ToArray(collection, conversion);
			}

			List<TTarget> list = new List<TTarget>();

			Copy(items, list, conversion);

			return ToArray(list);
		}

		public static TTarget [] ToArray<TSource, TTarget>(ICollection<TSource> collection, Converter<TSource, TTarget> conversion)
		{
			if (collection == null)
			{
				return null;
			}

			if (collection.Count > 0)
			{
				List<TTarget> list = new List<TTarget>(collection.Count);

				Copy(collection, list, conversion);

				return list.ToArray();			
			}
			else
			{
				return GenericConst<TTarget>.EmptyArray;
			}
		}

		public static T [] ToArray<T>(IEnumerable<T> items)
		{
			if (items == null)
			{
				return null;
			}

			var arr = items as T[];

			if (arr != null)
			{
				// An array input comes back as the same instance, not a copy, so later changes to
				// the result also show in the caller's array.
				return arr;
			}

			var collection = items as ICollection<T>;

			if (collection != null)
			{
				return ToArray(collection);
			}

			var list = new List<T>();
			foreach (var item in items)
			{
				list.Add(item);
			}

			return ToArray(list);
		}

		public static T [] ToArray<T>(ICollection<T> collection)
		{			
			if (collection == null)
			{
				return null;
			}

			// A List<T> goes to its own overload. Other collections are copied with CopyTo into an
			// array of exactly Count elements.
			var list = collection as List<T>;

			if (list != null)
			{
				return ToArray(list);
			}


			if (collection.Count > 0)
			{
				T [] result = new T[collection.Count];

				collection.CopyTo(result, 0);

				return result;
			}
			else
			{
				return GenericConst<T>.EmptyArray;
			}
		}

		public static T [] ToArray<T>(List<T> list)
		{
			if (list == null)
			{
				return null;
			}

			if (list.Count > 0)
			{
				return list.ToArray();
			}
			else
			{
				return GenericConst<T>.EmptyArray;
			}
		}

		public static void Copy<TSource, TTarget>(IEnumerable<TSource> source, ICollection<TTarget> target, Converter<TSource, TTarget> conversion)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			if (source != null)
			{
				// Without a converter, each item goes through GenericUtils.Cast<TSource, TTarget>.
				// Items are appended, so whatever target already holds stays.
				if (conversion == null)
				{
					conversion = GenericUtils.Cast<TSource, TTarget>;
				}

				foreach (var item in source)
				{
					target.Add(conversion(item));
				}
			}
		}
	}
}
