/*
 * Adds sorting by a bound property to a BindingList. ApplySortCore records the property and
 * direction, sorts the backing list by that property's values, and raises a Reset notification.
 * For descending order, each comparison result is negated rather than the list being reversed.
 * IsSortedCore does not keep a flag: it re-walks the current items with the same comparison each
 * time it is asked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Comparison;

namespace BriveVik.Common.Collections
{
    public class SortableGenericCollection<T> : System.ComponentModel.BindingList<T> where T : class
    {
        private System.Comparison<T> m_comparison;
        private ListSortDirection sortDirection;
        private PropertyDescriptor sortProperty;

        public SortableGenericCollection()
        {
            Comparison = DefCompare;
        }

        public SortableGenericCollection(IEnumerable<T> init) : base(init.ToList())
        {
            Comparison = DefCompare;
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        public System.Comparison<T> Comparison
        {
            get { return m_comparison; }
            set 
            {
                // Rejecting null lets Compare call the delegate without checking it.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                m_comparison = value;
            }
        }

        private Int32 DefCompare(T t1, T t2)
        {
            return LTGeneralKeyComparer.Instance.Compare(t1, t2);
        }

        private Int32 Compare(T t1, T t2)
        {
            Int32 value = Comparison(t1, t2);

            if (SortDirectionCore == ListSortDirection.Descending)
            {
                // Descending order is produced by negating the result. Comparing 5 with 3 gives 1,
                // which becomes -1, so 5 sorts first.
                value = value * -1;
            }

            return value;
        }

        private Int32 CompareValues(object v1, object v2)
        {
            // A null value counts as T here, so it reaches Comparison. Any other non-T value goes
            // to Comparer.Default, which throws unless the values implement IComparable.
            if ((v1 == null || v1 is T) && (v2 == null || v2 is T))
            {
                return Compare(v1 as T, v2 as T);
            }

            Int32 value = Comparer.Default.Compare(v1, v2);
            if (SortDirectionCore == ListSortDirection.Descending)
            {
                value = value * -1;
            }
            return value;
        }

        protected override bool IsSortedCore
        {
            get 
            {
                for (Int32 n = 0; n < Items.Count - 1; n++)
                {
                    T t1 = Items[n];
                    T t2 = Items[n + 1];

                    PropertyDescriptor pd = SortPropertyCore;
                    if (pd != null)
                    {
                        object prop1 = t1 != null ? pd.GetValue(t1) : null;
                        object prop2 = t2 != null ? pd.GetValue(t2) : null;

                        // A null first value counts as in order, and a null second value as out of
                        // order. A result of 0 also fails the check, so adjacent equal values such
                        // as 4 and 4 make the list report itself unsorted. Without a sort
                        // property, every pair is skipped and the result is true.
                        Int32 result = prop1 == null ? -1 : prop2 == null ? 1 : CompareValues(prop1, prop2);
                        if (result >= 0)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        /// <summary>
        /// Items is cast to List&lt;T&gt;, so this relies on the base list being backed by a
        /// List&lt;T&gt;. Property values of type T go through Comparison; other values use the default comparer.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            sortProperty = prop;
            sortDirection = direction;
                   
            List<T> list = (List<T>)this.Items;
            
            list.Sort(delegate(T lhs, T rhs)
            {
                if(sortProperty != null)
                {
                    object oLHS = lhs != null ? sortProperty.GetValue(lhs) : null;
                    object oRHS = rhs != null ? sortProperty.GetValue(rhs) : null;
                    Int32 result = CompareValues(oLHS, oRHS);
                    return result;
                }
                
                // Without a sort property, every pair compares equal. List.Sort is not stable, so
                // the existing order is not guaranteed to survive.
                return 0;
            });

            // Reset tells bound views to reload every item, since the sort moved items without
            // raising per-item change events.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // Clearing the sort leaves the items in their current order and raises no ListChanged
            // event.
            sortDirection = ListSortDirection.Ascending;
            sortProperty = null;
        }
    }
}
