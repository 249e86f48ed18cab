/*
 * Formats hierarchical aggregation keys for display by splitting them into level parts joined by
 * Separator, and turns a displayed key back into a plain key. It works by attaching handlers to
 * the static events of AggregateKeyTypeConverter. Register attaches them and Unregister detaches
 * them. Formatting walks down the chain of dependent structures and cuts one part per level.
 * Separator and CutSide are shared static settings used by every conversion.
 */
using System;
using System.Linq;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.UI.TypeConverters;
using static BriveVik.Easymap.Aggregation.Bindings.HierarchicalKeyBinding;

namespace BriveVik.Easymap.Aggregation.UI.TypeConverters
{
    /*
     * Sollte eine TypeConverter sein, geht aber aufgrund eines Bugs nicht!!!
     * 
     * Daher per Hack mit Events. 
     * 
     * Die Events AggregateKeyTypeConverter.FormattingKey und AggregateKeyTypeConverter.ExtractingKey sind statisch,
     * daher wird dieses nur je einmal registriert.
     */

    public static class HierarchicalKeyFormatting
    {
        /// <summary>
        /// Read by both formatting and extraction, so it must keep the same value for a displayed
        /// key to turn back into its plain key.
        /// </summary>
        public static string Separator
        {
            get
            {
                return s_Separator;
            }
            set
            {
                s_Separator = value;
            }
        }
        private static string s_Separator = ".";

        public static HierarchicalKeyBinding.CutSides CutSide { get { return s_cutSide; } set { s_cutSide = value; } }
        private static HierarchicalKeyBinding.CutSides s_cutSide = HierarchicalKeyBinding.CutSides.CutRight;


        /// <summary>
        /// Calling this twice attaches each handler twice, and each attachment then needs its own
        /// Unregister call.
        /// </summary>
        public static void Register()
        {
            AggregateKeyTypeConverter.FormattingKey += new AggregateKeyTypeConverter.FormatEventHandler(AggregateKeyTypeConverter_FormattingKey);
            AggregateKeyTypeConverter.ExtractingKey += new AggregateKeyTypeConverter.FormatEventHandler(AggregateKeyTypeConverter_ExtractingKey);
        }

        /// <summary>
        /// Decides once from the top structure whether separators are used. That choice then holds
        /// for every level of the recursion.
        /// </summary>
        private static void Zerlegen(EMAggregationStructureComponent ast, string s, System.Text.StringBuilder sb)
        {
            Zerlegen(ast, s, sb, ast.DisplayHierarchFormattedKeys);
        }

        private static void Zerlegen(EMAggregationStructureComponent ast, string s, System.Text.StringBuilder sb, bool bUseSeparator)
        {
            if (ast?.DependentStructures == null)
                return;

            // The first dependent structure passing KeineStandorte is the next level. If it is not
            // an EMAggregationStructureComponent, the current structure counts as the last level.
            var emakSub = ast.DependentStructures.Cast<BriveVik.Maps.Aggregation.Physical.AggregationStructure>().KeineStandorte().FirstOrDefault() as EMAggregationStructureComponent;
            if (emakSub == null)
            {
                // Last level: the remaining key goes in front and is zero-padded to this
                // structure's length. Example: length 5 and "42" gives depOffset 3, which yields
                // "00042".
                if (sb.Length > 0 && bUseSeparator) sb.Insert(0, Separator);
                sb.Insert(0, s);
                int depOffset = ast.InformationalHierarchicalKeyLen - s.Length;
                if (depOffset > 0) sb.Insert(0, new string('0', depOffset));
                return;
            }
            if (s.Length < ast.InformationalHierarchicalKeyLen)
                s = Lengthen(s, ast.InformationalHierarchicalKeyLen, CutSide, '*').ToString();

            // Characters belonging to this level only: the difference between this level's key
            // length and the sub level's. For lengths 6 and 4, len is 2.
            int len = ast.InformationalHierarchicalKeyLen - emakSub.InformationalHierarchicalKeyLen;
            // hier wird s so geschnitten, dass ll alle Zeichen außerhalb der Länge von emakSub aufnimmt
            string ll = CutRemainder(s, len, CutSide).ToString();
            // If nothing is cut off, the whole key is used as this level's part.
            if (ll.Length == 0)
                ll = s;
            if (sb.Length > 0 && bUseSeparator)
                sb.Insert(0, Separator);
            // Parts are inserted at the front, so the part added by the deepest level ends up
            // leftmost in the result.
            sb.Insert(0, ll);
            s = Cut(s, len, CutSide).ToString();
            Zerlegen(emakSub, s, sb, bUseSeparator);
        }

        private static void AggregateKeyTypeConverter_FormattingKey(object sender, AggregateKeyTypeConverter.FormatEventArgs e)
        {
            EMAggregationStructureComponent ast = e.Struktur as EMAggregationStructureComponent;
            // Non-hierarchical or other structures leave e.FormattedKey as it was.
            if (ast == null || !ast.IsKeyHierarchisch)
                return;
            var sb = new System.Text.StringBuilder();
            Zerlegen(ast, e.FormattedKey, sb);
            e.FormattedKey = sb.ToString();
        }

        private static void AggregateKeyTypeConverter_ExtractingKey(object sender, AggregateKeyTypeConverter.FormatEventArgs e)
        {
            // Deletes every occurrence of Separator; with the default ".", "A.B.C" becomes "ABC".
            e.Key = e.FormattedKey.Replace(Separator, string.Empty);
        }

        public static void Unregister()
        {
            // Removal matches by the static method, so fresh delegate instances detach the
            // handlers added by Register.
            AggregateKeyTypeConverter.FormattingKey -= new AggregateKeyTypeConverter.FormatEventHandler(AggregateKeyTypeConverter_FormattingKey);
            AggregateKeyTypeConverter.ExtractingKey -= new AggregateKeyTypeConverter.FormatEventHandler(AggregateKeyTypeConverter_ExtractingKey);
        }
    }
}
