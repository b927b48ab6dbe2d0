/*
 * Generic helpers. They cast between type parameters through a strategy cached per type pair, and
 * wrap sequences in casting, converting, filtering and try-cast enumerators. They also test for
 * and build nullables from plain values, Nullable<T> and INullable<T>. Finally, they run a chain
 * of actions so that each action still runs when earlier ones throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Evrania.Services.Generic;
using Action = Evrania.Services.Generic.Action;

namespace Evrania.Services.Common
{
    public static class GenericUtils
    {
        /// <summary>
        /// Cast strategy for one type pair. The three subclasses differ only in their generic
        /// constraints. All of them cast through object, because C# rejects a direct cast between
        /// unrelated type parameters.
        /// </summary>
        abstract class _Cast<TSource, TTarget>
        {
            static _Cast<TSource, TTarget> CreateInstance()
            {
                var srcType = typeof(TSource);
                var tgtType = typeof(TTarget);
                Type type;

                // The strategy is chosen from the runtime relation of the two types. For example,
                // string to object selects CompatibleCast, and object to string selects
                // SubClassCast. For int to long, neither type relates to the other, so BoxCast is
                // selected, and unboxing an int as long throws InvalidCastException.
                if (tgtType.IsAssignableFrom(srcType))
                    type = typeof(CompatibleCast<,>);
                else if (tgtType.IsSubclassOf(srcType))
                    type = typeof(SubClassCast<,>);
                else
                    type = typeof(BoxCast<,>);

                return (_Cast<TSource, TTarget>)Activator.CreateInstance(type.MakeGenericType(srcType, tgtType));
            }

            /// <summary>
            /// Being a static field of the closed generic type, CreateInstance runs once per
            /// (TSource, TTarget) pair, and later casts reuse the instance.
            /// </summary>
            public static readonly _Cast<TSource, TTarget> Prototype = CreateInstance();

            public abstract TTarget Invoke(TSource source);
        }

        class BoxCast<TSource, TTarget> : _Cast<TSource, TTarget>
        {
            public override TTarget Invoke(TSource source)
            {
                return (TTarget) (object) source;
            }
        }

        class SubClassCast<TSource, TTarget> : _Cast<TSource, TTarget> where TTarget : TSource
        {
            public override TTarget Invoke(TSource source)
            {
                return (TTarget) (object) source;
            }
        }

        class CompatibleCast<TSource, TTarget> : _Cast<TSource, TTarget> where TSource : TTarget
        {
            public override TTarget Invoke(TSource source)
            {
                return (TTarget) (object) source;
            }
        }

        public static TTarget Cast<TSource, TTarget>(TSource source)
        {
            return _Cast<TSource, TTarget>.Prototype.Invoke(source);
        }

        public static IEnumerable<TTarget> Cast<TTarget>(IEnumerable source)
        {
            return new CastEnumerator<TTarget>(source);
        }

        public static IEnumerable<TTarget> Cast<TSource, TTarget>(IEnumerable<TSource> source)
        {
            return new CastEnum<TSource, TTarget>(source);
        }

        public static IEnumerable<TTarget> Convert<TTarget>(IEnumerable source, Converter<object, TTarget> converter)
        {
            return new ConverterEnumerator<TTarget>(source, converter);
        }

        public static IEnumerable<TTarget> Convert<TSource, TTarget>(IEnumerable<TSource> source, Converter<TSource, TTarget> converter)
        {
            return new ConverterEnumerator<TSource, TTarget>(source, converter);
        }

        public static IEnumerable<T> Filter<T>(IEnumerable<T> source, Predicate<T> filter)
        {
            return new FilterEnumerator<T>(source, filter);
        }

        public static IEnumerable<TTarget> TryCast<TTarget>(IEnumerable source) where TTarget : class
        {
            return new TryCastEnumerator<TTarget>(source);
        }

        public static bool IsNull<T>(T value)
        {
            return GenericNullable<T>.IsNull(value);
        }

        public static bool IsNull<T>(T? value) where T : struct
        {
            return !value.HasValue;
        }

        public static bool IsNull<T>(INullable<T> value)
        {
            return !value.HasValue;
        }

        public static INullable<T> ToNullable<T>(T value)
        {
            return GenericNullable<T>.From(value);
        }

        public static INullable<T> ToNullable<T>(T? value) where T : struct
        {
            return value.HasValue ? new NullableValue<T>(value.Value) : GenericNullable<T>.Null;
        }

        public static INullable<T> ToNullable<T>(INullable<T> value)
        {
            return value;
        }

        public static void TryFinallyChain(params Action[] actions)
        {
            TryFinallyChain((IEnumerable<Action>)actions);
        }

        /// <summary>
        /// The using block disposes the enumerator only after the whole chain has run.
        /// </summary>
        public static void TryFinallyChain(IEnumerable<Action> actions)
        {
            using (var e = actions.GetEnumerator())
                TryFinallyChain(e);
        }

        /// <summary>
        /// Each action runs in a try block whose finally recurses to the next one, so every action
        /// runs even if earlier ones throw. If several actions throw, the exception from a later
        /// action replaces the earlier one as it leaves the finally block. Recursion depth grows
        /// with the number of actions.
        /// </summary>
        public static void TryFinallyChain(IEnumerator<Action> actions)
        {
            if (actions.MoveNext())
            {
                try
                {
                    // Null entries are skipped, but they still advance the chain.
                    if (actions.Current != null)
                        actions.Current();
                }
                finally
                {
                    TryFinallyChain(actions);
                }
            }
        }
    }
}
