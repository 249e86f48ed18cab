/*
 * Lazily flattens nested object arrays into one sequence of leaf items, so {1, {2, {3}}, "a"}
 * yields 1, 2, 3, "a".
 */
using System.Collections;


namespace BriveVik.Maps.Analysis.LegendComponents
{
    public static class EinzeldatenHelper
    {
        public static IEnumerable GetEinzeldaten(this IEnumerable daten)
        {
            if (daten is null) yield break;

            foreach (var item in daten)
            {
                // Only object[] is descended into, so a string or List stays a single item.
                if (item is object[] arr)
                {
                    foreach (var i in arr.GetEinzeldaten())
                        yield return i;
                }
                else
                    yield return item;
            }
        }
    }
}
