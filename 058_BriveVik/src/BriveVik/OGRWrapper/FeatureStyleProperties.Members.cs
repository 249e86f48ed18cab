/*
 * Parses OGR feature style strings into pen, brush, symbol and label fields and writes them back.
 * Both entry points, the OGR style manager and a plain string, end in InitFromStyleString. That
 * method cuts the string into named parts with SplitParts and each part's contents into key:value
 * pairs with SplitParams, then reads colors, names and sizes with Get and GetSize. The full text
 * of each recognized part is also kept, and ToStyleString joins those kept texts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.OGRWrapper
{
    partial class FeatureStyleProperties
    {
        /// <summary>
        /// Übernimmt die Teile (PEN, BRUSH, SYMBOL, LABEL) aus dem OGR-Stilmanager.
        /// </summary>
        private unsafe void InitFromOgrStyleManager(OGRStyleMgr* pOgrStyleManager)
        {
            if (pOgrStyleManager == null)
                return;
            IntPtr hSM = (IntPtr)pOgrStyleManager;
            var parts = new List<string>();
            // Each part is turned back into its style string and destroyed right away; parts GDAL
            // cannot return are skipped. The strings are joined with ';' so they go through the
            // same parser as a plain style string.
            int count = NativeMethods.OGR_SM_GetPartCount(hSM, null);
            for (int i = 0; i < count; i++)
            {
                IntPtr hST = NativeMethods.OGR_SM_GetPart(hSM, i, null);
                if (hST == IntPtr.Zero)
                    continue;
                parts.Add(NativeMethods.PtrToUtf8(NativeMethods.OGR_ST_GetStyleString(hST)));
                NativeMethods.OGR_ST_Destroy(hST);
            }
            InitFromStyleString(string.Join(";", parts));
        }

        /// <summary>
        /// Zerlegt eine OGR-Stilzeichenkette, z.B. PEN(c:#FF0000,w:2px);BRUSH(fc:#00FF00). Null gibt null.
        /// </summary>
        internal static FeatureStyleProperties FromStyleString(string style)
        {
            if (style == null)
                return null;
            // An empty string gives an object with no parts set, whereas null gives null.
            var fs = new FeatureStyleProperties();
            fs.InitFromStyleString(style);
            return fs;
        }

        private void InitFromStyleString(string style)
        {
            if (string.IsNullOrEmpty(style))
                return;
            foreach (KeyValuePair<string, string> part in SplitParts(style))
            {
                Dictionary<string, string> p = SplitParams(part.Value);
                // The definition is rebuilt from the name and contents, keeping the name's own
                // case, so ToStyleString can write it back.
                string definition = part.Key + "(" + part.Value + ")";
                // Names are compared in upper case, so pen and PEN match. A later part of the same
                // kind overwrites the earlier one.
                switch (part.Key.ToUpperInvariant())
                {
                    case "PEN":
                        _OgrPenDefinition = definition;
                        _PenStrokeColor = Get(p, "c");
                        _PenStrokeWidth = GetSize(p, "w", out _PenUnit);
                        // The general unit follows only the pen's unit.
                        _Unit = _PenUnit;
                        // Any p parameter gives a dashed pen; its pattern value is not read.
                        _PenDashStyle = p.ContainsKey("p") ? DashStyle.Dash : DashStyle.Solid;
                        break;
                    case "BRUSH":
                        _OgrBrushDefinition = definition;
                        _BrushForeColor = Get(p, "fc");
                        _OgrBrushHatchStyle = HatchStyle.Horizontal;
                        break;
                    case "SYMBOL":
                        _OgrSymbolDefinition = definition;
                        _Symbol = Get(p, "id");
                        _SymbolColor = Get(p, "c");
                        _SymbolSize = GetSize(p, "s", out _SymbolUnit);
                        break;
                    case "LABEL":
                        _OgrLabelDefinition = definition;
                        _FontName = Get(p, "f");
                        _FontColor = Get(p, "c");
                        _FontSize = GetSize(p, "s", out _FontUnit);
                        break;
                    default:
                        // Parts with any other name skip the _IsEmpty update below, so a string
                        // made only of such parts leaves the object empty, and ToStyleString
                        // writes none of them back.
                        continue;
                }
                _IsEmpty = false;
            }
        }

        /// <summary>
        /// Die Stilangaben als OGR-Stilzeichenkette.
        /// </summary>
        internal string ToStyleString()
        {
            var parts = new List<string>();
            // Parts are written in the fixed order PEN, BRUSH, SYMBOL, LABEL, whatever their input
            // order. For example, BRUSH(fc:#00FF00);PEN(c:#FF0000) comes back as
            // PEN(c:#FF0000);BRUSH(fc:#00FF00). With no parts the result is an empty string.
            if (_OgrPenDefinition != null) parts.Add(_OgrPenDefinition);
            if (_OgrBrushDefinition != null) parts.Add(_OgrBrushDefinition);
            if (_OgrSymbolDefinition != null) parts.Add(_OgrSymbolDefinition);
            if (_OgrLabelDefinition != null) parts.Add(_OgrLabelDefinition);
            return string.Join(";", parts);
        }

        private static IEnumerable<KeyValuePair<string, string>> SplitParts(string style)
        {
            int i = 0;
            while (i < style.Length)
            {
                // Trace on PEN(c:#FF0000,w:2px);BRUSH(fc:#00FF00). The first '(' is at 3, the name
                // is PEN, and the scan stops at the matching ')', so PEN is returned with
                // c:#FF0000,w:2px. The next round starts at the ';', and trimming ' ' and ';' from
                // ;BRUSH leaves BRUSH.
                int open = style.IndexOf('(', i);
                if (open < 0)
                    yield break;
                string name = style.Substring(i, open - i).Trim(' ', ';');
                int depth = 0, j = open;
                bool quoted = false;
                // Depth counting keeps nested parentheses inside one part, and quotes hide
                // parentheses. Without a closing ')' the scan runs to the end and the rest of the
                // string becomes the contents; Math.Max keeps the length from going negative.
                for (; j < style.Length; j++)
                {
                    char c = style[j];
                    if (c == '"') quoted = !quoted;
                    else if (!quoted && c == '(') depth++;
                    else if (!quoted && c == ')' && --depth == 0) break;
                }
                yield return new KeyValuePair<string, string>(name, style.Substring(open + 1, Math.Max(0, j - open - 1)));
                i = j + 1;
            }
        }

        private static Dictionary<string, string> SplitParams(string s)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var sb = new StringBuilder();
            var items = new List<string>();
            bool quoted = false;
            foreach (char c in s)
            {
                // Quotes only switch quoting and are dropped, so commas inside quotes stay in the
                // value: f:"Arial, Bold",s:12pt gives f = Arial, Bold and s = 12pt.
                if (c == '"') { quoted = !quoted; continue; }
                if (c == ',' && !quoted) { items.Add(sb.ToString()); sb.Clear(); continue; }
                sb.Append(c);
            }
            items.Add(sb.ToString());
            foreach (string item in items)
            {
                int colon = item.IndexOf(':');
                // Only the first colon splits, so values may hold colons. Items with no key before
                // a colon are skipped, keys ignore case, and a repeated key keeps its last value.
                if (colon > 0)
                    result[item.Substring(0, colon).Trim()] = item.Substring(colon + 1).Trim();
            }
            return result;
        }

        private static string Get(Dictionary<string, string> p, string key)
        {
            string v;
            return p.TryGetValue(key, out v) ? v : null;
        }

        /// <summary>Größe mit Einheit: g (Welt), px, pt, mm, cm, in.</summary>
        private static double GetSize(Dictionary<string, string> p, string key, out FeatureStyleUnits unit)
        {
            // A missing or empty value gives 0 with the World unit.
            unit = FeatureStyleUnits.World;
            string v = Get(p, key);
            if (string.IsNullOrEmpty(v))
                return 0;
            double factor = 1;
            // Suffixes are tried in this order and the first match wins; the second entry is cast
            // to FeatureStyleUnits. cm shares the number listed for mm, and its value is
            // multiplied by 10: 1.5cm gives 15 with that unit. 2px gives 2 with the px unit, and a
            // number without a suffix keeps World.
            string[][] units = { new[] { "px", "1" }, new[] { "pt", "2" }, new[] { "mm", "3" }, new[] { "cm", "3" }, new[] { "in", "4" }, new[] { "g", "0" } };
            foreach (string[] u in units)
            {
                if (v.EndsWith(u[0], StringComparison.OrdinalIgnoreCase))
                {
                    unit = (FeatureStyleUnits)int.Parse(u[1]);
                    if (u[0] == "cm") factor = 10;
                    v = v.Substring(0, v.Length - u[0].Length);
                    break;
                }
            }
            double d;
            // The number is read with the invariant culture, so 2.5 uses a dot. Text that does not
            // parse gives 0 but keeps the unit already chosen.
            return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d * factor : 0;
        }
    }
}
