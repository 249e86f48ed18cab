using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Linq
{
    public static class LinqStyleExtensions
    {
        /// <summary>
        /// For example:
        /// list.OrderBy(a=>a, comparer);
        /// instead of list.OrderBy(a=>a).Comparer(comparer);
        /// which has to be used in combination with .ThenBy.
        /// </summary>
        public static IOrderedEnumerable<T> OrderBy<T>(this IEnumerable<T> source, IComparer<T> comparer)
        {
            // Sorts by the element itself, so no key selector is needed.
            var ret = source.OrderBy(w => w, comparer);
            return ret;
        }

        /// <summary>
        /// See the OrderBy version for details.
        /// </summary>
        public static IOrderedEnumerable<T> OrderByDescending<T>(this IEnumerable<T> source, IComparer<T> comparer)
        {
            var ret = source.OrderByDescending(w => w, comparer);
            return ret;
        }

        /// <summary>
        /// For example:
        /// list.OrderBy(a=>a, (a,b)=>string.Compare(a.Name, b.Name));
        /// instead of list.OrderBy(a=>a).Comparer(comparer);
        /// which has to be used in combination with .ThenBy.
        /// </summary>
        public static IOrderedEnumerable<T> OrderBy<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            // Wraps the delegate in an IComparer; a null comparison throws here.
            var ret = source.OrderBy(w => w, new _GenComparer<T>(comparison));
            return ret;
        }

        /// <summary>
        /// See the OrderBy version for details.
        /// </summary>
        public static IOrderedEnumerable<T> OrderByDescending<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            var ret = source.OrderByDescending(w => w, new _GenComparer<T>(comparison));
            return ret;
        }

        /// <summary>
        /// Lets you cast an Equalitycomparer from a source type down to a base or interface
        /// specified by D.
        /// </summary>
        /// <typeparam name="D">Destination-type. Comparer can be casted to this type.</typeparam>
        /// <typeparam name="S">Source-Type. Comparer is a IEqualityComparer of this type. S needs to descend from D</typeparam>
        public static IEqualityComparer<D> CastEqualityComparer<D, S>(this IEqualityComparer<S> equalityComparer)
            where S : D
        {
            // Each call casts to S, so items that are not S throw InvalidCastException.
            return new _CastEqualityComparer<S, D>(equalityComparer);
        }

        /// <summary>
        /// Lets you cast a Comparer from a source type down to a base or interface
        /// specified by D.
        /// </summary>
        /// <typeparam name="D">Destination-type. Comparer can be casted to this type.</typeparam>
        /// <typeparam name="S">Source-Type. Comparer is a IComparer of this type. S needs to descend from D</typeparam>
        public static IComparer<D> CastComparer<D, S>(this IComparer<S> comparer)
            where S : D
        {
            return new _CastComparer<S, D>(comparer);
        }
    }

    internal class _GenComparer<T> : IComparer<T>
    {
        Comparison<T> m_comparison;

        public _GenComparer(Comparison<T> comparison)
        {
            if (comparison == null) { throw new ArgumentNullException(nameof(comparison)); }
            m_comparison = comparison;
        }

        public int Compare(T x, T y)
        {
            var ret = m_comparison(x, y);
            return ret;
        }
    }

    internal class _CastEqualityComparer<S, D> : IEqualityComparer<D> where S : D
    {
        public _CastEqualityComparer(IEqualityComparer<S> source)
        {
            SourceComparer = source;
        }

        public IEqualityComparer<S> SourceComparer {get; private set; }

        public bool Equals(D x, D y)
        {
            // Throws InvalidCastException if an argument is not an S.
            return SourceComparer.Equals((S)x, (S)y);
        }

        public int GetHashCode(D obj)
        {
            return SourceComparer.GetHashCode((S)obj);
        }
    }

    internal class _CastComparer<S, D> : IComparer<D> where S : D
    {
        public _CastComparer(IComparer<S> source)
        {
            SourceComparer = source;
        }
        public IComparer<S> SourceComparer { get; private set; }

        public int Compare(D x, D y)
        {
            // Same cast rule as _CastEqualityComparer.
            return SourceComparer.Compare((S)x, (S)y);
        }

    }
}
