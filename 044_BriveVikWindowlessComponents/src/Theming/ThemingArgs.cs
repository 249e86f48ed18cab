using System;
using lt = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Theming
{
    /// <summary>
    /// Argumente für das Anwenden eines Themas auf Zeichenelemente.
    /// </summary>
    public class ThemingArgs
    {
        public ThemingArgs()
        {
            this.Settings = new ThemingSettings();
            this.Unit = lt.GraphicsUnit.Pixel;
        }

        /// <summary>Die anzuwendenden Einstellungen (Farben, Schrift, Rahmen...).</summary>
        public ThemingSettings Settings { get; set; }

        /// <summary>Die Einheit, in der die Größen der Einstellungen angegeben sind.</summary>
        public lt.GraphicsUnit Unit { get; set; }

        /// <summary>Bestimmt, auf welche Metrik sich die Größen beziehen.</summary>
        public ThemingMetrics ThemingMetrics { get; set; }

        /// <summary>Die Auflösung für Pixelangaben; null - Auflösung des Hosts.</summary>
        public float? DpI { get; set; }

        /// <summary>Optionaler Filter, welche Elemente das Thema erhalten.</summary>
        public Func<WindowlessComponent, bool> Filter { get; set; }

        /// <summary>Ob das Thema auf das angegebene Element angewendet werden soll.</summary>
        public bool ApplyTheme(WindowlessComponent wc)
        {
            return this.Filter == null || this.Filter(wc);
        }
    }
}
