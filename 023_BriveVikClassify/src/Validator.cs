/*
 * Checks that the bounds of a Klassifizierung and the von and bis of each of its classes have a
 * runtime type assignable to its DataType. A null value is accepted. Example: with DataType
 * double, a von boxed as int fails, because typeof(double).IsAssignableFrom(typeof(int)) is false.
 */
using System;

using BriveVik.Common.Utilities;
using BriveVik.Common.Logging;

namespace BriveVik.Classify
{

    /// <summary>
    /// Klasse, die prüft, ob eine Klasse den in der Klassifizierung festgelegten Datentyp besitzt.
    /// </summary>
    public static class Validator
    {
        private static bool IsValid(Klassifizierung k, IComparable c, bool allowNull = true)
        {
            if (c == null && allowNull)
                return true;

            Type t = c.GetType();

            return k.DataType.IsAssignableFrom(t);
        }
        public static bool IsValid(this Klassifizierung k)
        {
            // A missing Klassifizierung or DataType counts as invalid rather than throwing.
            if (k == null || k.DataType == null)
                return false;

            if (!IsValid(k, k.ForcedMax, true))
                return false;

            if (!IsValid(k, k.ForceMin, true))
                return false;


            // Stops at the first class that does not fit.
            foreach (Werteklasse wk in k.Klassen)
            {
                if (!IsValid(wk, k))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Prüft, ob die Werteklasse wk zur Klassifizierung k passt
        /// </summary>
        public static bool IsValid(Werteklasse wk, Klassifizierung k)
        {
            // A null Klassifizierung throws here, while a null class only returns false.
            if (k == null) throw new ArgumentNullException(nameof(k));

            if (wk == null)
                return false;

            if (!IsValid(k, wk.von, true))
                return false;

            if (!IsValid(k, wk.bis, true))
                return false;

            return true;
        }
    }
}
