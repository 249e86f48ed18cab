using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public static class ArrayListExtensions
    {
        /// <summary>
        /// Ein ArrayList.Sort kriegt mehr Geschwindigkeit wenn mehrere Threads benutzt werden
        /// auf einem Rechner mit vier Prozessoren (hexa core, hyper-threading) kriegt man dreimal
        /// so schnell eine Liste sortiert. Im Test ging es um .49, ohne parallisierung
        /// waren es .141 Sekunden bei 20.000 Einträgen
        /// Bei Beträgen unter 10.000 Einträgen nimmt der Overhead dominant überhand.
        /// Deswegen wird dieser Sort-Algorithmus nur bei Arraylisten mit vielen
        /// Einträgen angewendet.
        /// </summary>
        /// <param name="arrayList"></param>
        /// <param name="comparer"></param>
        public static void SortParallel(this ArrayList arrayList, IComparer comparer)
        {                        
            // A null list is ignored rather than throwing.
            if (arrayList == null)
                return;

            // Below 10,000 entries the parallel overhead outweighs the gain, so the ordinary sort
            // is used.
            if (arrayList.Count < 10_000)
            {
                arrayList.Sort(comparer);
                return;
            }
            
            // The result is materialised into an array before Clear, because the query reads from
            // the same list.
            var enm = arrayList.Cast<object>();
            var parEnm = enm.AsParallel().OrderBy(_x => _x, new WrapperComparer(comparer));
            var arr = parEnm.ToArray();
            arrayList.Clear();

            // added das in getrennten Threads sortierte Array in die ArrayList
            arrayList.AddRange(arr);
        }

        /// <summary>
        /// A null comparer becomes Comparer.Default, matching ArrayList.Sort(null).
        /// </summary>
        private class WrapperComparer : IComparer<object>
        {
            private IComparer m_cmp;

            public WrapperComparer(IComparer cmp)
            {
                if (cmp == null)
                    cmp = Comparer.Default;

                this.m_cmp = cmp;
            }


            public int Compare(object x, object y)
            {
                return m_cmp.Compare(x, y);
            }
        }
    }
}
