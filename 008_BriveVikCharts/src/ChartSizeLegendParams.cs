using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Data;

namespace BriveVik.Charts {
    /// <summary>
    /// Parameter für Chart-Größen-Legende
    /// </summary>
    public class ChartSizeLegendParams {
        /// <summary>
        /// Zeichenkontext
        /// </summary>
        public IGraphics Graphics;
        /// <summary>
        /// Zeichenstift
        /// </summary>
        public Pen Pen;
        /// <summary>
        /// Füllung
        /// </summary>
        public Brush Brush;
        /// <summary>
        /// Mittelpunkt der eigentlichen Charts
        /// </summary>
        public PointF Center;
        /// <summary>
        /// Gesamtsummen der Charts
        /// </summary>
        public double[] Values;
        /// <summary>
        /// Ganz normalerweise sind die sizes "null", diese Daten stehen aber zur Verfügung, falls man sich nicht auf die eigenen Berechnungen verlassen will.
        /// </summary>
        public float[] Sizes;
        /// <summary>
        /// Kann null sein, dann erfolgt eine Beschriftung mit den Values
        /// </summary>
        public string[] Labels;
        /// <summary>
        /// Label-Font
        /// </summary>
        public Font Font;
        /// <summary>
        /// Textfarbe
        /// </summary>
        public Color TextColor;
        /// <summary>
        /// Soll an den Labels ein Suffix, z.B. "Kg" angefügt werden?
        /// </summary>
        public string LabelSuffix;
        /// <summary>
        /// Nur Berechnung der Regionen, nicht wirklich zeichnen.
        /// </summary>
        public bool CalcOnly;
        /// <summary>
        /// Im Falle eines Balkendiagramms, das dynamich die gesamte X-Achse verwendet, kommt ein FullPie-Symbol ohne Wert sehr unschön und irrführend aus, bzw. zeigt an, dass dieses Balkendiagramm in der Darstellung noch nicht fertig ist (evtl. auf Halde liegende Produktvarianten sollen nicht beworben werden?). Deshalb kann hier ausgesucht werden, ob der Wert, falls 0, mit null ausgewiesen werden soll.
        /// </summary>
        public bool ShowNullLabel;
        /// <summary>
        /// Ergebnisregionen-ptr
        /// </summary>
        public RectangleF[] OutDrawnRegions;
        /// <summary>
        /// Created on the first read of TextBrush and then kept, so a later change to TextColor
        /// does not reach the brush.
        /// </summary>
        Brush _TextBrush;
        /// <summary>
        /// Textfüllung (SolidBrush abgeleitet von <see cref="TextColor"/>)
        /// </summary>
        public Brush TextBrush {
            get {
                if (_TextBrush == null) {
                    _TextBrush = new SolidBrush(TextColor);
                }
                return _TextBrush;
            }
        }

        /// <summary>
        /// Ob die Sizes nicht Null sind und die gleiche Länge haben wie die Values
        /// </summary>
        /// <returns>False, wenn nicht</returns>
        public bool UseGivenSizes() { return Sizes != null && Values != null && Sizes.Length == Values.Length; }

        /// <summary>
        /// Returns the output string for the label drawing
        /// </summary>
        /// <param name="fs">Format setting</param>
        /// <param name="d">Value to format</param>
        /// <returns>Label output string</returns>
        public string GetOutputString(IFormatSetting fs, double d) {
            // Given labels win over formatting, but only for indices present in both arrays; with
            // duplicate values the first matching index supplies the label.
            if (Labels != null && Values != null) {
                for (int i = 0; i < Math.Min(Labels.Length, Values.Length); i++) {
                    // NaN never equals NaN, so a NaN value is matched explicitly to let it find
                    // its label.
                    if (d == Values[i] || (double.IsNaN(d) && double.IsNaN(Values[i]))) {
                        return Labels[i];
                    }
                }
            }

            // fs must implement IFormatString, otherwise the cast throws; a null fs fails on the
            // FormatString access.
            string ret = d.ToString(((IFormatString)fs).FormatString);
            // The suffix is appended only to formatted values, never to a label taken from Labels.
            if (!string.IsNullOrEmpty(LabelSuffix)) {
                ret += LabelSuffix;
            }
            return ret;

        }
    }
    /// <summary>
    /// Barcharts hebeln zusätzlich null aus.
    /// </summary>
    public static class ChartSizeLegendParamsExtensions {
        /// <summary>
        /// If true, the <see cref="ChartSizeLegendParams.ShowNullLabel"/> property has an affect
        /// </summary>
        /// <param name="mc">Chart</param>
        public static bool ShowNullLabelPropertyHasEffect(this IMultiChart mc) {
            // Only bar charts (BaseBar) use ShowNullLabel; a null chart also yields false.
            return (mc as BaseBar) != null;
        }
    }
}
