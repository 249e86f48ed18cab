/*
 * Decides whether two classifications are equal and computes matching hash codes. Equals compares
 * these parts in order: the scalar settings, the extended properties, the remainder class, the
 * active and inactive value classes index by index through WerteklasseEqualityComparer, and
 * finally the colour and size ramps through VerlaufEqualityComparer. Two flags choose which
 * optional parts count. GetHashCode never hashes LastGenMode or LastIntendedCount, and it hashes
 * inactive classes only under RespectInaktiveKlassen, so objects that are equal under a given
 * setting also hash alike.
 */
using System;
using BriveVik.Classify.Converter;
using BriveVik.Classify.Helper;
using System.Collections.Generic;


namespace BriveVik.Classify.Comparison
{
    public class KlassifizierungEqualityComparer : EqualityComparer<Klassifizierung>
    {
        /// <summary>
        /// Wenn wahr, dann beachtet dieser Vergleich auch Klassifizierungen Inaktiver Klassen. Wenn falsch,
        /// dann ignoriert dieser Klassenvergleich solche inaktiven Klassen.
        /// </summary>
        public bool RespectInaktiveKlassen { get; set; } = true;

        /// <summary>
        /// Wenn wahr, dann beachtet dieser Vergleich die Werte der folgenden Felder: LastGenMode, LastIntendedCount
        /// Wenn falsch, dann ignoriert dieser Klassenvergleich diese Werte.
        /// </summary>
        public bool RespectLastSettings { get; set; } = true;


        #region public static KlassifizierungEqualityComparer.Instance
        /// <summary>
        /// Shared instance that compares every part. Its flags are settable, so changing them here
        /// changes the comparison for every caller that uses Instance.
        /// </summary>
        public static KlassifizierungEqualityComparer Instance { get; private set; } = new KlassifizierungEqualityComparer();
        /// <summary>
        /// Shared instance that ignores the inactive classes as well as LastGenMode and
        /// LastIntendedCount.
        /// </summary>
        public static KlassifizierungEqualityComparer InstanceMinimal { get; private set; } = new KlassifizierungEqualityComparer() { RespectInaktiveKlassen = false, RespectLastSettings = false };

        #endregion

        private static bool Equals(IComparable? a, IComparable? b)
        {
            return ComparableHelper.Equals(a, b);
        }
        /// <summary>
        /// Two null dictionaries are equal and a single null is not. Otherwise matching counts plus
        /// every key of d1 being present in d2 with an equal value are enough, because equal counts
        /// leave no room for extra keys in d2.
        /// </summary>
        private static bool Equals(Dictionary<string, string>? d1, Dictionary<string, string>? d2)
        {
            if (d1 == null && d2 == null) return true;
            if (d1 == null || d2 == null) return false;

            if (d1.Count != d2.Count) return false;

            foreach (var key in d1.Keys)
            {
                if (!d2.TryGetValue(key, out var value2)) return false;
                if (!Equals(d1[key], value2)) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first difference found. The same reference, or two nulls, counts as
        /// equal before any field is read.
        /// </summary>
        public override bool Equals(Klassifizierung? dst, Klassifizierung? src)
        {
            if (src == dst) return true;
            if (src == null && dst == null) return true;
            if (src == null || dst == null) return false;

            if (!Equals(dst.ForcedMax, src.ForcedMax)) return false;
            if (!Equals(dst.ForceMin, src.ForceMin)) return false;
            if (!object.Equals(dst.Tag, src.Tag)) return false;
            if (!Equals(src.KlassenlosMax, dst.KlassenlosMax)) return false;
            if (!Equals(dst.KlassenlosMin, src.KlassenlosMin)) return false;
            if (dst.KlassenlosProportionalDataChangeMode != src.KlassenlosProportionalDataChangeMode) return false;
            if (dst.ExtendedFlags != src.ExtendedFlags) return false;
            if (dst.KlassenlosMode != src.KlassenlosMode) return false;
            if (!Equals(dst.ExtendedProperties, src.ExtendedProperties)) return false;
            if (RespectLastSettings)
            {
                if (dst.LastGenMode != src.LastGenMode) return false;
                if (dst.LastIntendedCount != src.LastIntendedCount) return false;
            }
            if (dst.DataType != src.DataType) return false;

            if (!WerteklasseEqualityComparer.Instance.Equals(src.Restklasse, dst.Restklasse)) return false;
            // When src is classless, its Klassen list is not compared at all. Otherwise both lists
            // must match in length and in order, so the same classes in a different order are
            // unequal.
            if (!src.Klassenlos)
            {
                if (dst.Klassen.Count != src.Klassen.Count) return false;
                for (int i = 0; i < dst.Klassen.Count; i++)
                {
                    if (!WerteklasseEqualityComparer.Instance.Equals(src.Klassen[i], dst.Klassen[i])) return false;
                }
            }

            // Inactive classes count only under RespectInaktiveKlassen, and they are again
            // compared position by position.
            if (RespectInaktiveKlassen)
            {
                if (dst.InaktiveKlassen.Count != src.InaktiveKlassen.Count) return false;
                for (int i = 0; i < dst.InaktiveKlassen.Count; i++)
                {
                    if (!WerteklasseEqualityComparer.Instance.Equals(src.InaktiveKlassen[i], dst.InaktiveKlassen[i])) return false;
                }
            }

            // Uses the shared VerlaufEqualityComparer instances, so a ValueComparer set on them
            // changes this comparison too.
            if (!VerlaufEqualityComparer<Drawing.Color>.Instance.Equals(src.Farbverlauf, dst.Farbverlauf)) return false;
            if (!VerlaufEqualityComparer<double>.Instance.Equals(src.Groessenverlauf, dst.Groessenverlauf)) return false;
            return true;

        }
        /// <summary>
        /// Starts from a tuple hash of the scalar settings and XORs each further part into it. Each
        /// class hash is first paired with a salt: 33 for the remainder class, (n*5)+1 for active
        /// class n (1, 6, 11…) and (n*7)+432 for inactive class n. This way swapped classes, or a
        /// class moved between lists, usually change the result.
        /// </summary>
        public override int GetHashCode(Klassifizierung k)
        {
            int i = (k.ForceMin, k.ForcedMax, k.Tag, k.KlassenlosMin, k.KlassenlosMax, k.KlassenlosProportionalDataChangeMode, k.ExtendedFlags, k.KlassenlosMode).GetHashCode();
            // The properties dictionary contributes only its entry count, since Equals compares
            // its contents.
            i ^= k.ExtendedProperties?.Count ?? 0;
            i ^= (WerteklasseEqualityComparer.Instance.GetHashCode(k.Restklasse), 33).GetHashCode();
            if (!k.Klassenlos)
            {
                for (int n = 0; n < k.Klassen.Count; n++)
                {
                    i ^= (WerteklasseEqualityComparer.Instance.GetHashCode(k.Klassen[n]), (n * 5) + 1).GetHashCode();
                }
            }
            if (RespectInaktiveKlassen)
            {
                for (int n = 0; n < k.InaktiveKlassen.Count; n++)
                {
                    i ^= (WerteklasseEqualityComparer.Instance.GetHashCode(k.InaktiveKlassen[n]), (n * 7) + 432).GetHashCode();
                }
            }
            // The ramps are hashed through VerlaufEqualityComparer, as Equals compares them.
            if (k.Farbverlauf != null) i ^= (VerlaufEqualityComparer<Drawing.Color>.Instance.GetHashCode(k.Farbverlauf), 4325).GetHashCode();
            if (k.Groessenverlauf != null) i ^= (VerlaufEqualityComparer<double>.Instance.GetHashCode(k.Groessenverlauf), 4377).GetHashCode();

            return i;
        }
    }
}
