/*
 * Shows every vertex of an area or border in a modeless wizard with a clickable coordinate table
 * and a formatted text overview. While the dialog is open, a paint hook on the map host draws a
 * crosshair at the clicked coordinate and small numbered squares at all vertices. OnExecute adapts
 * the element's shape through IGeometryVisualization and feeds each part's points both to the
 * table and to the overview text. It then hands the concatenated point list to _PointMarker. Table
 * clicks raise HighlightPoint, which _PointMarker turns into a scroll and a repaint. Closing the
 * wizard unhooks that handler and disposes the marker, so the host stops painting the overlay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMMapObjectWrapperCommands
{
    /// <summary>Zeigt die Stützpunkte eines Gebiets in einem Dialog an. Ein Klick in die Koordinatentabelle markiert
    /// den Stützpunkt in der Karte.</summary>
    internal class CommandKoordinatenAnzeigen : Common.CommandSupport.XamlCommand
    {
        public static string CommandName = "MapObjectWrapper.ShowContour";


        #region _PointMarker
        /// <summary>
        /// Owns the overlay on the wrapper's host control and stays subscribed to CustomPaint from
        /// construction until Dispose. It draws nothing while the marked point is (0,0), which is
        /// also its state before the first highlight.
        /// </summary>
        private class _PointMarker : IDisposable
        {
            private MapObjectWrapper m_mow;
            private WindowlessHostControl m_host;
            /// <summary>
            /// Marked coordinate in the wrapper's own coordinate space; it is converted with
            /// CompositeTransform on every paint, so the crosshair follows zooming and scrolling.
            /// </summary>
            private PointF m_ptCurrentMark;

            /// <summary>
            /// Vertices of all parts in the same space as the marked point; while this is null
            /// (before SetAllPoints), only the crosshair is drawn.
            /// </summary>
            private List<PointF> m_allPoints;

            private static Pen s_penMark = new Pen(Color.Black, 0);
            private static Pen s_penPoints = new Pen(Color.Red, 0);
            /// <summary>
            /// Created at 4 pt but swapped for a 16 pt font on the first paint that draws vertices;
            /// the field is static, so the swap is shared by every marker.
            /// </summary>
            private static Font s_fontDump = new Font("Times New Roman", 4, FontStyle.Italic, GraphicsUnit.Point);

            /// <summary>Zeichnet eine Hilfsmarkierung. Achtung! Die Marker bleiben im Control nach dem Ende des Commands stehen
            /// und verschwinden also nicht mehr</summary>
            public _PointMarker(MapObjectWrapper mow)
            {
                m_mow = mow;
                // Without a WindowlessHostControl no paint hook is attached, so nothing is drawn
                // and OnHighlightPoint does not scroll.
                m_host = m_mow.Control as WindowlessHostControl;
                if (m_host != null)
                    m_host.CustomPaint += m_host_CustomPaint;
            }

            public void SetAllPoints(IEnumerable<PointF> allPoints)
            {
                // Copies the sequence, so later changes to the caller's list do not alter what is
                // drawn.
                m_allPoints = new List<PointF>(allPoints);
            }

            private void m_host_CustomPaint(object sender, PaintEventArgsF e)
            {
                if (m_ptCurrentMark.IsEmpty)
                    return;

                var tfm = m_mow.CompositeTransform;
                if (tfm == null)
                    return;

                // Converts the world point to host pixels; the two lines below then span the whole
                // host width and height through that pixel.
                var ptRaster = m_ptCurrentMark.TransformPoint(tfm);

                var g = e.Graphics;
                g.DrawLine(s_penMark, 0, ptRaster.Y, m_host.Width, ptRaster.Y);
                g.DrawLine(s_penMark, ptRaster.X, 0, ptRaster.X, m_host.Height);

                if (m_allPoints != null)
                {
                    // Transforms a copy, so m_allPoints keeps its untransformed coordinates for
                    // the next paint.
                    var allPoints = m_allPoints.ToArray();
                    tfm.TransformPoints(allPoints);
                    var rcPoint = new RectangleF(PointF.Empty, new SizeF(10, 10));
                    var iPointEvery = Math.Max(1, allPoints.Length / 10);
                    var seen = new HashSet<PointF>();
                    if (s_fontDump.Size != 16)
                    {
                        s_fontDump.Dispose();
                        s_fontDump = new Font("Times New Roman", 16, FontStyle.Italic, GraphicsUnit.Point);
                    }
                    // Position of the last labelled vertex. It starts at (0,0), so a first vertex
                    // within 25 pixels of the host origin gets no number.
                    var ptLastCoordinateIndex = PointF.Empty;
                    for (int i = 0; i < allPoints.Length; i++)
                    {
                        // Each vertex gets a 10 x 10 square centred on its pixel position.
                        rcPoint = rcPoint.CenterOn(allPoints[i]);
                        g.DrawRectangle(s_penPoints, rcPoint.Left, rcPoint.Top, rcPoint.Width, rcPoint.Height);
                        // Thins out the labels: a vertex is numbered only if it lies more than 25
                        // pixels from the previously numbered one. For example, with vertices at x
                        // = 100, 110 and 130 on one row, 100 gets "1", 110 is 10 px away and gets
                        // none, and 130 is 30 px from 100 and gets "3".
                        if (ptLastCoordinateIndex.DistanceTo(allPoints[i]) > 25)
                        {
                            // Numbers are 1-based indices into the concatenated list of all parts,
                            // so they keep counting from one part into the next.
                            string sDump = string.Format("{0}", i+1);
                            PointF ptString = new PointF(rcPoint.Right, rcPoint.Top);
                            // If a position already carries a label, for example a closing vertex
                            // equal to the first, the new label moves 15 pixels down (1.5 times
                            // the square height) so both numbers stay readable.
                            if (seen.Contains(allPoints[i]))
                                ptString.Y += rcPoint.Height*1.5f;
                            g.DrawString(sDump, s_fontDump, Brushes.Red, ptString);
                            seen.Add(allPoints[i]);
                            ptLastCoordinateIndex = allPoints[i];
                        }

                    }
                }
            }

            /// <summary>
            /// Handles the coordinate table's HighlightPoint event. It stores the clicked
            /// coordinate even when no transform is available, then passes its position to the zoom
            /// target's ScrollRect. Invalidating the host then re-runs m_host_CustomPaint.
            /// </summary>
            public void OnHighlightPoint(object sender, PageKoordinatenlistecs.HighlightPointArgs e)
            {
                m_ptCurrentMark = e.Koordinate;

                var tfm = m_mow.CompositeTransform;
                if (tfm == null)
                    return;

                var ptRaster = m_ptCurrentMark.TransformPoint(tfm);
                if (m_host != null)
                {
                    // Converts from host pixels back into the zoom target's coordinates with its
                    // inverse transform, the space that ScrollRect is given.
                    PointF ptScroll = ptRaster.TransformPoint(m_host.ZoomTarget.InverseCompositeTransform);
                    m_host.ZoomTarget.ScrollRect(ptScroll);
                    m_host.Invalidate();
                }
            }

            /// <summary>
            /// Unhooks the paint handler and invalidates once more, so the host repaints without
            /// the crosshair and squares. A second call does nothing because m_host is then null.
            /// </summary>
            public void Dispose()
            {
                if (m_host != null)
                {
                    m_host.CustomPaint -= m_host_CustomPaint;
                    m_host.Invalidate();
                }
                m_host = null;
            }
        }
        #endregion _PointMarker
        #region Visualisation
        /// <summary>
        /// Gives border and area shapes a common view, so OnExecute can list parts, points, hole
        /// flags and areas without knowing the geometry type.
        /// </summary>
        private interface IGeometryVisualization
        {
            IEnumerable<IGeometryVisualizationPart> GetParts();
        }
        private interface IGeometryVisualizationPart
        {
            bool IsHole();
            int PointCount { get; }
            PointF[] Points { get; }
            double GetArea();
        }
        #endregion // Visualisation

        #region PolyPolylineVisualization

        private class PolyPolylineVisualization : IGeometryVisualization
        {
            private PolyPolylineF m_polypoly;

            public PolyPolylineVisualization(PolyPolylineF polypoly)
            {
                m_polypoly = polypoly;
            }

            public IEnumerable<IGeometryVisualizationPart> GetParts()
            {
                for (int i = 0; i < m_polypoly.PolylineCount; i++)
                {
                    yield return new PolyPolylineVisualizationPart(m_polypoly.GetPolyline(i));
                }
            }

            /// <summary>
            /// Border lines enclose nothing, so their parts are never holes and report an area of
            /// 0.
            /// </summary>
            private class PolyPolylineVisualizationPart:IGeometryVisualizationPart
            {
                private PolylineF m_polyline;
                public PolyPolylineVisualizationPart(PolylineF polyline)
                {
                    m_polyline = polyline;
                }
                public bool IsHole()
                {
                    return false;
                }

                public int PointCount
                {
                    get { return m_polyline.PointCount; }
                }

                public PointF[] Points
                {
                    get { return m_polyline.Points; }
                }

                public double GetArea()
                {
                    return 0;
                }
            }
        }

        #endregion PolyPolylineVisualization
        #region PolyPolygonVisualization
        private class PolyPolygonVisualization : IGeometryVisualization
        {
            private PolyPolygonF m_polypoly;

            public PolyPolygonVisualization(PolyPolygonF polypoly)
            {
                m_polypoly = polypoly;
            }

            public IEnumerable<IGeometryVisualizationPart> GetParts()
            {
                for (int i = 0; i < m_polypoly.PolygonCount; i++)
                {
                    // The hole flag is read from the PolyPolygonF by part index and stored
                    // alongside the part.
                    yield return new PolyPolygonVisualizationPart(m_polypoly.GetPolygon(i), m_polypoly.IsHole(i));
                }
            }

            private class PolyPolygonVisualizationPart : IGeometryVisualizationPart
            {
                private PolygonF m_polygon;
                private bool m_bIsHole;
                public PolyPolygonVisualizationPart(PolygonF polygon, bool bIsHole)
                {
                    m_polygon = polygon;
                    m_bIsHole = bIsHole;
                }

                public bool IsHole()
                {
                    return m_bIsHole;
                }

                public int PointCount
                {
                    get { return m_polygon.PointCount; }
                }

                public PointF[] Points
                {
                    get { return m_polygon.Points; }
                }

                public double GetArea()
                {
                    return m_polygon.Area;
                }
            }

        }
        #endregion PolyPolygonVisualization

        private MapObjectWrapper m_mow;

        /// <summary>
        /// Builds a caption of three segments joined by backslashes, with the wrapper's ToString in
        /// the middle.
        /// </summary>
        private static string GetCommandCaption(MapObjectWrapper mow)
        {
            return string.Format("{0}\\{1}\\{2}", "Koordinaten", mow.ToString(), "Stützpunkte anzeigen");
        }

        public CommandKoordinatenAnzeigen(MapObjectWrapper mow)
            : base(CommandName, GetCommandCaption(mow))
        {
            m_mow = mow;
        }

        /// <summary>Gibt die Kartenaustragungsdaten zurück</summary>
        public ILayerElement Element
        {
            get { return m_mow.Element; }
        }


        protected override void OnUpdate(Common.CommandSupport.CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Offered only when the wrapper has a control and the element is an area or a border;
            // Enabled always mirrors Visible.
            Visible = m_mow != null && m_mow.Control != null && (Element is IElementArea || Element is IElementBorder);
            Enabled = Visible;
        }

        protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs executeArgs)
        {
            if (m_mow?.Control == null)
                return;

            var wizard = new WizardDialog();
            wizard.ShowInTaskbar = false;
            wizard.WizardMode = WizardModes.Wizard97Header;
            wizard.UsePageCaptionAsTitle = false;
            wizard.Title = Text;

            // Page order in Pages: the clickable table comes first and the text overview second.
            var pageList = new PageKoordinatenlistecs();
            wizard.Pages.Add(pageList);
            pageList.Caption = "Koordinatentabelle";
            pageList.Description = "Klicken in die Tabelle markiert die Koordinate";
            var page = new PageRtfContent();
            wizard.Pages.Add(page);
            page.Description = "Koordinatenübersicht";
            page.Caption = "Koordinatenübersicht";

            IGeometryVisualization visualization = null;
            {
                // Border geometry is tried before polygon geometry, so an element implementing
                // both is shown as polylines without holes or areas.
                var polyborder = Element as IPolylineBound;
                if (polyborder != null)
                    visualization = new PolyPolylineVisualization(polyborder.Outline);
                else
                {
                    var polygon = Element as IPolygonBound;
                    if (polygon != null)
                        visualization = new PolyPolygonVisualization(polygon.Shape);
                }
            }
            // Returns before the marker exists, so an unsupported element attaches no paint
            // handler and no dialog is shown.
            if (visualization == null)
                return;


            // The text mixes HTML-style tags with RTF control words and is passed as-is to
            // SetIncompleteRtf.
            StringBuilder text = new StringBuilder();
            text.Append(string.Format("<B>Geografiedaten zu Gebiet {0}</B><BR>", Element));

            var pm = new _PointMarker(m_mow);
            // Subscribed before any point is added to the table, and removed only in the
            // FormClosing handler below.
            pageList.HighlightPoint += pm.OnHighlightPoint;

            var lPolygonPoints = new List<PointF>();//Alle Polygonpunkte in Rasterkoordinaten

            // ii is the 0-based part index; it is used in the heading and passed with each point
            // to the table.
            var lstrParts = visualization.GetParts();
            for (int ii = 0; ii < lstrParts.Count(); ii++)
            {
                var part = lstrParts.ElementAt(ii);

                string sFlag = part.IsHole() ? "(Loch)" : "";
                text.Append(string.Format("<BR><B>Teilpolygon {0} {1}</B> ({2} Stützpunkte. Fläche={3})<BR>", ii, sFlag, part.PointCount, part.GetArea()));

                var ptLast = PointF.Empty;
                // Chooses decimal places for about nine significant digits. For 1234.5, log10 is
                // 3.09; minus 9 gives -5.91, the ceiling is -5, and negated that is 5 decimals. A
                // value of 0.5 gives 9 decimals, and values of 1e9 and above clamp to 0.
                int _numDigits(float value)
                {
                    return Math.Max(0, (int)(-Math.Ceiling(Math.Log10(Math.Abs(value)) - 9)));
                }
                for (int i=0;i<part.PointCount;i++)
                {
                    pageList.AddKoordinate(part.Points[i], ii);
                    bool bBetween = i > 0 && part.Points[i] == part.Points[i - 1];
                    if (bBetween)
                        text.Append("\\ul ");
                    int iCountNumDigits = _numDigits(part.Points[i].X);
                    string sX= part.Points[i].X.ToString("F" + iCountNumDigits);
                    iCountNumDigits = _numDigits(part.Points[i].Y);
                    string sY= part.Points[i].Y.ToString("F"+ iCountNumDigits);
                    text.Append(sX);
                    // X and Y are separated by the current UI culture's list separator rather than
                    // by a fixed character.
                    text.Append(CultureInfo.CurrentUICulture.TextInfo.ListSeparator);
                    text.Append(sY);
                    text.Append("<BR>");
                    if (bBetween)
                        text.Append("\\ul0 ");
                    lPolygonPoints.Add(part.Points[i]);
                }
            }
            
            // Passed only after all parts are processed, because SetAllPoints copies the list at
            // this moment.
            pm.SetAllPoints(lPolygonPoints);
            page.SetIncompleteRtf(text.ToString());
            // Show is modeless, so OnExecute returns while the dialog stays open and the marker
            // keeps painting.
            wizard.Show(executeArgs.GetParentWindow());
            // This handler captures pm and pageList and is the only place that unhooks and
            // disposes the marker, so the overlay lasts as long as the dialog.
            wizard.FormClosing += (_e, _a) =>
            {
                pageList.HighlightPoint -= pm.OnHighlightPoint;
                pm.Dispose();
            };
        }
    }
}
