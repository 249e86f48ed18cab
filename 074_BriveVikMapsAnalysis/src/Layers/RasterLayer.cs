/*
 * Draws a grid-based raster analysis as a map layer. On each paint it groups the values of the
 * analysis's first data column by the raster cell each row falls into, aggregates each cell with
 * the configured aggregation mode, classifies the result into a brush and fills the cell
 * rectangle. Grid lines follow when the grid colour is not fully transparent. The cell-to-values
 * dictionary built during painting is also what hit testing and polygon selection read, so those
 * see the cells as of the last paint. An optional mask clips drawing through a clip state saved in
 * the begin step and restored in the end step, and the cells are exposed as virtual children keyed
 * by RasterLocation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Services;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;
using LTDrawing = BriveVik.Drawing;
using RasterLocation = BriveVik.Maps.Analysis.Common.Rasterizer.RasterLocation;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Layers
{
    /// <summary>
    /// Eine Kartenschicht auf der eine Rasteranalyse gezeichnet wird.
    /// </summary>
    [PreventSerializeChilds]
    public class RasterLayer : SelfDrawnAnalysisLayer
    {
        /// <summary>
        /// Maps each raster cell to the data values of the rows lying in it; cells without rows get
        /// no entry. It is rebuilt on every internalDrawContent and read by GetChildsAt and
        /// GetChildsIn.
        /// </summary>
        private Dictionary<RasterLocation, ArrayList> m_rasterLocToData = new Dictionary<RasterLocation, ArrayList>();

        /// <summary>
        /// Links the begin and end steps of one paint pass: set only when a mask exists, then
        /// restored and reset to null in internalEndDrawContent.
        /// </summary>
        private IGraphicsStateEx gsFormerClip;

        /// <summary>
        /// Rastergitteranalyse, die auf dieser Kartenschicht angezeigt wird.
        /// </summary>
        protected internal Rasteranalyse Rasteranalyse
        {
            get
            {
                // Yields null when no analysis is set; CheckAnalysis keeps analyses of any other
                // type from being set.
                return Analyse as Rasteranalyse;
            }
        }

        protected override void CreateCustomSignatureScalingController()
        {
            // Ohne Custom-Signatur-Skalierung.
        }


        protected override int InternalGetZOrderBlock()
        {
            //...weit unten
            return 1100;
        }

        protected override bool CheckAnalysis(Analysis a)
        {
            // Null passes on to the base check so the analysis can be cleared, while a non-null
            // analysis of another type is rejected with an exception.
            if (a != null && !(a is Rasteranalyse))
            {
                throw new Exception("a muss vom Typ Rasteranalyse sein");
            }
            return base.CheckAnalysis(a);
        }

        /// <summary>
        /// Vor dem setzen der neuen Analyse.
        /// </summary>
        protected override void BeforeSetNewAnalyse()
        {
            base.BeforeSetNewAnalyse();

            //von der aktuellen Analyse abhaengen:
            if (Analyse != null)
            {
                // Detaching here, before the analysis is replaced, pairs with AfterSetNewAnalyse
                // so the layer is not left listening to an old analysis or subscribed twice.
                Analyse.Changed -= Analyse_Changed;
            }
        }

        /// <summary>
        /// Nach dem setzen der neuen Analyse.
        /// </summary>
        protected override void AfterSetNewAnalyse()
        {
            base.AfterSetNewAnalyse();

            //Events der neuen Analyse registrieren.
            if (Analyse != null)
            {
                Analyse.Changed += Analyse_Changed;
            }
        }

        /// <summary>
        /// Only AnalysisEventArgs are examined; other event argument types are ignored.
        /// </summary>
        private void Analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            AnalysisEventArgs ea = e as AnalysisEventArgs;
            if (ea == null) 
            {
                return; 
            }

            // Category is a bit set, so a change that carries ForegroundImageChanged together with
            // other flags still repaints, and changes without that flag do not.
            if ((ea.Category & ChangeCategory.ForegroundImageChanged) != 0)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Fuellt
        /// </summary>
        private void RefillRasterLocToData()
        {
            //man bemeube sich um den ersten der rasters:
            IDataSource dataSource = Rasteranalyse.GeoReferencableSelectedTable;
            Rasterizer resultRaster = Rasteranalyse.RasteranalyseImplementation.Rasterizer;
            // Only the first entry of DataColumnNames feeds the raster values.
            var dataCol = dataSource.Columns[Rasteranalyse.DataColumnNames[0]];
            int i;
            ColumnPropertyDescriptor dataColProp = dataCol.PropertyDescriptor;

            //erst leeren:
            m_rasterLocToData.Clear();

            //dann fuellen:
            for (i = 0; i < dataSource.Count; i++)
            {
                // The value and the cell are both taken from the same source and row index i, so
                // each value lands in the cell of its own row.
                object dataValue = dataColProp.GetValue(dataSource[i]);

                //zu welcher rastercell gehoert das objekt?:
                RasterLocation rasterPos = Rasteranalyse.GetCell(dataSource, i);

                ArrayList alData;
                // A cell seen for the first time gets a new list; for a known cell the assignment
                // below stores the same list again. Example: rows 0 and 3 in one cell give one
                // entry holding two values.
                if( !m_rasterLocToData.TryGetValue (rasterPos, out alData)
                    )
                {
                    alData = new System.Collections.ArrayList();
                }

                alData.Add(dataValue);
                m_rasterLocToData[rasterPos] = alData;
            }
        }

        /// <summary>
        /// Zieht zu der angegebenen Zeile der OrignalTable die zugehoerige Rastercell.
        /// </summary>
        /// <param name="nOriginalDataRow">Zeile aus der OrignalTable (!)</param>
        /// <returns></returns>
        public RasterLocation GetRasterLocationForDataRow(int nOriginalDataRow)
        {
            //man bemeube sich um den ersten der rasters:
            IDataSource dataSource = Rasteranalyse.Table;
            Rasterizer resultRaster = Rasteranalyse.RasteranalyseImplementation.Rasterizer;
            // Indices above the row count of Table are rejected before GetCell is asked for the
            // cell.
            if (nOriginalDataRow > dataSource.Count)
            {
                throw new ArgumentException("nOriginalDataRow");
            }

            RasterLocation rasterPos = Rasteranalyse.GetCell(Rasteranalyse.Table, nOriginalDataRow);
            return rasterPos;
        }

        /// <summary>
        /// Zieht zu der angegebenen Zelle (Rasterkename + Spaltenindex) die in ihr enthaltenen
        /// Zeilen aus der Orignal-DataSource.
        /// </summary>
        /// <param name="rLoc">Raserkennung</param>
        /// <returns>Ergebnis</returns>
        public int[] GetContainedRows(RasterLocation rLoc)
        {
            //man bemeube sich um den ersten der rasters:
            IDataSource dataSource = Rasteranalyse.Table;
            Rasterizer resultRaster = Rasteranalyse.RasteranalyseImplementation.Rasterizer;

            // Filled by scanning every row of Table and comparing its cell with rLoc through
            // object.Equals. The indices come out ascending, and the array is empty when no row
            // lies in the cell.
            List<int> result = new List<int>();

            var dataCol = dataSource.Columns[Rasteranalyse.DataColumnNames[0]];
            ColumnPropertyDescriptor dataColProp = dataCol.PropertyDescriptor;

            IGeocoderComponent ste = Rasteranalyse.Geocoder;

            int i;
            for (i = 0; i < Rasteranalyse.Table.Count; i++)
            {
                object dataValue = dataColProp.GetValue(dataSource[i]);

                //zu welcher rastercell gehoert das objekt?:
                RasterLocation rasterPos = Rasteranalyse.GetCell(dataSource, i);

                //liegt die angefragte?
                if( object.Equals(rLoc, rasterPos) )
                {
                    result.Add(i);
                }
            }

            return result.ToArray();
        }

        protected override void internalBeginDrawContent(PaintArgs e)
        {
            // The current clip is saved and narrowed to the mask polygon before base drawing, so
            // cells outside the mask are not painted.
            if (this.Mask != null)
            {
                gsFormerClip = e.Graphics.SaveClip();
                PolygonClippingOps.IntersectClip(e.Graphics, this.Mask.ToPolyPolygon());
            }

            base.internalBeginDrawContent(e);
        }

        protected override void internalEndDrawContent(PaintArgs e)
        {
            // The saved clip is restored before the mask outline is drawn, so the outline itself
            // is not cut off by the mask clip.
            base.internalEndDrawContent(e);

            PolyPolygonF mpolyMask = this.Mask.ToPolyPolygon();
            if (mpolyMask != null)
            {
                if (gsFormerClip != null)
                {
                    e.Graphics.RestoreClip(gsFormerClip);
                }

                // An alpha of zero means a fully transparent grid colour, so the outline is
                // skipped just like the grid.
                if (Rasteranalyse.RasteranalyseImplementation.ColorGrid.A > 0)
                {
                    LTDrawing.Pen penGrid = new LTDrawing.Pen(Rasteranalyse.RasteranalyseImplementation.ColorGrid, 0);
                    e.Graphics.DrawPath(penGrid, mpolyMask.GetPath(e.Graphics.DrawingFactory));
                }
            }
            // Reset so that a later pass without a mask does not restore a stale clip state.
            gsFormerClip = null;
        }

        /// <summary>
        /// Zeichnet eine einzelne Rastercell.
        /// </summary>
        /// <param name="e">EventParameter.</param>
        /// <param name="frtBounds">Zielbereich.</param>
        /// <param name="br">Fuellung der Zelle.</param>
        private void DrawRasterCell(PaintArgs e, LTDrawing.RectangleF frtBounds, LTDrawing.Brush br)
        {
            // Die rasterizer-Brushes brauchen keinen Rotationsinplace,
            // da lediglich Verzerrungsinvariante Brushes untersttzt werden.
            using (PrepareBrushInplaceScope scope = new PrepareBrushInplaceScope(br))
            {
                // The scope prepares the brush for this cell rectangle and is disposed after the
                // fill.
                scope.PrepareForDrawing(e.Graphics, frtBounds);

                e.Graphics.FillRectangle(scope.Brush, frtBounds);
            }
        }

        private void DrawGrid(PaintArgs e)
        {
            // Grid lines need the viewport bounds of the parent geographic area; without such a
            // parent nothing is drawn.
            var geoArea = this.Parent as BriveVik.WindowlessComponents.Special.Predefined.GeographicArea;
            if (geoArea == null) { return; }

            LTDrawing.Pen penGrid = new LTDrawing.Pen(Rasteranalyse.RasteranalyseImplementation.ColorGrid, 0);
            Rasterizer resultRaster = Rasteranalyse.RasteranalyseImplementation.Rasterizer;

            var bounds = geoArea.Viewport.Bounds;

            // The cells under two opposite viewport corners give the index range. Min and Max let
            // the loops run whichever way the indices grow on screen: topLeft.X = 7 and
            // bottomRight.X = 3 draws lines for columns 3 to 7.
            var topLeft = resultRaster.FindCell(new LTDrawing.PointF(bounds.Left, bounds.Top));
            var bottomRight = resultRaster.FindCell(new LTDrawing.PointF(bounds.Right, bounds.Bottom));

            int i, j;
            RasterLocation loc;

            // A vertical line depends only on the column's Left edge, so Y stays fixed; the
            // horizontal loop below fixes X in the same way. Each line spans the whole viewport.
            loc.Y = 0;
            for (i = Math.Min(topLeft.X, bottomRight.X); i <= Math.Max(topLeft.X, bottomRight.X); i++)
            {
                loc.X = i;
                float xPos = resultRaster.GetCellBounds(loc).Left;
                e.Graphics.DrawLine(penGrid, xPos, bounds.Top, xPos, bounds.Bottom);
            }

            loc.X = 0;
            for (j = Math.Min(topLeft.Y, bottomRight.Y); j <= Math.Max(topLeft.Y, bottomRight.Y); j++)
            {
                loc.Y = j;
                float yPos = resultRaster.GetCellBounds(loc).Top;
                e.Graphics.DrawLine(penGrid, bounds.Left, yPos, bounds.Right, yPos);
            }
        }

        /// <summary>
        /// Returns without drawing while no raster analysis or implementation exists. Only cells
        /// holding at least one row are filled, and the grid is drawn last so it lies over the
        /// cells.
        /// </summary>
        protected override void internalDrawContent(PaintArgs e)
        {
            if (Rasteranalyse == null || Rasteranalyse.RasteranalyseImplementation == null)
            {
                return;
            }

            // Belege das Objekt m_rasterLocToData neu.
            RefillRasterLocToData();

            Rasterizer resultRaster = Rasteranalyse.RasteranalyseImplementation.Rasterizer;

            LTDrawing.Brush br;
            // Resolved once per paint and reused for every cell.
            IAggregationMode aggModeObject = AggregationModeProvider.GetAggregationModeObject(Rasteranalyse.RasteranalyseImplementation.AggregationMode);

            //anzeigen:
            foreach (RasterLocation rasterPos in m_rasterLocToData.Keys)
            {
                // Each cell's values are handed to Calc as an array, the result is classified, and
                // the class's farbe brush fills the cell rectangle given by the rasterizer.
                LTDrawing.RectangleF cellBounds = resultRaster.GetCellBounds(rasterPos);

                //alle hier liegenden objekte (Collection ;-(
                ArrayList alData = m_rasterLocToData[rasterPos];

                //alle remittieren:
                object dataValueCell = aggModeObject.Calc(alData.ToArray());

                //... und klassifizieren:
                br = Rasteranalyse.RasteranalyseImplementation.Klassifizierung.Analyse(dataValueCell).farbe;

                //zeichnen
                DrawRasterCell(e, cellBounds, br);
            }

            // Gitter
            if (Rasteranalyse.RasteranalyseImplementation.ColorGrid.A > 0)
            {
                DrawGrid(e);
            }
        }

        /// <summary>
        /// Keys are read from column 0 of the result table; indexes outside its rows give null.
        /// </summary>
        protected sealed override object InternalIndexToKey(int nIndex)
        {
            DataSourceBase result = (DataSourceBase)Rasteranalyse.GetResultTable();

            if (nIndex < 0 || nIndex >= result.Rows.Count)
            {
                return null;
            }

            return result[0, nIndex];
        }

        /// <summary>
        /// Linear search of column 0 in the result table; the first matching row wins and -1 means
        /// no match.
        /// </summary>
        protected sealed override int InternalKeyToIndex(object key)
        {
            DataSourceBase result = (DataSourceBase)Rasteranalyse.GetResultTable();

            for (int i = 0; i < result.Rows.Count; i++)
            {
                if (key.Equals(result[0, i]))
                {
                    return i;
                }
            }

            return -1;
        }

        internal int KeyToIndex(object key)
        {
            return InternalKeyToIndex(key);
        }

        protected sealed override IVirtualChild InternalCreateVirtualChild(object key)
        {
            VirtualRasterCell erg = this.CreateVirtualRasterCellCore(key);

            return erg;
        }

        /// <summary>
        /// The count comes from GetGeneratedVChildCount, not from the result table used by the
        /// index and key mapping.
        /// </summary>
        protected sealed override int InternalGetVChildCount()
        {
            int erg = GetGeneratedVChildCount();
            return erg;
        }

        /// <summary>
        /// Subclasses can override this to supply another VirtualRasterCell type; the default is
        /// created through the control's factory.
        /// </summary>
        protected virtual VirtualRasterCell InternalCreateVirtualRasterCell()
        {
            return (VirtualRasterCell)this.Control.Factory.Create(typeof(VirtualRasterCell));
        }

        private VirtualRasterCell CreateVirtualRasterCellCore(object key)
        {
            // String keys are parsed into a RasterLocation; a parse failure is swallowed, so the
            // key stays a string and the type check below returns null.
            if (key is string)
            {
                try
                {
                    key = BriveVik.Maps.Analysis.Common.Rasterizer.RasterLocation.FromString((string)key);
                }
                catch
                {
                }
            }

            if (key == null || !(key is RasterLocation))
            {
                return null;
            }

            VirtualRasterCell erg;

            RasterLocation geoPos
                = (RasterLocation)key;

            erg = InternalCreateVirtualRasterCell();
            // Init binds the new cell to this layer and to its raster position.
            erg.Init(this, geoPos);

            return erg;
        }

        /// <summary>
        /// Any RasterLocation counts as contained, whether or not rows lie in that cell.
        /// </summary>
        protected override bool InternalContainsVChild(object key)
        {
            return key is RasterLocation;
        }

        protected override bool InternalIsElementVisble(IElementInfo elementInfo)
        {
            // Without a mask every element is visible. With one, keys that are not RasterLocation
            // are hidden, and cells whose bounds resolve to Empty through the null chain are
            // hidden. All other cells are visible when the mask touches the cell rectangle.
            if (Mask?.Mask == null) { return true; }            // no mask -> pass through

            RasterLocation rasterKey;
            if (elementInfo.Key is RasterLocation) { rasterKey = (RasterLocation)elementInfo.Key; }
            else                                   { return false; }

            RectangleF cellBounds = this.Rasteranalyse?.RasteranalyseImplementation?.Rasterizer?.GetCellBounds(rasterKey) ?? LTDrawing.RectangleF.Empty;
            if (cellBounds.IsEmpty) { return false; }


            Boolean visible = Mask.Mask.Touches((PolygonF)cellBounds);
            return visible;
        }


        /// <summary>
        /// Adapts one cell rectangle to the polygon selection callback: the shape is the rectangle,
        /// the pivot its centre, and the transform the layer's composite transform.
        /// </summary>
        public class RasterCellGetInPolygonContext : WindowlessComponent.IGetInPolygonContext
        {
            RectangleF _rasterBounds;
            Matrix _compositeTransform;

            public RasterCellGetInPolygonContext(RectangleF rasterBounds, Matrix compositeTransform)
            {
                _rasterBounds = rasterBounds;
                _compositeTransform = compositeTransform;
            }

            public PolyPolygonF GetShape()
            {
                return (PolyPolygonF)_rasterBounds;
            }

            public LTDrawing.PointF GetPivot(bool forceInShape)
            {
                return _rasterBounds.GetCenter();
            }

            public Matrix GetCompositeTransform()
            {
                return _compositeTransform;
            }
        }

        public override List<WindowlessComponent> GetChildsAt(HitTestArgs args)
        {
            var erg = new List<WindowlessComponent>();
            // Checks run in order: layer hit, analysis present, point inside the mask. Only then
            // does the rasterizer find the cell under the point.
            if (!this.HitTest(args)) { return erg; }
            if (this.Rasteranalyse == null) { return erg; }

            if ( this.Mask != null && !this.Mask.Contains(args.Point) ) { return erg; }


            RasterLocation cell = Rasteranalyse.RasteranalyseImplementation.Rasterizer.FindCell(args.Point);
            // Only cells that held rows at the last paint yield a child, so the result has at most
            // one element.
            if (m_rasterLocToData.ContainsKey(cell))
            {
                IVirtualChild c = GetVChild(cell);
                if (c != null)
                {
                    WindowlessComponent wc = c as WindowlessComponent;
                    // The assert reports a virtual child that is not a WindowlessComponent, and
                    // the check that follows keeps such a child out of the result.
                    TraceHelper.Assert(wc != null);
                    if (wc != null)
                    {
                        erg.Add(wc);
                    }
                }
            }

            return erg;
        }

        public override List<WindowlessComponent> GetChildsIn(GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy)
        {
            var erg = new List<WindowlessComponent>();

            var transform = this.CompositeTransform;

            // Every occupied cell from the last paint is offered to the handler with its rectangle
            // and the transform read once above; each accepted cell adds its virtual child.
            foreach (RasterLocation cell in m_rasterLocToData.Keys)
            {
                RectangleF cellBounds = Rasteranalyse.RasteranalyseImplementation.Rasterizer.GetCellBounds(cell);

                if (handler(poly, new RasterCellGetInPolygonContext(cellBounds, transform)))
                {
                    IVirtualChild c = GetVChild(cell);
                    if (c != null)
                    {
                        WindowlessComponent wc = c as WindowlessComponent;
                        TraceHelper.Assert(wc != null);
                        if (wc != null)
                        {
                            erg.Add(wc);
                        }
                    }
                }
            }

            return erg;
        }

        protected override void OnMapProjectionChanged(GeoProjectionArgs e)
        {
            base.OnMapProjectionChanged(e);

            // The projection change and the layer bounds are forwarded only when both the
            // implementation and Location exist.
            if (this.Rasteranalyse?.RasteranalyseImplementation != null
                && this.Location != null
                )
            {
                this.Rasteranalyse?.RasteranalyseImplementation
                     .OnMapProjectionChanged (e, this.Location.Bounds);
            }
        }
    }
}
