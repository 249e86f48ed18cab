using System.Collections.Generic;
using BriveVik.Common.Comparison;

// Hier werden Extensionmethods für IEnumerable<T> zur Verfügung gestellt
// wer den Namespace System nutzt, der kann auf alle Extension methods schott.
namespace System
{
    /// <summary>
    /// Hier werden Extensionmethods für IEnumerable&lt;T&gt; zur Verfügung gestellt
    /// wer den Namespace System nutzt, der kann auf alle Extension methods schott.
    /// </summary>
    public static class WirbelEnumeratorExtensionMethods
    {
        /// <summary>
        /// Verwirbelt die Elemente in einem IEnumerable&lt;TSource&gt; .
        /// Sind die Elemente z.B. ein Array von 5 Elementen, so kommen die Elemente in
        /// der Reihenfolge 0,4,1,3,2 zurück.
        /// </summary>
        /// <code>
        /// int[] myArray = { 1, 2, 3, 4, 5 };
        /// IEnumerable&lt;int> a = myArray.Verwirbelt();
        /// foreach (int i in a)
        /// {
        /// obige Schleife liefert 1, 5, 2, 4, 3
        /// </code>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="e"></param>
        /// <returns></returns>
        public static IEnumerable<TSource> Verwirbelt<TSource>(this IEnumerable<TSource> e)
        {
            // Order for 5 elements is 0,4,1,3,2: alternately from front and back.
            var enm = new WirbelEnumerator<TSource>(e);
            return enm;
        }
    }
}
