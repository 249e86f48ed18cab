/*
 * Draws a colour preview of a data set under a direct classification and lets the user pick the
 * colour of the remainder class. Setting Klassifizierung stores a clone and loads its remainder
 * colour into the brush picker. Setting Daten or changing the brush repaints the preview panel,
 * whose paint handler asks the classification for each value's colour and draws one grid cell per
 * value. The context menu builds a discrete classification from the distinct data values and
 * copies it to the clipboard for the edited feature.
 */
#region

using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Classify.Helper;
using BriveVik.Classify.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.Graphics;

#endregion

namespace BriveVik.Classify.TabbedEditCtrl
{
    public partial class DirectKlassifizierungCtrl : UserControl
    {
        #region Fields and Properties

        private EditedFeature m_editedFeature = EditedFeature.Color;

        public EditedFeature EditedFeature
        {
            get { return m_editedFeature; }
            set
            {
                m_editedFeature = value;
                // The colour group, the brush picker and its label are visible only when the
                // edited feature is Color.
                groupBox1.Visible = (m_editedFeature == EditedFeature.Color);
                brushPickerCombo1.Visible = (m_editedFeature == EditedFeature.Color);
                label5.Visible = (m_editedFeature == EditedFeature.Color);
                if (m_editedFeature == EditedFeature.Custom)
                {
                    // For Custom the text box shows the localized explanation; other non-Color
                    // values keep whatever text it already had.
                    textBox1.Text = (string)localizedTextErklaerungForm;
                }
            }
        }

        private Klassifizierung m_klassifizierung = new Klassifizierung();

        public Klassifizierung Klassifizierung
        {
            get
            {
                // The classes are regenerated in direct mode on every read, so each paint and each
                // caller gets a freshly generated classification.
                m_klassifizierung.GenKlassenlos(null, null, KlassenlosModes.Direkt);
                return m_klassifizierung;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                m_klassifizierung = value.CloneTyped();
                // The clone is stored, but its remainder class is set back to the caller's own
                // Restklasse object, so brush changes made here write into that shared object.
                m_klassifizierung.Restklasse = value.Restklasse;
                brushPickerCombo1.Brush = m_klassifizierung.Restklasse.farbe;

                panelFarbvorschau.Refresh();
            }
        }

        private IEnumerable m_daten;

        public IEnumerable Daten
        {
            get { return m_daten; }
            set
            {
                m_daten = value;
                panelFarbvorschau.Refresh();
            }
        }

        #endregion

        public DirectKlassifizierungCtrl()
        {
            InitializeComponent();
        }

        private void panelFarbvorschau_Paint(object sender, PaintEventArgs e)
        {
            if (m_daten == null)
                return;

            var klass = Klassifizierung;

            var len = 0;
            var numer = m_daten.GetEnumerator();
            while (numer.MoveNext())
            {
                len++;
            }

            if (len == 0)
                return;

            // The grid side is the rounded-up square root of the count: 10 values give 4, a 4×4
            // grid whose last 6 cells carry no data.
            var SQRTlen = (int)Math.Ceiling(Math.Sqrt(len));

            var ende = false;
            var firstRun = false;
            // Cell size is clamped to at least one pixel; a 100×80 panel with side 4 gives 25×20
            // cells.
            var width = Math.Max(panelFarbvorschau.Width/SQRTlen, 1);
            var height = Math.Max(panelFarbvorschau.Height/SQRTlen, 1);

            var pen = new Pen(SystemBrushes.ControlDark, 0);
            numer = m_daten.GetEnumerator();

            for (var x = 0; x < SQRTlen; x++)
            {
                // Multiplying before dividing places cells at 0, 25, 50 and 75 on a 100-pixel
                // panel with side 4.
                var cx = x*panelFarbvorschau.Width/SQRTlen;
                for (var y = 0; y < SQRTlen; y++)
                {
                    // Columns fill top to bottom; once the enumerator runs out, ende stays set and
                    // the rest of this column is painted white.
                    if ((!ende) && (!numer.MoveNext()))
                        ende = true;

                    Brush brush = Brushes.White;
                    var cy = y*panelFarbvorschau.Height/SQRTlen;

                    if (!ende)
                    {
                        if (!firstRun)
                            if ((numer.Current != null) && (!(numer.Current is DBNull)))
                            {
                                firstRun = true;
                                // The data type is taken once, from the first value that is
                                // neither null nor DBNull.
                                klass.DataType = numer.Current.GetType();
                            }

                        brush = klass.Analyse(numer.Current).farbe;
                    }

                    e.Graphics.FillRectangle(brush, cx, cy, width, height);

                    if ((height > 2) && (width > 2))
                    {
                        int dotDiameter;
                        // Semi-transparent colours get a centred black dot so they stand out from
                        // opaque ones.
                        if (brush.GetRepresentativeColor().A < 255)
                        {
                            dotDiameter = Math.Max(height - 2, 1);
                            e.Graphics.FillEllipse(Brushes.Black, cx + ((width - dotDiameter)/2),
                                                   cy + ((height - dotDiameter)/2), dotDiameter, dotDiameter);
                        }

                        // Borders are drawn only around cells that hold a value, and only when
                        // cells exceed two pixels in both directions.
                        if (!ende)
                            e.Graphics.DrawRectangle(pen, cx, cy, width, height);
                    }
                }

                // Columns after the one where the data ended are not painted at all.
                if (ende) break;
            }

            pen.Dispose();
        }

        private void brushPickerCombo1_BrushChanged(object sender, EventArgs e)
        {
            // Writes the picked brush into the remainder class so the next paint shows it.
            m_klassifizierung.Restklasse.farbe = brushPickerCombo1.Brush;
            panelFarbvorschau.Refresh();
        }

        private void mnuCopyKlassifizierung_Click(object sender, EventArgs e)
        {
            // Erzeuge passende Klassifizierung (Werte->Farben)
            CopyKlassifizierung();
        }

        /// <summary>
        /// Supplies the string sort key for ordering values; null stays null.
        /// </summary>
        private static object ToStringOrNull(object obj)
        {
            if (obj != null)
                return obj.ToString();
            return null;
        }

        private void CopyKlassifizierung()
        {
            if (m_daten == null)
                return;

            var klass = new Klassifizierung();
            // Values are sorted by their string form before Distinct, which keeps first
            // occurrences in that order, so the classes come out sorted.
            var l = m_daten.Cast<object>().OrderBy(x => ToStringOrNull(x)).Distinct();
            klass.GenDiskret(l);

            var verlaufCur = new Verlauf<Color>();
            var verlaufSize = new Verlauf<double>();

            foreach (Werteklasse pair in klass.Klassen)
            {
                // Each discrete class takes the colour and symbol size the current classification
                // gives its von value.
                pair.farbe = Klassifizierung.Analyse(pair.von).farbe;
                pair.Symbolsize = Klassifizierung.Analyse(pair.von).Symbolsize;
            }

            EffektiverVerlauf.SetCurrentSettingsAsVerlauf(klass);
            CmdCopyKlassifizierung.CopyToClipbrd(klass, m_editedFeature);
        }
    }
}
