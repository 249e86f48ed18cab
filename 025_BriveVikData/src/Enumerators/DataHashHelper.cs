using System;
using System.Collections;

namespace BriveVik.Data.Enumerators
{
    public static class DataHashHelper
    {
        #region Public Static Functions

        /// <summary>
        /// Verschiebt die Bits eines 32-Bit-Integers und mischt sie
        /// </summary>
        /// <param name="arg">Integer</param>
        /// <param name="n">Bitanzahl</param>
        /// <returns>Gemischter Integer</returns>
        private static int RotShift(int arg, int n)
        {
            // Callers pass zaehler % 4, which is 0 to 3, so this limit is never reached from
            // GetDataHash.
            if (n > 4)
            {
                throw (new System.ArgumentException());
            }

            // Example for n = 1 and arg = 8: 8 << 1 = 16 and 8 >> 3 = 1, giving 17.
            int val1 = arg << n;
            int val2 = arg >> (4 - n);

            // Zurückgeben
            return val1 | val2;
        }

        /// <summary>
        /// Gibt einen Hashcode für ein IEnumerable zurück.
        /// Wenn die Reihenfolge, die Anzahl oder die Elemente sich geändert haben, ist der Hashcode in der Regel ein anderer.
        /// </summary>
        public static int GetDataHash(IEnumerable daten)
        {
            // Null maps to int.MinValue, while an empty list gives 0, so the two cases hash
            // differently.
            if (daten == null)
            {
                return (int.MinValue);
            }
            int hash = 0;
            int zaehler = 0;

            foreach (object o in daten)
            {
                // The counter also advances for null elements, so a null still shifts the rotation
                // of the elements after it.
                zaehler++;
                if (o != null)
                {
                    int oHash = o.GetHashCode();
                    // The shift depends on the position, so the same elements in a different order
                    // usually give a different hash.
                    int oHash2 = DataHashHelper.RotShift(oHash, zaehler % 4);

                    hash ^= oHash2;
                }
            }
            return (hash);
        }
        #endregion
    }
}
