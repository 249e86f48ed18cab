/*
 * Draws a histogram control for a Klassifizierung. Each paint maps the values in Daten onto one
 * bucket per pixel column. It then draws a strip of class colours or symbol sizes across the value
 * range, with black count bars below it. The range comes from the classification's forced bounds,
 * and any bound that converts to NaN is taken from Klassifizierung.GetMinMax over the data. In
 * Direkt mode while editing colours, the range is fixed to 0 through uint.MaxValue. Setting any of
 * the three public properties repaints at once.
 */
using BriveVik.Drawing.Winforms;
namespace BriveVik.Classify
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Color = System.Drawing.Color;

    public class Histogramm : System.Windows.Forms.UserControl
    {
        private Klassifizierung m_klassifizierung;
        private IEnumerable m_daten;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Chooses whether the strip shows colours or symbol sizes; any other value leaves the
        /// strip blank and draws only the bars.
        /// </summary>
        private EditedFeature m_editedFeature = EditedFeature.Color;

        public Histogramm()
        {
            //Dieser Aufruf ist für den Windows.Forms-Klassenarchitekt erforderlich.
            InitializeComponent();
        }

        public Klassifizierung Klassifizierung
        {
            get { return m_klassifizierung; }
            set
            { m_klassifizierung = value; this.Refresh(); }
        }

        [Description("Select type of feature a class represents.")]
        public EditedFeature EditedFeature
        {
            get { return m_editedFeature; }
            set { this.m_editedFeature = value; this.Refresh(); }
        }

        public IEnumerable Daten
        {
            get { return m_daten; }
            set
            {
                m_daten = value;
                this.Refresh();
            }
        }

        private void Histogramm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Without both a classification and data nothing is drawn, not even the background
            // clear.
            if (m_klassifizierung == null)
                return;
            if (m_daten == null)
                return;
            e.Graphics.Clear(SystemColors.ControlDark);
            // One bucket and one strip sample per pixel column, so a 548-pixel-wide control gets
            // 548 buckets.
            int tiefe = Width;
            double min = NumericSimulation.ForceToDouble(m_klassifizierung.ForceMin, m_klassifizierung.DataType);
            double max = NumericSimulation.ForceToDouble(m_klassifizierung.ForcedMax, m_klassifizierung.DataType);
            if (m_klassifizierung.KlassenlosMode == KlassenlosModes.Direkt &&
                EditedFeature == EditedFeature.Color)
            { min = 0; max = uint.MaxValue; }
            else if (double.IsNaN(min) || double.IsNaN(max))
            {
                // Only NaN bounds are replaced, so a forced minimum can be kept while the maximum
                // comes from the data.
                IComparable minT, maxT;
                Klassifizierung.GetMinMax(m_daten, m_klassifizierung.DataType, out minT, out maxT);
                if (double.IsNaN(min))
                    min = NumericSimulation.ForceToDouble(minT, m_klassifizierung.DataType);
                if (double.IsNaN(max))
                    max = NumericSimulation.ForceToDouble(maxT, m_klassifizierung.DataType);
            }

            double akt;
            int[] histo = new int[tiefe];
            int histoMax = 0;
            {
                int indexAkt;
                for (IEnumerator enumerator = m_daten.GetEnumerator(); enumerator.MoveNext(); )
                {
                    // Items are counted by the von value of the Werteklasse that Analyse returns,
                    // not by the raw item; values converting to NaN are skipped.
                    Werteklasse wkl = m_klassifizierung.Analyse(enumerator.Current);
                    double v = NumericSimulation.ForceToDouble(wkl.von, m_klassifizierung.DataType);
                    if (double.IsNaN(v))
                        continue;
                    // With min 0, max 100 and 548 columns, v 50 gives 50*547/100 = 273.5,
                    // truncated to 273, and v 100 lands in the last column 547; indices outside
                    // the columns are dropped below.
                    indexAkt = (int)(((v - min) * (tiefe - 1)) / (max - min));
                    if (indexAkt < 0 || indexAkt >= tiefe)
                        continue;
                    histo[indexAkt]++;
                    if (histo[indexAkt] > histoMax)
                        histoMax = histo[indexAkt];
                }
            }
            // The strip runs from a quarter of the height down 30 pixels, and the bars grow upward
            // from three quarters of the height to the strip's bottom; at height 313 that is strip
            // 78..108 and bars 108..234.
            int height1 = Height / 4;
            int height15 = height1 + 30;
            int height2 = Height * 3 / 4;
            Graphics g = e.Graphics;
            Pen pen = new System.Drawing.Pen(Color.Blue, 1.0f);
            double maxSize = 0;
            // Symbol sizes are scaled against the larger of the sizes at the two range ends.
            if (m_editedFeature == EditedFeature.Size)
            {
                maxSize = m_klassifizierung.Analyse(min).Symbolsize;
                maxSize = Math.Max(m_klassifizierung.Analyse(max).Symbolsize, maxSize);
            }
            g.FillRectangle(Brushes.White, 0, height15, this.Width, height2 - height15);
            for (int i = 0; i < tiefe; i++)
            {
                // Column i samples the classification at i/tiefe of the range, so column 0 shows
                // min and the last column stops one step short of max.
                akt = ((double)i) * (max - min) / ((double)tiefe) + min;
                Werteklasse wkl = m_klassifizierung.Analyse(akt);
                if (m_editedFeature == EditedFeature.Color)
                {
                    pen.Brush = wkl.farbe.ToGDI();
                    g.DrawLine(pen, i, height1, i, height15);
                }
                else if (m_editedFeature == EditedFeature.Size)
                {
                    // Line length is the size's share of maxSize times the 30-pixel band, centred
                    // by equal margins; half the maximum gives 15 pixels with 7-pixel margins.
                    int outer = (int)(wkl.Symbolsize / maxSize * (height15 - height1));
                    int rand = (height15 - height1 - outer) / 2;
                    g.DrawLine(pen, i, height1 + rand, i, height15 - rand);
                }
                if (histo[i] > 0)
                    g.DrawLine(Pens.Black, i, height2, i, height2 - (int)((long)histo[i] * (height2 - height15) / histoMax));
            }
            // The pen is created on every paint, so it is disposed before returning.
            pen.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Histogramm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Histogramm";
            this.Size = new System.Drawing.Size(548, 313);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Histogramm_Paint);
            this.ResumeLayout(false);
        }
    }
}
