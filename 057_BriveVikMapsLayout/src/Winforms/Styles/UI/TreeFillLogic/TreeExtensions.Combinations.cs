using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    internal static partial class TreeExtensions
    {
        /// <summary>
        /// All combinations of the items without repetition, of every length from 1 to the number
        /// of items, each in the order of the input; shorter combinations come first.
        /// Example: a, b, c gives a; b; c; a b; a c; b c; a b c.
        /// </summary>
        internal static T[][] CombinationsWithoutRepetitionAllLength<T>(T[] items)
        {
            var result = new List<T[]>();
            for (int length = 1; length <= items.Length; length++)
            {
                AddCombinations(items, length, 0, new List<T>(), result);
            }
            return result.ToArray();
        }

        private static void AddCombinations<T>(T[] items, int length, int start, List<T> current, List<T[]> result)
        {
            if (current.Count == length)
            {
                result.Add(current.ToArray());
                return;
            }
            for (int i = start; i <= items.Length - (length - current.Count); i++)
            {
                current.Add(items[i]);
                AddCombinations(items, length, i + 1, current, result);
                current.RemoveAt(current.Count - 1);
            }
        }

        /// <summary>
        /// True if the layer is of one of the kinds in styleTypes: text, area, line, symbol or
        /// background.
        /// </summary>
        internal static bool Matches(this ILayerEditor layer, StyleTypes styleTypes)
        {
            return ((styleTypes & StyleTypes.Text) != 0 && layer.HasText)
                || ((styleTypes & StyleTypes.Areal) != 0 && layer.IsArea)
                || ((styleTypes & StyleTypes.Line) != 0 && layer.IsLine)
                || ((styleTypes & StyleTypes.Symbol) != 0 && layer.IsSymbol)
                || ((styleTypes & StyleTypes.Background) != 0 && layer.IsBackground);
        }
    }
}
