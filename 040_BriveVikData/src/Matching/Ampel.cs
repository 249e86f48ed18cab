/*
 * Shows a match status value as a traffic-light graphic in a WinForms control. Setting Wert stores
 * the value and redraws at once, while DisplayStyle only invalidates when it actually changes.
 * Both OnPaint and the public PaintInto hand drawing to an AmpelPainter, converting the GDI+
 * graphics, rectangle and fore color with FromGDI, so other code can draw the same light into any
 * rectangle. FlatStyle and FlatAppearance fulfil the flat-appearance interface.
 */
using BriveVik.Data.Common.Matching;
using BriveVik.Theming.Winforms.FlatStyleSupport;
using System.Drawing;

namespace BriveVik.Data.Matching
{
    using MatchCalculator = BriveVik.Data.Common.Matching.MatchCalculator;
    using BriveVik.Data.Common.Matching.UI;

    /// <summary>
    /// Widget zu Darstellung des Abgleich-Status.
    /// </summary>
    public class Ampel : System.Windows.Forms.Control, IFlatAppearanceSupport
    {
        FlatAppearanceStub m_flatAppearance;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public Ampel()
        {
        }

        /// <summary>
        /// Starts at Yellow, the same value named in the DefaultValue attribute on Wert, so the
        /// designer treats the initial state as the default.
        /// </summary>
        MatchCalculator.AmpelValues m_wert = MatchCalculator.AmpelValues.Yellow;

        [System.ComponentModel.DefaultValue(MatchCalculator.AmpelValues.Yellow)]
        public MatchCalculator.AmpelValues Wert
        {
            get { return m_wert; }
            set
            {
                m_wert = value;
                // Refresh repaints synchronously, and runs even when the same value is assigned
                // again.
                this.Refresh();
            }
        }

        /// <summary>
        /// Zeichnet die Ampel, zentriert.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Subtracting 1 keeps the right and bottom edges inside the client area, e.g. a 20x20
            // control yields the rectangle 0,0,19,19.
            var rt = new System.Drawing.Rectangle(0, 0, this.Width - 1, this.Height - 1);
            this.PaintInto(e.Graphics, rt);
        }




        DisplayStyles _displayStyle = DisplayStyles.RoundLights;

        /// <summary>
        /// Liefert bzw. setzt den Darstellungsstil der Ampel.
        /// </summary>
        [System.ComponentModel.DefaultValue(DisplayStyles.RoundLights)]
        public DisplayStyles DisplayStyle
        {
            get { return _displayStyle; }
            set
            {
                if (DisplayStyle != value)
                {
                    _displayStyle = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Zeichnet die Ampel, zentriert in das angegebene Rechteck.
        /// </summary>
        public void PaintInto(Graphics g, Rectangle rt)
        {
            // A new painter per call keeps no state between paints; it takes style, fore color and
            // enabled state from the control at the time of the call and always draws the stored
            // m_wert.
            var p = new AmpelPainter();
            p.DisplayStyle = this.DisplayStyle;
            p.ForeColor = BriveVik.Drawing.Winforms.Extensions.FromGDI(this.ForeColor);
            p.PaintEnabled = this.Enabled;
            p.PaintInto(BriveVik.Drawing.Winforms.Extensions.FromGDI(g), BriveVik.Drawing.Winforms.Extensions.FromGDI(rt), m_wert);
        }


        public System.Windows.Forms.FlatStyle FlatStyle { get; set; }
        public IFlatAppearance FlatAppearance
        {
            get
            {
                // Created on first read, so FlatAppearance never returns null.
                if (m_flatAppearance == null)
                {
                    m_flatAppearance = new FlatAppearanceStub();
                }
                return m_flatAppearance;
            }
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">
        /// True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
