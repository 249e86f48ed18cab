/*
 * Tests two value classes for equality field by field. The bounds and the label go through
 * ComparableHelper; the explicit-colour and size settings, Tag and RestoreIndex are compared
 * directly; the brush goes through CommonBrushComparer. GetHashCode hashes the same fields as a
 * tuple and XORs in the brush hash from that same comparer.
 */
using System;
using BriveVik.Classify.Helper;
using BriveVik.Common.Graphics;
using System.Collections.Generic;

namespace BriveVik.Classify.Comparison
{
    public class WerteklasseEqualityComparer : EqualityComparer<Werteklasse>
    {
        public static WerteklasseEqualityComparer Instance { get; private set; } = new WerteklasseEqualityComparer();


        private static bool Equals(IComparable? a, IComparable? b)
        {
            return ComparableHelper.Equals(a, b);
        }

        /// <summary>
        /// Returns false at the first differing field. The same reference, or two nulls, counts as
        /// equal; a single null counts as unequal.
        /// </summary>
        public override bool Equals(Werteklasse src, Werteklasse dst)
        {
            if (src == dst) return true;
            if (src == null && dst == null) return true;
            if (src == null || dst == null) return false;
            if (!Equals(src.von, dst.von)) return false;
            if (!Equals(src.bis, dst.bis)) return false;
            if (!Equals(src.bezeichnung, dst.bezeichnung)) return false;
            if (src.FarbeExplizit != dst.FarbeExplizit) return false;
            if (src.Symbolsize != dst.Symbolsize) return false;
            if (src.SymbolsizeExplizit != dst.SymbolsizeExplizit) return false;
            if (!object.Equals(src.Tag, dst.Tag)) return false;
            if (src.RestoreIndex != dst.RestoreIndex) return false;
            if (!CommonBrushComparer.Instance.Equals(src.farbe, dst.farbe)) return false;
            return true;
        }

        public override int GetHashCode(Werteklasse src)
        {
            int i = (src.von, src.bis, src.bezeichnung, src.FarbeExplizit, src.Symbolsize, src.SymbolsizeExplizit, src.Tag, src.RestoreIndex).GetHashCode();
            i ^= CommonBrushComparer.Instance.GetHashCode(src.farbe);
            return i;
        }
    }
}
