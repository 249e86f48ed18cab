/*
 * Draws one chart symbol per record of a point analysis. For each object index, DrawObject reads
 * the cells of the data columns and converts them to doubles in a reused cache. It then hands the
 * cache to the multi chart, which paints it at the object's midpoint. The Chart and Properties
 * setters move their change handlers to the new object, so later edits invalidate the analysis
 * layer and raise change events. ReadXml restores both from XML and subscribes to the chart
 * itself. GetIcon paints the chart legend twice: once to measure it, and once scaled to fit the
 * icon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using BriveVik.Charts;
using BriveVik.Common.Collections;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Maps.Analysis.Recordbased
{
    [BriveVik.Common.Hierarchy.HideChildNodes]
    public class Diagrammanalyse : RecordbasedAnalysis, IDiagramAnalysis, IIconProvider, ILayerBoundPointAnalysisPerformanceHints
    {
        #region private properties

        /// <summary>
        /// Chart that paints every symbol. While it is null, DrawObject returns an empty rectangle,
        /// GetIcon returns null and TypeDescription falls back to the resource text.
        /// </summary>
        private IMultiChart m_multiChart;
        /// <summary>
        /// Per-draw buffer handed to the chart on every DrawObject call. Slot i holds the converted
        /// value of DataColumnNames[i], or null. It is overwritten for each object and reallocated
        /// only when the column count changes.
        /// </summary>
        private double?[] m_dataCache;

        #endregion
   
        #region constructors & destructors

        static Diagrammanalyse()
        {
            // The static constructor runs once, before the first instance is created or a static
            // member is used, so every instance is registered.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(Diagrammanalyse));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Diagrammanalyse()
        {
            // Assigned through the setter so that the PropertyChanged handler is attached.
            this.Properties = new DiagrammanalyseProperties();
            this.Properties.ServiceProvider = this;
            // No chart is set yet, so the caption becomes the generic resource text.
            Caption = TypeDescription;
        }

	    #endregion

        #region public properties
        /// <summary>
        /// Das Diagramm, das die Analyse etc. zeichnet.
        /// </summary>
        public IMultiChart Chart
        {
            get
            {
                return m_multiChart;
            }
            set
            {
                // Unsubscribe from the old chart first, so its later changes no longer reach this
                // analysis.
                if (m_multiChart != null)
                {
                    m_multiChart.Changed -= m_multiChart_Changed;
                }

                m_multiChart = value;
                if (m_multiChart != null)
                {
                    // The caption is taken from a static "Caption" property of the chart's
                    // concrete type and becomes null if that value is not a string. Setting the
                    // chart to null leaves the old caption in place.
                    Caption = StaticProperties.GetStaticPropertyValue(m_multiChart.GetType(), "Caption") as string;
                }

                if (m_multiChart != null)
                {
                    m_multiChart.Changed += m_multiChart_Changed;
                }

                // The layer is null while the analysis is not yet attached to one.
                if (AnalyseLayer != null)
                {
                    AnalyseLayer.Invalidate();
                }

                RaiseChanged(BriveVik.Common.ComponentModel.ChangeCategory.Appearance);
            }
        }

        /// <summary>
        /// Then raise changed event
        /// </summary>
        void m_multiChart_Changed(object sender, EventArgs e)
        {
            // A chart change is reported as both a data change and an appearance change.
            RaiseChanged(AnalysisChangeType.DefaultChange,
                BriveVik.Common.ComponentModel.ChangeCategory.Data |
                BriveVik.Common.ComponentModel.ChangeCategory.Appearance);

            if (AnalyseLayer != null)
            {
                // Only a SymbolAnalysisLayer also has its size sort invalidated; other layer types
                // are just invalidated.
                var symbolAnalysisLayer = AnalyseLayer as SymbolAnalysisLayer;

                if (symbolAnalysisLayer != null)
                {
                    symbolAnalysisLayer.InvalidateSizeSort();
                }

                AnalyseLayer.Invalidate();
            }
        }

        /// <summary>
        /// Update Dynamic Klassifizierungen when shown.
        /// </summary>
        protected override void UpdateDynamicKlassifizierungen()
        {
            // Dynamic classification applies only to BaseOneDimChart charts. It is skipped while
            // the analysis is deleted, in editing mode, disabled, or has no geo-referenceable
            // table. Otherwise the chart receives the table and the column names in
            // DataColumnNames order.
            BaseOneDimChart chart = Chart as BaseOneDimChart;
            if(chart==null)
            {
                return;
            }

            if(Deleted || EditingMode 
                || !EnableDynamicKlassifizierung)
            {
                return;
            }

            if(GeoReferencableSelectedTable==null)
            {
                return;
            }

            chart.InformDataChanged(GeoReferencableSelectedTable, DataColumnNames.ToArray());
        }

        protected override IEnumerable<IExternalResource> IntlGetExternalResources()
        {
            // Base resources come first, then the chart's own if it depends on external ones.
            // Enumeration is lazy, so the chart is read only when the caller iterates.
            foreach (IExternalResource resource in base.IntlGetExternalResources())
            {
                yield return resource;
            }

            IExternalResourceDependent depedendent = Chart as IExternalResourceDependent;
            if (depedendent != null)
            {
                foreach (IExternalResource resource in depedendent.GetExternalResources())
                {
                    yield return resource;
                }
            }
        }

        /// <summary>
        /// The properties.
        /// </summary>
        [LtNestedObject]
        public DiagrammanalyseProperties Properties
        {
            get { return m_properties; }

            set
            {
                if (m_properties != null)
                {
                    // Same detach-then-attach pattern as the Chart setter, so only the current
                    // properties object triggers invalidation.
                    m_properties.PropertyChanged -= Properties_PropertyChanged;
                }

                m_properties = value;

                if (m_properties != null)
                {
                    m_properties.PropertyChanged += Properties_PropertyChanged;
                }
            }
        }

        private DiagrammanalyseProperties m_properties;

        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change invalidates the layer and forces a redraw.
            InvalidateLayer();
        }

        /// <summary>
        /// Gets the style pos arrows.
        /// </summary>
        /// <returns></returns>
        protected override ILinearStyle OnGetStylePosArrows()
        {
            return m_properties.StylePosArrows;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Draws the object. Called by the associated <see cref="SymbolAnalysisLayer"/>
        /// </summary>
        public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
        {
            if (papa == null)
                throw new ArgumentNullException();

            // check if something needs to be drawn with this aspect
            var extendedPaintM = m_multiChart as IMultiChartExtendedPaint;
            // A chart with extended painting is asked whether it draws anything for this aspect,
            // so nothing is read when it does not. When m_multiChart is null the cast yields null,
            // and the next check returns instead.
            if (extendedPaintM != null && !extendedPaintM.IsSomethingToDraw((PaintChartAspects)papa.DrawAspects))
            {
                return RectangleF.Empty;
            }
            if (m_multiChart == null)
            {
                return RectangleF.Empty;
            }

            // Example: with 3 cached slots and 4 columns now configured, a new 4-slot array
            // replaces the old one.
            if (m_dataCache == null || m_dataCache.Length != DataColumnNames.Count)
            {
                m_dataCache = new double?[DataColumnNames.Count];
            }

            // get Data & put to array

            if (!BoundScaleRangeController.CanShowSymbol(papa.ObjectIndex, AnalyseLayer)
                || (m_properties != null && m_properties.FilterCollection.Count > 0 && !m_properties.FilterCollection.IsValidForSymbol(this, papa.ObjectIndex)))
            {
                return RectangleF.Empty;
            }

            // Cells are read in DataColumnNames order, so position i in the chart data always
            // matches column i.
            var args = new object[DataColumnNames.Count];
            for (int i = 0; i < DataColumnNames.Count; i++ )
            {
                args[i] = GetCell(papa.ObjectIndex, DataColumnNames[i]);
            }

            if (args == null)
            {
                return RectangleF.Empty;
            }
            
            for (int i = 0; i < DataColumnNames.Count; i++)
            {
                // Reset first, so a value left over from the previous object cannot survive when
                // this cell fails to convert.
                m_dataCache[i] = null;
                double dbl;
                if (args[i].TryToFiniteDouble(out dbl))
                {
                    m_dataCache[i] = dbl;
                }
            }
            
            RectangleF result;
            // An extended chart paints only the requested aspects, while a plain chart paints
            // everything. Either way the rectangle the chart reports is returned.
            if (extendedPaintM != null)
            {
                result = extendedPaintM.PaintChart(papa.Graphics, papa.Midpoint, m_dataCache, (PaintChartAspects)papa.DrawAspects);
            }
            else
            {
                result = m_multiChart.PaintChart(papa.Graphics, papa.Midpoint, m_dataCache);
            }

            return result; 
        }

        /// <summary>
        /// Gets the Editor.
        /// </summary>
        /// <returns></returns>
        protected override AnalysisEditor InternalGetEditor()
        {
            return new BriveVik.Maps.Analysis.Recordbased.Editors.DiagrammanalyseEditor(this);
        }

        /// <summary>
        /// Scales the sizes if a diagram of radial type is present.
        /// </summary>
        /// <param name="faktor"></param>
        public override void ScaleSizes(double faktor)
        {
            // Base scaling runs first, then the chart (only a BaseOneDimChart), then the
            // properties.
            base.ScaleSizes(faktor);

            var los = m_multiChart as BaseOneDimChart;
            if (los != null)
            {
                los.ScaleSizes(faktor);
            }

            if (Properties != null)
            {
                Properties.ScaleSizes(faktor);
            }
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);

            // Base-class elements are read first, then the named "MultiChart" and "Properties"
            // elements, with the current objects passed to Read.
            hlp.ReadElements(base.ReadXml);

            // This assigns the field directly, bypassing the Chart setter. So no caption update or
            // layer invalidation happens here, and the handler is subscribed explicitly below.
            m_multiChart = (IMultiChart)hlp.Read("MultiChart", m_multiChart);
            Properties = (DiagrammanalyseProperties)hlp.Read("Properties", Properties);

            if (Properties != null)
            {
                // The read properties object is pointed back at this analysis, as the constructor
                // does for a new one.
                Properties.ServiceProvider = this;
            }

            if(m_multiChart != null)
            {
                m_multiChart.Changed += m_multiChart_Changed;
            }
        }

        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);
            // Write order matches ReadXml: base class, then MultiChart, then Properties.
            hlp.WriteBaseClass(base.WriteXml);
            hlp.Write("MultiChart", m_multiChart);
            hlp.Write("Properties", Properties);
        }

        /// <summary>
        /// providing the symbol for the type of chart.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
        {
            if (m_multiChart == null)
            {
                return null;
            }
            
            var bmp = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);

            var g = args.DrawingFactory.CreateGraphics(bmp);

            // Draw in a wrong size and bounds to figure out the parameters.
            RectangleF bounds = RectangleF.Empty;
            try
            {
                // First pass paints into the full icon rectangle only to learn the bounds the
                // legend actually uses. A failure is logged and leaves the bounds empty.
                bounds = m_multiChart.PaintLegend(g, new RectangleF(0, 0, args.Size.Width, args.Size.Height));
            }
            catch (Exception exc)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(exc, true);
            }

            // With no usable bounds, the graphics and (if disposable) the bitmap are released and
            // no icon is returned.
            if (bounds.IsEmpty)
            {
                g.Dispose();
                var disposableBmp = bmp as IDisposable;
                if (disposableBmp != null)
                {
                    disposableBmp.Dispose();
                }
                return null;
            }

            // Calculate scale factor
            float faktor = Math.Min(args.Size.Width / bounds.Width, args.Size.Height / bounds.Height);

            g.ScaleTransform(faktor, faktor);

            // Draw in a right size and bounds.
            try
            {
                // Second pass paints with the scale applied. Its returned bounds are not used
                // further, and the bitmap is returned after the graphics is disposed.
                bounds = m_multiChart.PaintLegend(g, new RectangleF(0, 0, args.Size.Width, args.Size.Height));
            }
            catch (Exception exc)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(exc, true);
            }
            g.Dispose();
            g = null;

            return bmp;
        }

#endregion

        #region HelperMethods
        /// <summary>
        /// Gets the description for the type of analysis.
        /// </summary>
        public override string TypeDescription
        {
            get
            {
                if (m_multiChart == null)
                {
                    return RecordbasedAnalysis_Resources.Diagrammanalyse;
                }

                // Gives the static Caption of the chart type, which is null if that property is
                // not a string.
                string tmp = StaticProperties.GetStaticPropertyValue(m_multiChart.GetType(), "Caption") as string;
                return tmp;
            }
        }

        /// <summary>
        /// Returns a string with XAML that can be evaluated and lead to an image source.
        /// Do not override or change this method as it needs to be in this exact form to make the image source evaluation happen in assemblies that reference the framework 4.5 version of the controls.
        /// </summary>
        /// <returns>XAML or Empty or Null</returns>
        protected override string GetXamlImageContent()
        {
            return Analysenicons_Resources.DiagrammeXaml;
        }

        /// <summary>
        /// Gets the IIconProvider that will be used to create the TypeIconContainer.
        /// </summary>
        /// <returns></returns>
        protected override IIconProvider InternalGetTypeIconProvider()
        {
            if (m_multiChart == null)
                return base.InternalGetTypeIconProvider();
            // The icon provider depends on the concrete chart type; without a chart the base
            // provider is used.
            return TypeIconProviders.GetTypeIconProvider(m_multiChart.GetType());
        }

        #endregion

        #region overrides
        /// <summary>
        ///Gets the type of the symbollayer based on the type of diagram.
        /// </summary>
        protected override Type LayerType
        {
            // The layer type is fixed to SymbolAnalysisLayer whatever the chart type.
            get { return typeof(SymbolAnalysisLayer); }
        }

        #endregion
        #region ILayerBoundDrawingPerformanceHints Members

        bool ILayerBoundPointAnalysisPerformanceHints.DrawsLabels
        {
            // Labels count as drawn unless every object label is empty.
            get { return !this.AllObjectLabelsAreEmpty; }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.DrawsShadows
        {
            // Only an extended-paint chart can deny drawing shadows. Plain charts and a null chart
            // are reported as drawing them.
            get { return (m_multiChart as IMultiChartExtendedPaint) != null ? ((IMultiChartExtendedPaint) m_multiChart).IsSomethingToDraw(PaintChartAspects.PaintShadow) : true; }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.SymbolsHaveEqualSize
        {
            // Chart symbols are reported as never sharing one size.
            get { return false; }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.SymbolsDifferInHeight
        {
            get
            {
                // The height check is delegated to the map-based analysis, using the chart and the
                // number of data columns.
                return Mapbased.Diagrammanalyse.CalcSymbolsDifferInHeight(m_multiChart, DataColumnNames.Count);
            }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.UsesClassifiedSymbols
        {
            // This analysis reports that it never uses classified symbols.
            get { return false; }
        }

        #endregion
    }
}
