/*
 * Compares colour or size ramps point by point and hashes them to match. Without a ValueComparer,
 * each support point must agree in both position (Anteil) and value (Wert). With a ValueComparer,
 * only the values are compared through it and positions are ignored.
 */
using BriveVik.Drawing;
using System.Collections.Generic;

namespace BriveVik.Classify.Comparison
{
    public class VerlaufEqualityComparer<T> : EqualityComparer<Verlauf<T>> where T : struct
    {
        /// <summary>
        /// Public shared instance used by KlassifizierungEqualityComparer. Setting ValueComparer on
        /// it also affects the classification comparisons.
        /// </summary>
        public static VerlaufEqualityComparer<T> Instance = new VerlaufEqualityComparer<T>();


        public IEqualityComparer<T>? ValueComparer { get; set; }


        public override bool Equals(Verlauf<T> x, Verlauf<T> y)
        {
            // A different number of support points makes the ramps unequal before any point is
            // examined.
            if (x.AnzahlStuetzpunkte != y.AnzahlStuetzpunkte) return false;
            for (int i = 0; i < x.AnzahlStuetzpunkte; i++)
            {
                if (ValueComparer != null)
                {
                    if (!ValueComparer.Equals(x[i].Wert, y[i].Wert)) return false;
                }
                else
                {
                    if (x[i].Anteil != y[i].Anteil) return false;

                    if (!object.Equals(x[i].Wert, y[i].Wert)) return false;
                }
            }
            return true;
        }

        public override int GetHashCode(Verlauf<T> v)
        {
            if (v == null) return default;
            int i = v.AnzahlStuetzpunkte.GetHashCode();
            for (int n = 0; n < v.AnzahlStuetzpunkte; n++)
            {
                // Positions are hashed only when no ValueComparer makes Equals ignore them.
                if (ValueComparer != null) i ^= (ValueComparer.GetHashCode(v[n].Wert), n * 37).GetHashCode();
                else i ^= (v[n].Anteil, v[n].Wert, n * 37).GetHashCode();
            }
            return i;
        }
    }
}
