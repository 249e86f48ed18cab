/*
 * Groups delayed drawings into one list per DelayedDrawingTypes value. Items are added singly, in
 * bulk under a single type, or merged from another container. Enumeration hands the whole
 * dictionary to the static Filter, which by default flattens the lists in the dictionary's order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Layout.Drawing
{
    public class DelayedItemsContainer : IEnumerable<IDelayedDrawing>
    {
        #region static

        public static Func<IDictionary<DelayedDrawingTypes, List<IDelayedDrawing>>, IEnumerable<IDelayedDrawing>> DefaultFilter =
            items => items.SelectMany(x => x.Value);

        /// <summary>
        /// Shared by every container, so replacing it changes what every instance yields when
        /// enumerated.
        /// </summary>
        public static Func<Dictionary<DelayedDrawingTypes, List<IDelayedDrawing>>, IEnumerable<IDelayedDrawing>> Filter { get; set;  }

        static DelayedItemsContainer()
        {
            Filter = DefaultFilter;
        }
        #endregion

        private readonly Dictionary<DelayedDrawingTypes, List<IDelayedDrawing>> _itemsByTyp;

        public DelayedItemsContainer()
        {
            _itemsByTyp = new Dictionary<DelayedDrawingTypes, List<IDelayedDrawing>>();

            // A list is created for each enum value up front, so Add and the merge below can index
            // any type without a missing-key check.
            foreach (DelayedDrawingTypes type in Enum.GetValues(typeof(DelayedDrawingTypes)))
            {
                _itemsByTyp[type] = new List<IDelayedDrawing>();
            }
        }

        public void Add(IDelayedDrawing item, DelayedDrawingTypes type)
        {
            _itemsByTyp[type].Add(item);
        }

        public void AddRange(IEnumerable<IDelayedDrawing> items, DelayedDrawingTypes type)
        {
            foreach (IDelayedDrawing item in items)
            {
                Add(item, type);
            }
        }

        public void Add(DelayedItemsContainer itemsToAdd)
        {
            foreach (DelayedDrawingTypes type in Enum.GetValues(typeof(DelayedDrawingTypes)))
            {
                // Appends the other container's items type by type, keeping this container's items
                // first within each type.
                _itemsByTyp[type].AddRange(itemsToAdd._itemsByTyp[type]);
            }
        }

        public IEnumerator<IDelayedDrawing> GetEnumerator()
        {
            // The filter runs at each enumeration, so items added after an earlier enumeration are
            // seen by the next one.
            return Filter(_itemsByTyp).GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
