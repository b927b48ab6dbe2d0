/*
 * Caches constants per type argument T: whether T is a reference type, its default, and one shared
 * empty array that also serves as the empty sequence.
 */
using System.Collections.Generic;
using Evrania.Services.Generic;

namespace Evrania.Services.Common
{
    public static class GenericConst<T>
    {
        public static readonly bool IsReferenceType = !typeof (T).IsValueType;
        public static readonly T Default = default(T);
        public static readonly T[] EmptyArray = new T[0];
        public static IEnumerable<T> EmptyEnumerable { get { return EmptyArray; } }
        public static INullable<T> Null { get { return GenericNullable<T>.Null; } }
    }
}
