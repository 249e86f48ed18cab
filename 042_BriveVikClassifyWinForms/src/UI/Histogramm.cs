/*
 * Paints a classification over the value range of a data set: a band of class colors or symbol
 * sizes, and below it a histogram of the data. Setting Klassifizierung, EditedFeature or Daten
 * stores the value and calls Refresh, so each change repaints. The Paint handler draws nothing
 * until both a classification and data are set. Every paint re-derives the range, re-classifies
 * each datum into one bucket per pixel column, and then draws the band and bars column by column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Classify.WinForms.UI
{
    public class Histogramm : UserControl
    {
        public Histogramm()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        private EditedFeature m_editedFeature = EditedFeature.Colors;

        private Klassifizierung m_klassifizierung;
        public Klassifizierung Klassifizierung
        {
            get { return m_klassifizierung; }
            set
            {
                m_klassifizierung = value;
                Refresh();
            }
        }
        [Description("Select type of feature a class represents.")]
        public EditedFeature EditedFeature
        {
            get
            {
                return m_editedFeature;
            }
            set
            {
                m_editedFeature = value;
                Refresh();
            }
        }
        
        /// <summary>
        /// Enumerated again on every paint, so it must support repeated enumeration.
        /// </summary>
        System.Collections.IEnumerable m_daten;
        public System.Collections.IEnumerable Daten
        {
            get { return m_daten; }
            set
            {
                m_daten = value;
                Refresh();
            }
        }

        void Histogramm_Paint(object sender, PaintEventArgs e)
        {
            if (m_klassifizierung == null)
            {
                return;
            }
            if (m_daten == null)
            {
                return;
            }



            // The background is cleared only after both inputs are checked; with a missing input
            // the handler leaves the surface untouched.
            e.Graphics.Clear(SystemColors.ControlDark);

            int width = Width;

            // A NaN bound from the classification is filled in below from the data's own minimum
            // or maximum.
            double vmin = NumericSimulation.ForceToDouble(m_klassifizierung.ForceMin, m_klassifizierung.DataType);
            double vmax = NumericSimulation.ForceToDouble(m_klassifizierung.ForcedMax, m_klassifizierung.DataType);

            // In pixel-only mode with colors edited, the range is fixed to 0 through 0xffffffff,
            // the whole unsigned 32-bit range, and the data is not scanned.
            if ((m_klassifizierung.KlassenlosMode == KlassenlosModes.PixelOnly) && (EditedFeature == EditedFeature.Colors))
            {
                vmin = 0;
                vmax = 0xffffffff;
            }
            else if (double.IsNaN(vmin) || double.IsNaN(vmax))
            {
                IComparable dmin, dmax;
                Klassifizierung.GetMinMax(m_daten, m_klassifizierung.DataType, out dmin, out dmax);
                if (double.IsNaN(vmin))
                {
                    vmin = NumericSimulation.ForceToDouble(dmin, m_klassifizierung.DataType);
                }
                if (double.IsNaN(vmax))
                {
                    vmax = NumericSimulation.ForceToDouble(dmax, m_klassifizierung.DataType);
                }
            }

            // One counter per pixel column; Nmax tracks the tallest so bars can be scaled to fit.
            int[] N = new int[width];

            int Nmax = 0;
            int pos;
            System.Collections.IEnumerator e1 = m_daten.GetEnumerator();
            while (e1.MoveNext())
            {
                // Each datum is counted at its class's lower bound 'von', not at its raw value, so
                // all values of one class land in one column.
                Werteklasse klasse = m_klassifizierung.Analyse(e1.Current);
                double val = NumericSimulation.ForceToDouble(klasse.von, m_klassifizierung.DataType);
                if (!double.IsNaN(val) && vmax > vmin)
                {
                    // The offset is scaled to columns 0 through width-1 and clamped; for example,
                    // width 101, range 0 to 100 and von 25 give column 25*100/100 = 25. NaN bounds
                    // and empty ranges (vmax <= vmin) are skipped.
                    pos = (int)Math.Max(0, Math.Min(width - 1, (val - vmin) * (width - 1) / (vmax - vmin)));
                    N[pos]++;
                    if (N[pos] > Nmax)
                    {
                        Nmax = N[pos];
                    }
                }
            }

            // Layout in thirds: the band runs from a quarter of the height to 30 pixels below
            // that, and the histogram area from there to three quarters. At the default height of
            // 313 this gives 78, 108 and 234.
            int bar1 = Height / 4;
            int lowd = bar1 + 30;
            int lowl = Height * 3 / 4;

            Graphics g;
            g = e.Graphics;

            Pen PenColor = new Pen(Color.Blue, 1);

            double maxSym = 0;

            // Symbol heights are scaled against the larger symbol size found at the two ends of
            // the range.
            if (m_editedFeature == BriveVik.Classify.EditedFeature.Symbolsizes)
            {
                maxSym = m_klassifizierung.Analyse(vmin).Symbolsize;
                maxSym = Math.Max(m_klassifizierung.Analyse(vmax).Symbolsize, maxSym);
            }            
            double d;
            g.FillRectangle(Brushes.White, 0, lowd, Width, lowl - lowd);

            for (int i = 0; i < width; i++)
            {
                // Maps column i back to a value; for example, width 100 and range 0 to 100 give d
                // = 50 at column 50.
                d = i * (vmax - vmin) / width + vmin;

                Werteklasse curWerteklasse = m_klassifizierung.Analyse(d);

                if (m_editedFeature == EditedFeature.Colors)
                {
                    PenColor.Brush = curWerteklasse.farbe.ToGDI(true);
                    g.DrawLine(PenColor, i, bar1, i, lowd);
                }
                else if (m_editedFeature == EditedFeature.Symbolsizes)
                {
                    // The line length is the size's share of maxSym times the band height,
                    // centered. For example, a 30-pixel band and half the maximum size give h = 15
                    // and p = 7, so the line runs from bar1+7 to lowd-7.
                    int h = (int)((double)curWerteklasse.Symbolsize / maxSym * (lowd - bar1));
                    int p = ((lowd - bar1) - h) / 2;
                    g.DrawLine(PenColor, i, bar1 + p, i, lowd - p);
                }
                if (N[i] > 0)
                {
                    // Bars grow upward from lowl, and Nmax is at least 1 whenever one is drawn.
                    // The long cast keeps the count times height product from overflowing int. For
                    // example, N = 5, Nmax = 10 and a 126-pixel area give a 63-pixel bar.
                    g.DrawLine(Pens.Black, i, lowl, i, lowl - (int)((long)N[i] * (lowl - lowd) / Nmax));
                }
            }
            PenColor.Dispose();
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Bereinigung aller verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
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
        #endregion
        #endregion
    }
}
