/*
 * Implements a LINQ query pair in which Query<T> holds an expression tree and its provider, and
 * QueryProvider builds new Query objects around the expressions that LINQ operators compose.
 * Enumerating a query hands its whole expression to the provider's Execute and casts the result to
 * IEnumerable<T>. The non-generic CreateQuery uses TypeSystem to work out the element type from
 * the expression's type before it builds the matching Query<> by reflection. Subclasses supply
 * Execute and GetQueryText, and ArchiveQueryProvider passes the text work to AssTranslator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Evrania.Services.Windows.Client.ArchiveQuery.Linq
{
    /// <summary>
    /// Each site can implement its own version of this class
    /// to provide different mechanisms for getting the real query
    /// and executing it.
    /// </summary>
    public abstract class QueryProvider : IQueryProvider
    {
        public abstract string GetQueryText(Expression expression);

        public abstract object Execute(Expression expression);

        public IQueryable CreateQuery(Expression expression)
        {
            // A sequence type gives its item type, so IQueryable<Mail> yields Mail; a type that is
            // not a sequence comes back unchanged.
            Type elementType = TypeSystem.GetElementType(expression.Type);

            try
            {
                // The constructor runs through reflection, so its ArgumentNullException or
                // ArgumentOutOfRangeException arrives wrapped in TargetInvocationException; the
                // catch below unwraps it so callers see the same exception as with the generic
                // overload.
                return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(elementType), new object[] { this, expression });
            }
            catch (TargetInvocationException tie)
            {
                throw tie.InnerException;
            }
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new Query<TElement>(this, expression);
        }

        object IQueryProvider.Execute(Expression expression)
        {
            return this.Execute(expression);
        }

        TResult IQueryProvider.Execute<TResult>(Expression expression)
        {
            // The provider's untyped result is cast, so a result of the wrong type throws
            // InvalidCastException here.
            return (TResult)this.Execute(expression);
        }
    }

    /// <summary>
    /// ArchiveQuery IQueryProvider
    /// </summary>
    public class ArchiveQueryProvider : QueryProvider
    {


        public override string GetQueryText(Expression expression)
        {
            return new AssTranslator().Translate(expression);
        }

        public override object Execute(Expression expression)
        {
            return null;
        }


    }


    public class Query<T> : IOrderedQueryable<T>
    {
        QueryProvider provider;
        Expression expression;

        public Query(QueryProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            this.provider = provider;
            // A root query refers to itself through a constant node, and that node becomes the
            // leaf of every expression later built on top of it.
            this.expression = Expression.Constant(this);
        }

        public Query(QueryProvider provider, Expression expression)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            // The expression must produce a sequence of T; an expression typed IQueryable<int>
            // given to Query<string> is rejected.
            if (!typeof(IQueryable<T>).IsAssignableFrom(expression.Type))
            {
                throw new ArgumentOutOfRangeException("expression");
            }
            this.provider = provider;
            this.expression = expression;
        }

        public Expression Expression
        {
            get { return expression; }
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public IQueryProvider Provider
        {
            get { return provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The provider runs again on every enumeration; results are not cached.
            return ((IEnumerable<T>)this.provider.Execute(this.expression)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    static class TypeSystem
    {
        internal static Type GetElementType(Type seqType)
        {
            Type ienum = FindIEnumerable(seqType);
            // A type with no IEnumerable<> in its hierarchy is treated as its own element type.
            if (ienum == null) return seqType;
            return ienum.GetGenericArguments()[0];
        }

        static Type FindIEnumerable(Type seqType)
        {
            // String is excluded so that it counts as a scalar and not as a sequence of char.
            if (seqType == null || seqType == typeof(string))
                return null;
            if (seqType.IsArray)
                return typeof(IEnumerable<>).MakeGenericType(seqType.GetElementType());
            // Each generic argument is tried as the item type; List<int> matches IEnumerable<int>
            // on its first argument.
            if (seqType.IsGenericType)
            {
                foreach (Type arg in seqType.GetGenericArguments())
                {
                    Type ienum = typeof(IEnumerable<>).MakeGenericType(arg);
                    if (ienum.IsAssignableFrom(seqType))
                    {
                        return ienum;
                    }
                }
            }
            // Interfaces are searched recursively, and the first one that leads to an
            // IEnumerable<> wins.
            Type[] ifaces = seqType.GetInterfaces();
            if (ifaces != null && ifaces.Length > 0)
            {
                foreach (Type iface in ifaces)
                {
                    Type ienum = FindIEnumerable(iface);
                    if (ienum != null) return ienum;
                }
            }
            // The walk climbs the base classes and stops before object.
            if (seqType.BaseType != null && seqType.BaseType != typeof(object))
            {
                return FindIEnumerable(seqType.BaseType);
            }
            return null;
        }
    }



    internal class AssTranslator
    {
        public string Translate(System.Linq.Expressions.Expression expr)
        {
            return null;
        }
    }
}
