/*
 * Builds the general property page for a geographic layer. GeographicLayerSurrogateAllgemein wraps
 * the layer and shows read-only facts about its logical layer: the map source, format, layer ID,
 * coordinate system, bounding box and extent. It also offers two editable settings, the element
 * range and the logical layer itself. Many rows name a sibling property as their Condition, and
 * those helpers work out the value from the layer's type and state. EbenenConverter finds the
 * surrogate through the grid context and passes work on to a converter supplied by the logical
 * layer. LayerElementsRangesConverter maps the two range values to display texts.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.UIServices;
using BriveVik.Common.UIElements;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Interfaces.ControlBehaviour;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[LTHelp("PageAllgemein")]
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class GeographicLayerSurrogateAllgemein : GenericSurrogate
	{
		/// <summary>
		/// The same object that was passed to the base constructor; it is protected internal so
		/// that EbenenConverter can reach the logical layer through the surrogate.
		/// </summary>
		protected internal GeographicLayer m_gl;

        static GeographicLayerSurrogateAllgemein()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(GeographicLayerSurrogateAllgemein));
		}

		public GeographicLayerSurrogateAllgemein(GeographicLayer gl) : base(gl)
		{
			m_gl = gl as GeographicLayer;

            // Read once at construction, so later changes to the global setting do not reach an
            // existing surrogate; ShowMapLayer, HasOwnProjection and ShowBoundingBox all depend on
            // it.
            ShowGeoEditProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing();

            // Refreshes the compound-layer replace command for this layer, if one is found.
            UpdateCommandReplaceCompoundLogicalLayer();
		}

		public GeographicLayer SelectedObject => this.m_gl;

        public EMGeographicLayer EMGeographicLayer => m_gl as EMGeographicLayer;

        /// <summary>
        /// Adds a rule to the base one: locking children is offered only when the logical layer's
        /// element type matches IPlaceable.
        /// </summary>
        public override bool ShowLockChilds {
			get {
				if (!base.ShowLockChilds)
					return false;
				Type tElement = m_gl.LogicalLayer.ElementType;
                if(TypeHelpers.MatchType(tElement, typeof(BriveVik.Maps.Providers.SpecialSupports.IPlaceable)))
                    return true;
                return false;
            }
		}

		/// <summary>
		/// Fixed at 2, so ShowPhysicalFileMapSource also yields 2 whether or not
		/// ShowLogicalLayerInfo is set.
		/// </summary>
		public int ShowMapSource => 2;

        /// <summary>
        /// Walks from the logical layer to the physical layer to the physical map; a null at any
        /// step gives false instead of an exception.
        /// </summary>
        internal static bool IsMapSourceFileBased(ILogicalLayer logLayer)
        {
            var pm = logLayer?.PhysicalLayer?.PhysicalMap;
            if (pm == null)
                return false;
            return pm.IsFileBased();
        }

        [CategorySichtbarkeit]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("ShowInReportumgebung", Order = 15)]
        [TypeConverter(typeof(ShowInReportUmgebungConverter))]
        public bool ShowIfPartialReportUmgebung
        {
            // Without an EMGeographicLayer the getter reports true and the setter drops the value.
            get => EMGeographicLayer == null || EMGeographicLayer.ShowIfPartialReportUmgebung;
            set
            {
                if (EMGeographicLayer != null)
                    EMGeographicLayer.ShowIfPartialReportUmgebung = value;
            }
        }

        /// <summary>
        /// 1 when the replace command reports itself available, else 0; LogicalLayerInfo uses it as
        /// its Condition.
        /// </summary>
        public int ShowLogicalLayerInfo => CommandReplaceLogicalLayer.IsAvailable() ? 1 : 0;

        [CategoryQuelle]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("Kartengrundlage", Condition = "ShowLogicalLayerInfo", Order = 20)]
        [Editor(typeof(ReplaceLogicalLayerTypeEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ReplaceLogicalLayerTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [MergableProperty(false)]
		public ILogicalLayer LogicalLayerInfo
		{
            get => m_gl.LogicalLayer;
            set
            {
                // Assigning the current layer again does nothing, so no command runs.
                if (LogicalLayer == value)
                    return;
                CommandReplaceLogicalLayer cmd_repl = CommandReplaceLogicalLayer.Find(m_gl);
                if (cmd_repl == null)
                    return;
                // The command needs an execution context built from the layer's control; the cast
                // gives null when the control is not a WinForms Control.
                WinformsExecutionContext ecxt = new WinformsExecutionContext(m_gl.Control as System.Windows.Forms.Control);
                cmd_repl.NewLogicalLayer = value;
                // Update recomputes Enabled for the chosen layer; if the command is disabled, the
                // setter ends without changing the layer.
                cmd_repl.Update(ecxt);
                if (!cmd_repl.Enabled)
                    return;
                // Blocks on the async run so the new layer is in place before the setter returns
                // and RefreshProperties.All redraws the grid.
                cmd_repl.ExecuteAsync(ecxt).Wait();
                // Uses the physical comparer to check that the layer now matches the requested
                // one; a mismatch is only reported through TraceHelper.Assert.
                TraceHelper.Assert(LogicalLayerPhysicalComparer.Instance.Equals(LogicalLayer, value), false);
                // Clears the pending layer once the run has finished.
                cmd_repl.NewLogicalLayer = null;
            }
        }

        void UpdateCommandReplaceCompoundLogicalLayer()
        {
            CommandReplaceCompoundLogicalLayer cmd_repl = CommandReplaceCompoundLogicalLayer.Find(m_gl);
            cmd_repl?.Update();
        }

        int ShowPhysicalFileMapSource => ShowLogicalLayerInfo == 0 ? ShowMapSource : 2;

        /// <summary>
        /// When the logical-layer row is also shown, the caption switches to the file-specific
        /// text, so the two rows sharing Order 20 read differently.
        /// </summary>
        string PhysicalFileMapSourceCaption => ShowLogicalLayerInfo != 0 ? PropertyPages_Resources.Kartengrundlagendatei : PropertyPages_Resources.Kartengrundlage;

        [CategoryQuelle]
        [BriveVik.Common.PropertyGrid.LTProperty("Callback****Kartengrundlage", Condition = "ShowPhysicalFileMapSource", Order = 20, CallbackUserDisplayName = "PhysicalFileMapSourceCaption")]
        public string PhysicalFileMapSource
        {
            get
            {
                // The null-conditional chain returns null as soon as any link is missing, so the
                // row shows empty instead of failing.
                return m_gl?.LogicalLayer?.PhysicalLayer?.PhysicalMap?.Description;
            }
        }

        [CategoryQuelle]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("Geodatenformat", Condition = "ShowPhysicalFileMapSource", Order = 21)]
        public string PhysicalFileFormat
        {
            get
            {
                return m_gl?.LogicalLayer?.PhysicalLayer?.PhysicalMap?.GeoDataFormat?.Description;
            }
        }

        /// <summary>
        /// Compound layers give 0; decoration, topo-border layers give 2 only under extended
        /// editing; any other layer gives 2 only when it is an AggregationBaseLayer whose Structure
        /// is read-only, and 0 when Structure is null.
        /// </summary>
        public int ShowMapLayer
        {
            get
            {
                if (m_gl.LogicalLayer is ILogicalCompoundLayer)
                    return 0;
                if (m_gl.LogicalLayer is ILogicalDecorationLayer ||
                    m_gl.LogicalLayer is ILogicalTopoBorderLayer ||
                    m_gl.LogicalLayer is ILogicalCompoundLayer)
                    return ShowGeoEditProperties ? 2 : 0;
                if (!(m_gl.LogicalLayer is AggregationBaseLayer layer) 
                    || !(layer.Structure?.ReadOnly ?? false))
                    return 0;
                return 2;
            }
        }

        [CategoryQuelle]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("Gebietsebene", Condition = "ShowMapLayer", Order = 22)]
        [TypeConverter(typeof(EbenenConverter))]
        public string PhysicalMapLayerID
        {
            get
            {
                ILogicalLayer logLayer = this.m_gl.LogicalLayer;
                // Null when the logical layer has no physical layer.
                return logLayer.PhysicalLayer?.ID;
            }
        }

        /// <summary>
        /// 1 only when the layer can change its ranges and supports more than one; with a single
        /// supported range there is nothing to choose.
        /// </summary>
        public int ShowLayerElementsRange
        {
            get
            {
                if (!(LogicalLayer is IModifyLayerElementsRanges mod))
                    return 0;
                return mod.GetSupportedLayerElementsRanges().Count() > 1 ? 1 : 0;
            }
        }

        [CategoryQuelle]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("LayerElementsRange", Order = 20, Condition = "ShowLayerElementsRange")]
        [TypeConverter(typeof(LayerElementsRangesConverter))]
        public LayerElementsRanges LayerElementsRange
        {
            get
            {
                // Falls back to the enum's default when the layer or its elements are null.
                return LogicalLayer?.Elements?.Range ?? default(LayerElementsRanges);
            }
            set
            {
                // Setting the current range returns early, so the confirmation prompt never
                // appears for it.
                if (this.LayerElementsRange == value)
                    return;
                if (!(this.LogicalLayer is IModifyLayerElementsRanges obj))
                    throw new NotSupportedException("Das Ändern dieser Eigenschaft ist für diese Ebene nicht möglich");
                // Only ranges the layer lists as supported are accepted; any other value raises
                // ArgumentOutOfRangeException.
                if (!obj.GetSupportedLayerElementsRanges().Contains(value))
                    throw new ArgumentOutOfRangeException(nameof(value));
                // Switching to All first asks the user, because the switch may take long and block
                // the application; any answer but OK cancels. If either service is missing, no
                // question is asked and the switch goes ahead.
                if (value == LayerElementsRanges.All)
                {
                    IMessageBox messageBox = this.GetService<IMessageBox>();
                    IWindow window = this.GetService<IWindow>();
                    if (messageBox != null && window != null && messageBox.ShowMessageBox(new ShowMessageBoxArgs(window, "Das Umschalten dieser Ebene auf die Verwendung aller Elemente kann sehr lange dauern und u.U. die Anwendung blockieren. Möchten Sie dennoch fortfahren?")) != DlgResult.OK)
                        return;
                }
                obj.SetLayerElementsRange(value);
            }
        }

        /// <summary>
        /// Condition of CoordinateSystem: false without a layer or geographic area, true under
        /// extended editing, and otherwise true only when the transform is not the identity. An
        /// exception while reading the transform counts as false.
        /// </summary>
        private bool HasOwnProjection
        {
            get
            {
                if (m_gl == null || m_gl.GeographicArea == null)
                    return false;
                if (ShowGeoEditProperties)
                    return true;
                try
                {
                    return !this.m_gl.Transform.IsIdentity;
                }
                catch
                {
                    return false;
                }
            }
        }

        [CategoryKoordinaten]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("Koordinatensystem", Order = 40, Condition = "HasOwnProjection")]
        [TypeConverter(typeof(ProjectionConverter))]
        public SpatialReference CoordinateSystem
        {
            get
            {
                SpatialReference projSet = this.m_gl.LogicalLayer.ProjectionSettings;
                return projSet;
            }
        }

        [LtNestedObject]
        public ILogicalLayer LogicalLayer
        {
            get
            {
                return m_gl.LogicalLayer;
            }
        }

        private bool ShowGeoEditProperties { get; set; }

        /// <summary>
        /// True only under extended editing, for area or border layers that are not dead-border
        /// layers.
        /// </summary>
        private bool ShowBoundingBox
		{
			get
			{
                if (ShowGeoEditProperties)
                {
                    if ((this.m_gl.LogicalLayer is ILogicalAreaLayer || this.m_gl.LogicalLayer is ILogicalBorderLayer) &&
                        !(this.m_gl.LogicalLayer is ILogicalDeadBorderLayer))
                        return true;
                }
                return false;
			}
		}
        
        [CategoryKoordinaten]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("BoundingBox", Order = 80, Condition = "ShowBoundingBox")]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.RectangleTLRBConverter))]
        public RectangleF BoundingBox
        {
            get
            {
                // ParentPlacement is returned unchanged, in the layer's own coordinates.
                return m_gl.LogicalLayer.ParentPlacement;
            }
        }

        [CategoryKoordinaten]
        [BriveVik.Common.PropertyGrid.LTPropertyRes("Ausdehnung", Order = 81, Condition = "ShowBoundingBox")]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.SizeFloatConverterAutoMetric))]
        public SizeF KmExtent
        {
            // Measures along the horizontal and vertical lines through the box centre. For
            // example, left 0, right 500, top 100 and bottom 300 give a width of 500 and a height
            // of 200 before scaling, since the height is Bottom minus Top.
            get
            {
                RectangleF bb = m_gl.LogicalLayer.ParentPlacement;
                PointF c = bb.GetCenter();
                PointF left = new PointF(bb.Left, c.Y);
                PointF right = new PointF(bb.Right, c.Y);
                PointF top = new PointF(c.X, bb.Bottom), bottom = new PointF(c.X, bb.Top);

                float width, height;
                if (this.m_gl.LogicalLayer.ProjectionSettings == null)
                {
					IUniformCoordinatesPerMeterFactor cpmf = this.m_gl?.LogicalLayer?.PhysicalLayer?.PhysicalMap as IUniformCoordinatesPerMeterFactor;
					// Unprojected coordinates become metres through the map's uniform factor if it
					// has one, else a factor of 1; for example a 500-unit width with a factor of 2
					// gives 250.
					float meters_per_unit = (cpmf == null || !cpmf.HasUniformCoordinatesPerMeterFactor()) ? 1f : 1f / (float)cpmf.GetUniformCoordinatesPerMeterFactor();
                    width = (right.X - left.X) * meters_per_unit;
                    height = (top.Y - bottom.Y) * meters_per_unit;
                }
                else
                {
					// With a projection, the distances come from DistanceCalculation using the
					// layer's spatial reference rather than from a linear factor.
					width = (float)DistanceCalculation.CalcDistance(right, left, this.m_gl.LogicalLayer.ProjectionSettings);
					height = (float)DistanceCalculation.CalcDistance(top, bottom, this.m_gl.LogicalLayer.ProjectionSettings);
                }

                return new SizeF(width, height);
            }
        }
    }

	/// <summary>
	/// Converter for the layer ID row that passes work on to a converter supplied by the logical
	/// layer and otherwise behaves as a plain StringConverter.
	/// </summary>
	public class EbenenConverter : StringConverter
	{
		/// <summary>
		/// Overwritten on every call by CheckCreateInnerConverter, so it holds the layer's
		/// converter only for the call in progress.
		/// </summary>
		private StringConverter innerConverter;
		
		/// <summary>
		/// Resolved again on every call from the grid context. A context without a provider
		/// clears any converter found earlier.
		/// </summary>
		protected void CheckCreateInnerConverter(ITypeDescriptorContext context) {
			innerConverter = null;
			if(context==null)
				return;
			GeographicLayerSurrogateAllgemein surrogate = context.Instance as GeographicLayerSurrogateAllgemein;
			if(surrogate == null)
				return;
			ILogicalLayer logLayer = surrogate.m_gl.LogicalLayer;
			if(!(logLayer is ILayerSelectionTypeConverterProvider))
				return;
			ILayerSelectionTypeConverterProvider cpprov = logLayer as ILayerSelectionTypeConverterProvider;
			innerConverter = cpprov.LayerSelectionConverter;
		}

		/// <summary>
		/// Every override first resolves the inner converter for this context, so the result
		/// follows the layer currently shown.
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			CheckCreateInnerConverter(context);
			if(innerConverter != null)
				return innerConverter.GetStandardValues(context);
			return base.GetStandardValues(context);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			CheckCreateInnerConverter(context);
			if(innerConverter != null)
				return innerConverter.GetStandardValuesSupported(context);
			return base.GetStandardValuesSupported(context);
		}

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			CheckCreateInnerConverter(context);
			if(innerConverter != null)
				return innerConverter.ConvertFrom(context,culture,value);
			return base.ConvertFrom(context, culture, value);
		}

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			CheckCreateInnerConverter(context);
			if(innerConverter != null)
				return innerConverter.ConvertTo(context,culture,value,destinationType);
			return base.ConvertTo(context,culture,value,destinationType);
		}

	}

    /// <summary>
    /// Maps All and Partial to the resource texts for complete and partial; the two arrays are
    /// matched by position.
    /// </summary>
    public class LayerElementsRangesConverter : KlartextTypeConverter
    {
        public LayerElementsRangesConverter():base(
            new object[] { LayerElementsRanges.All, LayerElementsRanges.Partial },
            new string[] { PropertyPages_Resources.LayerElementsRanges_Complete, 
            PropertyPages_Resources.LayerElementsRanges_Partial })
        {

        }
    }
}
