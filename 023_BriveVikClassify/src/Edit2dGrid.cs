/*
 * Draws a two-dimensional classification grid as a Windows Forms control and lets the user
 * recolour its cells. Klassifizierung1 supplies the columns and Klassifizierung2 the rows.
 * KlassifizierungCommon holds one colour class per cell, stored column by column. CalcRects turns
 * the classes into the boundary lists m_slidersX and m_slidersY, which painting, hit-testing
 * (GetCell/GetCellID), double-click editing and the tooltip all read. Optional cell counts come
 * from pairing each Daten entry with both axis classifications. BeginInit/EndInit suppress
 * refreshes and painting while properties are being set.
 */
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.TypeEditors.Forms;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Classify
{
    /// <summary>
    /// Implements ISupportInitialize so callers can batch property changes between BeginInit and
    /// EndInit.
    /// </summary>
    public class Edit2dGrid : UserControl, ISupportInitialize
    {
        #region localized strings
        /// <summary>
        /// Resource-loaded label appended under each cell count when ShowBelegung is on.
        /// </summary>
        private LocalizedText localizedTextFaelle;
        #endregion

        private IContainer components;

        #region constructors and destructors

        /// <summary>
        /// Builds one shared StringFormat that centres text both ways; every instance uses it for
        /// the cell counts.
        /// </summary>
        static Edit2dGrid()
        {
            s_sfCenter = new StringFormat();
            s_sfCenter.LineAlignment = StringAlignment.Center;
            s_sfCenter.Alignment = StringAlignment.Center;
        }

        public Edit2dGrid()
        {
            InitializeComponent();
            // Placeholder tip; the first mouse move over a cell replaces it with that cell's class
            // descriptions.
            m_tooltip.SetToolTip(this, "Boston-Grid-Tableau");
            // Lets the tip show even when the containing form is not active.
            m_tooltip.ShowAlways = true;
        }

        /// <summary>
        /// Assigning null through the classification setters unhooks SomethingChanged from their
        /// Changed events, so the classifications no longer reference this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            if (disposing)
            {
                m_tooltip.Dispose();
                Klassifizierung1 = null;
                Klassifizierung2 = null;
                KlassifizierungCommon = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ToolTip
        ToolTip m_tooltip = new ToolTip();
        #endregion

        #region mouse handling
        /// <summary>
        /// Last pointer position, updated on every mouse move and used for the tooltip lookup.
        /// </summary>
        Point m_ptMouse;
        #endregion

        #region drawing
        private static StringFormat s_sfCenter;

        private bool m_bUsedScaledFields = true;
        private bool m_bShowBelegung; // shows the nr of classified items
        private bool m_bShowNonemptyOnly; // shows only cells with classified items

        private Klassifizierung m_klassifizierung1, m_klassifizierung2;
        private Klassifizierung m_klassifizierungCommon;

        /// <summary>
        /// Column boundaries in pixels. With n columns the list holds n+1 entries, and column i
        /// spans [m_slidersX[i], m_slidersX[i+1]).
        /// </summary>
        private List<int> m_slidersX = new List<int>();
        /// <summary>
        /// Row boundaries in pixels, ordered top to bottom, so screen row 0 is the top row.
        /// Painting and GetCell flip indices so that class 0 sits at the bottom.
        /// </summary>
        private List<int> m_slidersY = new List<int>();


        /// <summary>
        /// Inset drawing area. For a 200x100 control it is (3,0,196,97), so Right is 199 and Bottom
        /// is 97.
        /// </summary>
        private Rectangle UsableBounds
        {
            get
            {
                return new Rectangle(3, 0, this.Width - 4, this.Height - 3);
            }
        }

        /// <summary>
        /// When true, column widths and row heights are proportional to each class's value range.
        /// When false, all cells are the same size.
        /// </summary>
        public bool UseScaledFields
        {
            get
            {
                return m_bUsedScaledFields;
            }
            set
            {
                m_bUsedScaledFields = value;
                CalcRects();
                Refresh();
            }
        }

        public bool ShowBelegung
        {
            get
            {
                return m_bShowBelegung;
            }
            set
            {
                m_bShowBelegung = value;
                CalcRects();
                Refresh();
            }
        }
        public bool ShowNonemptyOnly
        {
            get
            {
                return m_bShowNonemptyOnly;
            }
            set
            {
                // Cell geometry does not depend on this flag, so a repaint is enough and no
                // CalcRects call is needed.
                m_bShowNonemptyOnly = value;
                Refresh();
            }
        }


        public Klassifizierung Klassifizierung1
        {
            get
            {
                return m_klassifizierung1;
            }
            set
            {
                // Moves the Changed subscription from the old classification to the new one, so
                // edits to the current one trigger a repaint. Swapping the value does not itself
                // refresh.
                if (m_klassifizierung1 != null)
                    m_klassifizierung1.Changed -= new KlassifizierungEventHandler(SomethingChanged);
                m_klassifizierung1 = value;
                if (m_klassifizierung1 != null)
                    m_klassifizierung1.Changed += new KlassifizierungEventHandler(SomethingChanged);
            }
        }
        /// <summary>
        /// is displayed on the y-Axis
        /// </summary>
        public Klassifizierung Klassifizierung2
        {
            get
            {
                return m_klassifizierung2;
            }
            set
            {
                if (m_klassifizierung2 != null)
                    m_klassifizierung2.Changed -= new KlassifizierungEventHandler(SomethingChanged);
                m_klassifizierung2 = value;
                if (m_klassifizierung2 != null)
                    m_klassifizierung2.Changed += new KlassifizierungEventHandler(SomethingChanged);
            }
        }
        /// <summary>
        /// under these 2 classifications we have a (discrete) classification into 2 dimensions.
        /// These classification-cells are shown in th grid
        /// </summary>
        public Klassifizierung KlassifizierungCommon
        {
            get
            {
                return m_klassifizierungCommon;
            }
            set
            {
                if (m_klassifizierungCommon != null)
                    m_klassifizierungCommon.Changed -= new KlassifizierungEventHandler(SomethingChanged);
                m_klassifizierungCommon = value;
                if (m_klassifizierungCommon != null)
                    m_klassifizierungCommon.Changed += new KlassifizierungEventHandler(SomethingChanged);
            }
        }

        private IEnumerable m_data1;
        /// <summary>
        /// is displayed horizontally
        /// </summary>
        public IEnumerable Daten1
        {
            get
            {
                return m_data1;
            }
            set
            {
                m_data1 = value;
                // Passing null is fine; SomethingChanged ignores its sender and only repaints
                // unless initialisation is in progress.
                SomethingChanged(null);
            }
        }
        private IEnumerable m_data2;
        /// <summary>
        /// is displayed vertically
        /// </summary>
        public IEnumerable Daten2
        {
            get
            {
                return m_data2;
            }
            set
            {
                m_data2 = value;
                SomethingChanged(null);
            }
        }
        private IEnumerable<object[]> m_dataCommon;
        /// <summary>
        /// is combined from the data of both dimensions
        /// </summary>
        public IEnumerable<object[]> Daten
        {
            get
            {
                return m_dataCommon;
            }
            set
            {
                m_dataCommon = value;
                SomethingChanged(null);
            }
        }

        /// <summary>
        /// Shared repaint trigger for classification events and data setters. Suppressed while
        /// BeginInit calls outnumber EndInit calls.
        /// </summary>
        void SomethingChanged(Klassifizierung sender)
        {
            if (Initializing)
                return;

            Refresh();
        }

        /// <summary>
        /// Counts how many Daten pairs fall into each cell, indexed [column, row]. Entries that are
        /// null, have a length other than 2, or for which either axis returns -1 from AnalyseIndex
        /// are not counted.
        /// </summary>
        int[,] GetBelegungen()
        {
            // Achsen X, Y

            int[,] belegung = new int[m_klassifizierung1.Count, m_klassifizierung2.Count];

            IEnumerator<object[]> enumer = m_dataCommon.GetEnumerator();
            while (enumer.MoveNext())
            {
                object[] current = enumer.Current;
                if (current != null   // es gibt auch Bohrungen ohne Länge mit Beilage
                    && current.Length == 2) // Achsen: 1 + 2 = Länge + Beilagenart
                {
                    int indX = m_klassifizierung1.AnalyseIndex(current[0]);
                    int indY = m_klassifizierung2.AnalyseIndex(current[1]);

                    if (indX != -1 && indY != -1)
                        belegung[indX, indY]++;
                }
            }

            return belegung;
        }
        public void PaintInto(Graphics g)
        {
            // The Paint handler ignores the clip rectangle, so an empty one still renders the
            // whole grid into g. Sizes still come from this control's Width and Height.
            PaintEventArgs args = new PaintEventArgs(g, Rectangle.Empty);
            Edit2dGrid_Paint(this, args);
        }
        private void Edit2dGrid_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn until both axes, the common classification and both axis data sets
            // are assigned, or while initialising.
            if (m_klassifizierung1 == null || m_klassifizierung2 == null || m_klassifizierungCommon == null
                || m_data1 == null || m_data2 == null
                || Initializing)
                return;

            int[,] belegungen = null;

            // die Rechtecke müssen auch für GetCell berechnet werden
            CalcRects();

            // The count table is built when either flag needs it. This keeps belegungen non-null
            // wherever ShowNonemptyOnly reads it below.
            if (m_bShowBelegung || m_bShowNonemptyOnly)
                belegungen = GetBelegungen();

            if (this.BackColor != Color.Transparent)
                e.Graphics.Clear(this.BackColor);

            int x, y;
            for (x = 0; x < m_klassifizierung1.Count; x++)
            {
                for (y = 0; y < m_klassifizierung2.Count; y++)
                {
                    // Cells are numbered column-major. With 3 rows, column 1 row 2 gives 1*3+2 =
                    // 5, the index into KlassifizierungCommon. GetCellID uses the same formula.
                    int outerID = (x * m_klassifizierung2.Count + y); // ID in m_classCommon
                    // Flips the row so class 0 lands in the bottom slider row. With 3 rows, y=0 is
                    // plotted at row 2.
                    int plotX = x, plotY = m_klassifizierung2.Count - y - 1;

                    // Cells beyond the length of the common classification get neither fill nor
                    // count.
                    if (outerID < m_klassifizierungCommon.Count)
                    {
                        // In non-empty-only mode, cells with zero count are left unfilled. The
                        // count text below is still drawn if ShowBelegung is on.
                        if (!m_bShowNonemptyOnly || belegungen[x, y] > 0)
                        {
                            Brush brush = m_klassifizierungCommon[x * m_klassifizierung2.Count + y].farbe.ToGDI();
                            e.Graphics.FillRectangle(brush,
                                 m_slidersX[(int)plotX], m_slidersY[(int)plotY],
                                 m_slidersX[(int)plotX + 1] - m_slidersX[(int)plotX],
                                 m_slidersY[(int)plotY + 1] - m_slidersY[(int)plotY]);
                        }

                        if (m_bShowBelegung)
                        {
                            // Two lines per cell: the count, then the localized label.
                            string txt = string.Format("{0}\n{1}",
                                 belegungen[x, y], localizedTextFaelle);
                            RectangleF rect = new RectangleF(
                                m_slidersX[(int)plotX], m_slidersY[(int)plotY],
                                m_slidersX[(int)plotX + 1] - m_slidersX[(int)plotX],
                                m_slidersY[(int)plotY + 1] - m_slidersY[(int)plotY]);

                            TextPaint.Draw(e.Graphics.FromGDI(), txt, this.Font.FromGDI(),
                                SystemBrushes.WindowText.FromGDI(), rect.FromGDI(), s_sfCenter.FromGDI());
                        }
                    }
                }
            }

            // The square start cap applies to the frame. The arrow end cap and 3-pixel width are
            // set afterwards, so only the two axis lines get arrowheads.
            Pen pen = new Pen(this.ForeColor, 1f);
            pen.StartCap = LineCap.Square;
            e.Graphics.DrawRectangle(pen, this.UsableBounds);
            pen.EndCap = LineCap.ArrowAnchor;
            pen.Width = 3;
            // Y axis runs from bottom-left upwards, matching the flipped row order.
            e.Graphics.DrawLine(pen, this.UsableBounds.Left, this.UsableBounds.Bottom, this.UsableBounds.Left, this.UsableBounds.Top);
            e.Graphics.DrawLine(pen, this.UsableBounds.Left, this.UsableBounds.Bottom, this.UsableBounds.Right, this.UsableBounds.Bottom);
            pen.Dispose();
        }

        /// <summary>
        /// Fills m_slidersX and m_slidersY with n+1 boundaries for n classes per axis. Returns
        /// without touching the old lists if any classification or axis data set is missing.
        /// </summary>
        private void CalcRects()
        {
            if (m_klassifizierung1 == null || m_klassifizierung2 == null
                || m_klassifizierungCommon == null || m_data1 == null || m_data2 == null)
                return;

            m_slidersX.Clear();
            m_slidersY.Clear();

            if (!m_bUsedScaledFields)
            {
                int x = m_klassifizierung1.Count;
                for (int i = 0; i < x; i++)
                    m_slidersX.Add(this.UsableBounds.Left + (i * this.UsableBounds.Width / x));
                m_slidersX.Add(this.UsableBounds.Right);

                int y = m_klassifizierung2.Count;
                for (int i = 0; i < y; i++)
                    m_slidersY.Add(this.UsableBounds.Top + (i * this.UsableBounds.Height / y));
                m_slidersY.Add(this.UsableBounds.Bottom);
            }
            else
            {
                int valXMax = 0, valXMin = 0;
                int valYMax = 0, valYMin = 0;

                // Axis limits come from the classifications' forced minimum and maximum. A NaN
                // from ForceToDouble means no usable forced value.
                double
                    // Achsen X,Y
                    minX = NumericSimulation.ForceToDouble(
                      m_klassifizierung1.ForceMin, m_klassifizierung1.DataType),
                    maxX = NumericSimulation.ForceToDouble(
                      m_klassifizierung1.ForcedMax, m_klassifizierung1.DataType),
                    minY = NumericSimulation.ForceToDouble(
                      m_klassifizierung2.ForceMin, m_klassifizierung2.DataType),
                    maxY = NumericSimulation.ForceToDouble(
                      m_klassifizierung2.ForcedMax, m_klassifizierung2.DataType);

                // A missing limit falls back to the smallest or largest value found in the
                // corresponding axis data.
                if (double.IsNaN(minX) || double.IsNaN(maxX))
                {
                    IComparable comp1, comp2;
                    Klassifizierung.GetMinMax(m_data1, 
                        m_klassifizierung1.DataType, out comp1, out comp2);

                    if (double.IsNaN(minX))
                        minX = NumericSimulation.ForceToDouble(comp1, m_klassifizierung1.DataType);
                    if (double.IsNaN(maxX))
                        maxX = NumericSimulation.ForceToDouble(comp2, m_klassifizierung1.DataType);
                }

                if (double.IsNaN(minY) || double.IsNaN(maxY))
                {
                    IComparable comp1, comp2;
                    Klassifizierung.GetMinMax(m_data2,
                        m_klassifizierung2.DataType, out comp1, out comp2);

                    if (double.IsNaN(minY))
                        minY = NumericSimulation.ForceToDouble(comp1, m_klassifizierung2.DataType);
                    if (double.IsNaN(maxY))
                        maxY = NumericSimulation.ForceToDouble(comp2, m_klassifizierung2.DataType);
                }

                double
                  rangeX = maxX - minX,
                  rangeY = maxY - minY;

                for (int x = 0; x < m_klassifizierung1.Count; x++)
                {
                    double
                        // Achsen X,Y
                        hu = NumericSimulation.ForceToDouble(
                          ((Werteklasse)m_klassifizierung1[x]).von, m_klassifizierung1.DataType);
                    // An open lower bound (NaN) on a class starts at the axis minimum. An open
                    // upper bound below ends at the axis maximum.
                    if (double.IsNaN(hu))
                        hu = minX;

                    double
                        // Achsen X,Y
                        ho = NumericSimulation.ForceToDouble(
                          ((Werteklasse)m_klassifizierung1[x]).bis, m_klassifizierung1.DataType);
                    if (double.IsNaN(ho))
                        ho = maxX;

                    double range = ho - hu;

                    int
                      length = (int)(range * this.Width / rangeX);
                    valXMin = valXMax;
                    valXMax += length;

                    // Trennleiste links
                    m_slidersX.Add(valXMin);
                }

                // Trennleiste rechts
                m_slidersX.Add(valXMax);


                for (int y = 0; y < m_klassifizierung2.Count; y++)
                {
                    double
                        // Achsen X,Y
                        hu = NumericSimulation.ForceToDouble(
                          ((Werteklasse)m_klassifizierung2[y]).von, m_klassifizierung2.DataType);
                    if (double.IsNaN(hu))
                        hu = minY;

                    double
                        // Achsen X,Y
                        ho = NumericSimulation.ForceToDouble(
                          ((Werteklasse)m_klassifizierung2[y]).bis, m_klassifizierung2.DataType);
                    if (double.IsNaN(ho))
                        ho = maxY;

                    double range = ho - hu;

                    int
                      length = (int)(range * this.Height / rangeY);
                    valYMin = valYMax;
                    valYMax += length;

                    // Trennleiste oben
                    m_slidersY.Add(valYMin);
                }

                // Trennleiste unten
                m_slidersY.Add(valYMax);
            }
        }
        /// <summary>
        /// Returns {column, class row}. The first slider interval containing the point wins. A
        /// point past every column boundary yields column Count-1 of the slider list, one beyond
        /// the last cell. A point outside every row boundary yields row -1. Callers must
        /// range-check the result.
        /// </summary>
        public int[] GetCell(Point pt)
        {
            if (m_klassifizierung2 == null)
                return new int[2];

            int x;
            for (x = 0; x < m_slidersX.Count - 1; x++)
            {
                if (pt.X >= m_slidersX[x] && pt.X < m_slidersX[x + 1])
                    break;
            }

            int y;
            for (y = 0; y < m_slidersY.Count - 1; y++)
            {
                if (pt.Y >= m_slidersY[y] && pt.Y < m_slidersY[y + 1])
                    break;
            }

            // Converts the top-down slider row back to the class index. With 4 row boundaries (3
            // rows), slider row 0 gives class row 2.
            return new int[] { x, m_slidersY.Count - y - 2 };
        }

        /// <summary>
        /// Column-major cell index, the inverse of outerID in painting. No range check is done
        /// here.
        /// </summary>
        public int GetCellID(Point pt)
        {
            int[] vals = GetCell(pt);
            return vals[1] + (m_klassifizierung2.Count * vals[0]);
        }

        private void Edit2dGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (m_klassifizierung1 == null || m_klassifizierung2 == null || m_klassifizierungCommon == null)
                return;
            // Cells are checked against both axis counts before the common index is computed,
            // because GetCell can return out-of-range values.
            int[] cell = GetCell(new Point(e.X, e.Y));
            if (cell[0] < 0 || cell[0] >= m_klassifizierung1.Count || cell[1] < 0 || cell[1] >= m_klassifizierung2.Count)
                return;
            int id = GetCellID(new Point(e.X, e.Y));
            if (id >= m_klassifizierungCommon.Count)
                return;
            Werteklasse werteklasse = m_klassifizierungCommon[id];

            BrushEditForm dlg = new BrushEditForm();
            dlg.Pinsel = werteklasse.farbe;
            // Cancelling leaves the cell's brush unchanged.
            if (dlg.ShowDialog(this) == DialogResult.Cancel)
                return;

            werteklasse.farbe = dlg.Pinsel;
            // Marks the colour as user-chosen. No repaint is requested here.
            werteklasse.FarbeExplizit = true;
        }
        #endregion

        #region edit mode (internal)

        /// <summary>
        /// Nesting counter: each BeginInit needs a matching EndInit before repaints resume.
        /// </summary>
        private int m_nEditCount = 0;
        private bool Initializing
        {
            get { return m_nEditCount > 0; }
        }
        /// <summary>
        /// Blockiert Ereignisse bis EndInit aufgerufen wird.
        /// </summary>
        public void BeginInit()
        {
            m_nEditCount++;
        }
        /// <summary>      
        /// Gibt Ereignisse wieder frei.
        /// </summary>
        public void EndInit()
        {
            // Does not repaint on reaching zero; callers must refresh or set a data property
            // afterwards.
            m_nEditCount--;
        }
        #endregion

        private void Edit2dGrid_MouseHover(object sender, EventArgs e)
        {
        }

        private void Edit2dGrid_MouseMove(object sender, MouseEventArgs e)
        {
            m_ptMouse = new Point(e.X, e.Y);

            // Any exception, such as an index outside the classifications when the pointer is not
            // over a cell, leaves the current tooltip as it is.
            try
            {
                int[] cellMouse = this.GetCell(m_ptMouse);
                int axisLength = m_klassifizierung1.Count;

                Werteklasse wkAxis = m_klassifizierung1[cellMouse[0]];
                Werteklasse wkTrans = m_klassifizierung2[cellMouse[1]];

                string txtTip = (wkAxis == null || wkTrans == null ? string.Empty :
                    wkAxis.ToString() + "\n" + wkTrans.ToString());
                // Sets the tip only when its text changes, so moving within one cell does not
                // reset the tooltip.
                if (m_tooltip.GetToolTip(this) != txtTip)
                    m_tooltip.SetToolTip(this, txtTip);
            }
            catch
            {
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Loads the localized label and the control's resources, then wires the paint and mouse
        /// handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Edit2dGrid));
            this.localizedTextFaelle = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.SuspendLayout();
            // 
            // localizedTextFaelle
            // 
            resources.ApplyResources(this.localizedTextFaelle, "localizedTextFaelle");
            // 
            // Edit2dGrid
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Font = null;
            this.Name = "Edit2dGrid";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Edit2dGrid_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Edit2dGrid_MouseMove);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Edit2dGrid_MouseDoubleClick);
            this.MouseHover += new System.EventHandler(this.Edit2dGrid_MouseHover);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
