/*
 * Base for a legend grid that shows one chart sample in its single cell, fed with one aggregated
 * value per data column. Derived classes supply the data source, chart, column names and
 * aggregation mode. ChartValues aggregates each named column, and InsertChildElements places a
 * ChartWrapper at column 0, row 0 and hands it those values and the chart. The component handles
 * the chart's Changed event between AttachMultiChart and DetachMultiChart and invalidates itself
 * on changes, except during a rebuild. It also scales the chart on resize when a subclass opts in,
 * renders the chart into bitmap icons and can build a one-row aggregated data source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.Conversion;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;

using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;
using BriveVik.Charts;
using BriveVik.Charts.EditorHelper;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Threading;
using FontHelper = System.FontHelper;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    [HideChildNodes()]
    [DefaultResourceClass(typeof(LegendBuilders_Resources))]
    public abstract class BaseDiagramComponent : HeaderedGrid, IIconProvider, INotifyOutputMeasurementChanged
    {
        /// <summary>
        /// Registers the type with the property spec description provider once per type, before any
        /// instance exists.
        /// </summary>
        static BaseDiagramComponent()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseDiagramComponent));
        }

        /// <summary>
        /// The grid's only column and row; the constructor adds them and centers the chart sample
        /// in the resulting cell.
        /// </summary>
        private GridColumn gcSample = new GridColumn();
        private GridRow grSample = new GridRow();

        /// <summary>
        /// Column index where InsertChildElements places the chart wrapper.
        /// </summary>
        protected const int COL_CHARTSAMPLE = 0;

        /// <summary>
        /// While above zero, chart Changed events are ignored by MultiChart_Changed.
        /// </summary>
        protected int m_nIgnoreMultiChartChanged;

        /// <summary>
        /// Set by OnParentChanged and cleared by the next OnResize, so a resize caused by
        /// reparenting does not scale the chart.
        /// </summary>
        bool m_bParentChanged;
        /// <summary>
        /// Count of open BeginForceVisible calls; while it is above zero, ForceHide returns false.
        /// </summary>
        protected int _IsForceVisible;

        public BaseDiagramComponent()
        {
            this.Columns.Add(gcSample);
            gcSample.HorizontalAlign = GridCellAlignment.Center;
            this.Rows.Add(grSample);
            grSample.VerticalAlign = GridCellAlignment.Center;

            this.Caption = BaseDiagramComponent_Resources.Diagramm;

            // Keeps the body font at a quarter of the header font size whenever the header font
            // changes.
            this.FontHeaderChanged += new EventHandler(BaseDiagramComponent_FontHeaderChanged);
        }

        /// <summary>
        /// Empty overrides: this component creates no custom signature scaling or visibility
        /// controller.
        /// </summary>
        protected override void CreateCustomSignatureScalingController()
        {
        }

        protected override void CreateCustomVisibilityController()
        {
        }

        /// <summary>
        /// Subclasses provide the data, chart, column names and aggregation mode that ChartValues
        /// and the chart wrapper use.
        /// </summary>
        protected abstract IDataSource GetDataSource();
        protected abstract IMultiChart GetMultiChart();
        protected abstract string[] GetDataColumnNames();
        protected abstract AggregationMode GetAggregationMode();

        /// <summary>
        /// Default ResizeLocation makes OnPerformLayout rebuild after a successful layout and
        /// NotifyOutputMeasurementChanged invalidate content.
        /// </summary>
        protected virtual BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.NonlinearGraphicScaleSizingBehaviours GetNonlinearGraphicScaleSizingBehaviour()
        {
            return BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.NonlinearGraphicScaleSizingBehaviours.ResizeLocation;
        }

        protected override bool ClipAtLocation
        {
            get
            {
                return false;
            }
        }

        protected virtual bool AllowPendingLayout
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// The handler is detached before and reattached after the wrapper gets the chart, so it is
        /// not added twice to the same chart.
        /// </summary>
        protected void InformMultiChartChanged()
        {
            DetachMultiChart();
            if (ChartWrapperComponent != null)
            {
                ChartWrapperComponent.Chart = MultiChart as BaseOneDimChart;
            }

            AttachMultiChart();


            RaiseChanged(ChangeCategory.Internal);
        }

        protected void DetachMultiChart()
        {
            if (this.MultiChart != null)
            {
                this.MultiChart.Changed -= MultiChart_Changed;
            }
        }

        protected void AttachMultiChart()
        {
            if (this.MultiChart != null)
            {
                this.MultiChart.Changed += MultiChart_Changed;
            }
        }

        private void MultiChart_Changed(object sender, EventArgs e)
        {
            // Changes during a rebuild or while the ignore counter is set do not invalidate the
            // component or raise Changed.
            if (this.Rebuilding || this.m_nIgnoreMultiChartChanged > 0)
            {
                return;
            }

            this.InvalidateContent();
            this.RaiseChanged(ChangeCategory.Internal);
        }

        /// <summary>
        /// Table and MultiChart call the abstract getters on each access and store nothing.
        /// </summary>
        public IDataSource Table
        {
            get
            {
                return GetDataSource();
            }
        }

        public IMultiChart MultiChart
        {
            get
            {
                return GetMultiChart();
            }
        }

        /// <summary>
        /// Subclasses return true to make OnResize scale the chart with the component's height.
        /// </summary>
        protected virtual bool ScaleDiagramAtResize()
        {
            return false;
        }

        protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            this.m_bParentChanged = true;
            base.OnParentChanged(oldParent, newParent);
        }

        protected override void OnResize(BriveVik.Drawing.Drawing2D.ParallelogramF sizeOld, BriveVik.Drawing.Drawing2D.ParallelogramF sizeNew)
        {
            if (!this.Rebuilding && ScaleDiagramAtResize())
            {
                // Diagram größenmäßig anpassen
                var bodc = MultiChart as BaseOneDimChart;
                if (bodc != null)
                {
                    if (!m_bParentChanged)
                    {
                        // Scale is the height ratio: a resize from 40 to 60 scales the chart sizes
                        // by 1.5.
                        var dblScale = sizeNew.Height / sizeOld.Height;
                        bodc.ScaleSizes(dblScale);
                    }
                }
            }

            // Cleared on every resize, so only the first resize after a parent change is skipped.
            this.m_bParentChanged = false;
            base.OnResize(sizeOld, sizeNew);
        }

        protected override bool OnPerformLayout()
        {
            var b = base.OnPerformLayout();

            if (b)
            {
                switch (this.GetNonlinearGraphicScaleSizingBehaviour())
                {
                    case BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.NonlinearGraphicScaleSizingBehaviours.ResizeLocation:
                        {
                            // After a successful layout, ResizeLocation rebuilds the content;
                            // other behaviours leave it as it is.
                            this.Rebuild();
                            break;
                        }
                }
            }

            return b;
        }

        protected virtual bool UseInheritedTextStyleForChart()
        {
            return true;
        }

        protected override void ApplyTextStyle()
        {
            base.ApplyTextStyle();
        }

        void BaseDiagramComponent_FontHeaderChanged(object sender, EventArgs e)
        {
            // Example: a 16-point header font sets the body font to 4 points. The size check stops
            // the font being set again when it already matches.
            if (this.Font != null && this.FontHeader != null && this.Font.Size != this.FontHeader.Size * 0.25f)
            {
                this.Font = FontHelper.Scale(this.FontHeader, 0.25f);
            }
        }

        protected override bool ForceHide()
        {
            if (_IsForceVisible > 0)
            {
                return false;
            }
            return base.ForceHide();
        }

        /// <summary>
        /// Calls must come in pairs with EndForceVisible; Interlocked keeps the counter right when
        /// nested or made from several threads.
        /// </summary>
        protected override void BeginForceVisible()
        {
            Interlocked.Increment(ref _IsForceVisible);
            base.BeginForceVisible();
        }

        protected override void EndForceVisible()
        {
            Interlocked.Decrement(ref _IsForceVisible);
            base.EndForceVisible();
        }

        BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.ChartWrapper ChartWrapperComponent
        {
            get
            {
                // Returns the first ChartWrapper child, or null when InsertChartBox has not yet
                // placed one.
                foreach (var t in this.Childs)
                {
                    if (t is BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.ChartWrapper)
                    {
                        return t as BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.ChartWrapper;
                    }
                }
                return null;
            }
        }

        private IEnumerable<Column> DataColumns
        {
            get
            {
                // Yields one entry per configured name, in order; a missing table or column yields
                // null, so the sequence keeps the length of the name list.
                foreach (var s in this.GetDataColumnNames())
                {
                    var c = this.Table?.Columns[s];
                    yield return c;
                }
            }
        }

        /// <summary>
        /// Null when there is no table. Otherwise the array has one slot per column name, and a
        /// slot stays null if the column is missing, the aggregation mode cannot use its type, or
        /// the result is not a finite double.
        /// </summary>
        public double?[] ChartValues
        {
            get
            {
                if (this.Table == null)
                {
                    return null;
                }

                var columns = DataColumns.ToArray();
                var data = new Double?[columns.Length];

                var tmp = AggregationModeProvider.GetAggregationModeObject(GetAggregationMode());
                for (var i = 0; i < columns.Length; i++)
                {
                    var col = columns[i];
                    if (col != null && tmp.CanUseFor(col.DataType))
                    {
                        var o = tmp.Calc(col);
                        if (LTConvert.TryToFiniteDouble(o, out double value))
                        {
                            data[i] = value;
                        }
                    }
                }

                return data;
            }
        }

        protected static float CalcEstimatedDiagramSize(double?[] chartValues, BriveVik.Charts.BaseOneDimChart bodc)
        {
            // Returns 0 unless there is one value per chart part; three values for a two-part
            // chart give 0.
            if (chartValues == null || bodc == null || chartValues.Length != bodc.ChartParts.Count)
            {
                return 0.0f;
            }

            var sz = bodc.GetChartSize(chartValues);
            return sz;
        }
        public float EstimatedDiagramSize
        {
            get
            {
                var sz = CalcEstimatedDiagramSize(ChartValues, this.MultiChart as BaseOneDimChart);
                return sz;
            }
        }

        /// <summary>
        /// Gives the wrapper fresh aggregated values and the current chart, then reapplies the text
        /// style. Does nothing when there is no wrapper yet.
        /// </summary>
        protected void UpdateChartWrapper()
        {
            var chartWrapper = this.ChartWrapperComponent;
            if (chartWrapper == null)
            {
                return;
            }

            chartWrapper.AggregatedData = ChartValues;
            chartWrapper.Chart = this.MultiChart as BaseOneDimChart;
            ApplyTextStyle();
        }


        protected void InsertChartBox(int spalte, int zeile)
        {
            for (int i = zeile; i < zeile; i++)
            {
                this.RemoveSubItem(spalte, i);
            }

            bool bIsNew;
            // Reuses the sub item at this cell if there is one; bIsNew tells whether it was just
            // created.
            BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.ChartWrapper pb =
                this.GetSubItem<BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.ChartWrapper>(spalte, zeile, out bIsNew);

            pb.Chart = MultiChart as BriveVik.Charts.BaseOneDimChart;

            UpdateChartWrapper();

            // Passes the component as size logic only if it implements
            // INonlinearGraphicScaleDependentSizeLogic; otherwise this is null.
            pb.ObjNonlinearSizeLogic = this as INonlinearGraphicScaleDependentSizeLogic;
            pb.NonlinearGraphicScaleSizingBehaviour = this.GetNonlinearGraphicScaleSizingBehaviour();

            if (bIsNew)
            {
                // Only a newly created wrapper gets the transparent zero-width border, so a border
                // set on an existing one is kept.
                pb.Border = new Pen(Color.Transparent, 0.0f);
            }

            this.SetChild(spalte, zeile, pb);

            GridCell gc = this.GetChild(spalte, zeile);
        }

        public virtual string LegendGenericName
        {
            get
            {
                return BaseDiagramComponent_Resources.Diagramm;
            }
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            if (this.MultiChart == null)
            {
                return null;
            }

            IBitmap drawBmp = this.Control.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
            IGraphics drawGr = this.Control.DrawingFactory.CreateGraphics(drawBmp);
            drawGr.PageUnit = GraphicsUnit.Pixel;

            SolidBrush bBg = new SolidBrush(Color.Wheat);

            // First pass paints without graphics only to get the chart's bounds; an empty area
            // gives no icon.
            var chartPaintResult = this.MultiChart.PaintChart(null, PointF.Empty, this.ChartValues);
            if (chartPaintResult.IsAreaEmpty())
            {
                return null;
            }

            // Maps those bounds onto the bitmap inset by one pixel on each side; an infinite first
            // matrix element gives no icon.
            var tr = new ParallelogramF(chartPaintResult).GetTransformation(new ParallelogramF(new Rectangle(1, 1, args.Size.Width - 2, args.Size.Height - 2)));
            if (float.IsInfinity(tr.Elements[0]))
            {
                return null;
            }

            drawGr.Transform = tr;
            // Second pass paints into the bitmap through that transformation.
            this.MultiChart.PaintChart(drawGr, PointF.Empty, this.ChartValues);

            drawGr.Dispose();
            drawGr = null;

            return drawBmp;
        }

        public static string GetStaticIconXamlDef()
        {
            return Properties.Resources.EinzeldiagrammXaml;
        }

        /// <summary>
        /// Builds an icon for the type from the stored XAML definition, keyed by the full type
        /// name, without needing an instance or chart.
        /// </summary>
        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            string def = GetStaticIconXamlDef();
            return IconHelper.GeticonFromXamlDef(typeof(BaseDiagramComponent).FullName, def, args.Size, args.BackColor);
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
            xmlHelper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);

            // Blocks InsertChildElements while the base reads its elements; the wrapper is then
            // updated once with the loaded state.
            this.PreventRebuild = true;

            xmlHelper.ReadElements(base.ReadXml);
            UpdateChartWrapper();

            this.PreventRebuild = false;
        }

        public void Refresh()
        {
            this.InsertChildElements();
        }

        protected override bool PreventRebuild
        {
            get
            {
                return base.PreventRebuild;
            }
        }

        protected override void BeforeInsertChilds()
        {

            base.BeforeInsertChilds();

        }

        protected override void AfterInsertChilds()
        {
            base.AfterInsertChilds();
        }

        /// <summary>
        /// Returns early while PreventRebuild is set. Otherwise it places the chart wrapper between
        /// BeginInit and EndInit and invalidates the content.
        /// </summary>
        protected void InsertChildElements()
        {
            if (this.PreventRebuild)
            {
                return;
            }

            this.BeginInit();
            this.InsertChartBox(COL_CHARTSAMPLE, 0);
            this.EndInit();
            this.InvalidateContent();
        }

        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            // Getat messages are not passed on to the child elements; other message types follow
            // the base rule.
            if (e.MessageType == MessageTypes.Getat)
            {
                return false;
            }

            return base.InternalShouldGetAtProcessChilds(e);
        }

        /// <summary>
        /// Builds a new one-row table with a double column for each column usable in charts whose
        /// type the aggregation mode accepts. Each cell holds that column's aggregate, or DBNull
        /// when it is null or not finite.
        /// </summary>
        protected IDataSource InternalGetDataSourceDummy(AggregationMode am)
        {
            var table = this.Table;
            if (table == null)
            {
                return null;
            }

            DataTable dt = new DataTable();

            List<object> itemsRow = new List<object>();
            IAggregationMode aggMode = AggregationModeProvider.GetAggregationModeObject(am);

            foreach (Column col in table.Columns)
            {
                if (col.CanUseForCharts() && aggMode.CanUseFor(col.DataType))
                {
                    var newColumn = dt.Columns.Add(col.Name, typeof(double));
                    newColumn.Caption = col.Caption;
                    var o = aggMode.Calc(col);
                    if (o.IsNullOrDBNullOrNonFinite())
                    {
                        itemsRow.Add(DBNull.Value);
                    }
                    else
                    {
                        itemsRow.Add(Convert.ToDouble(o));
                    }
                }
            }

            dt.Rows.Add(itemsRow.ToArray());

            // Column settings of same-named source columns are then copied onto the new columns.
            // Returns null when there is no table.
            var newDataSource = new BriveVik.Data.Common.DataSource(dt, true);

            // evtl vorhandene Einstellungen für Columns mit gleichem Namen kopieren
            for (var i = 0; i < newDataSource.Columns.Count; i++)
            {
                var newColumn = newDataSource.Columns[i];
                if (newColumn != null)
                {
                    var col = table.Columns[newColumn.Name];
                    if (newColumn != null)
                    {
                        Column.CopySettings(col, newColumn, false);
                    }
                }
            }

            return newDataSource;
        }

        #region INotifyOutputMeasurementChanged Members

        public void NotifyOutputMeasurementChanged()
        {
            // Only ResizeLocation reacts, by invalidating content; other behaviours ignore the
            // notification.
            switch (this.GetNonlinearGraphicScaleSizingBehaviour())
            {
                case BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.NonlinearGraphicScaleSizingBehaviours.ResizeLocation:
                    {
                        this.InvalidateContent();
                        break;
                    }
            }
        }

        public void AutoUpdateChartSettings()
        {
            if (!(this.GetMultiChart() is IAutoUpdateChartSettings mc))
            {
                return;
            }

            // The chart receives the sum of the current ChartValues, computed by
            // BaseOneDimChart.GetSumme. Charts without IAutoUpdateChartSettings are left
            // unchanged.
            var values = BaseOneDimChart.GetSumme(this.ChartValues);
            mc.AutoUpdateChartSettingsFixed(values);
        }

        #endregion
    }
}
