/*
 * Draws the borders of an aggregation structure with two linear styles: the default style for
 * inner borders and the outward style for outer borders. Draw picks a drawing algorithm from a
 * ranked list. It then applies either a logical element filter or the base graphics mask, lets the
 * algorithm draw, and calls RemoveMask in a finally block; a stack of flags pairs each ApplyMask
 * with its RemoveMask. Both styles are kept scale dependent, stored in XML, edited as clones that
 * are matched back by Guid, and offered as legend entries and an icon.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer.DrawingAlgorithms;
using BriveVik.Maps.Aggregation.Layer.Helper;
using BriveVik.Maps.Aggregation.Layer.Masks;
using BriveVik.Maps.Aggregation.Layer.SpecialStyles;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.LegendEntries;
using BriveVik.Maps.Layout.Styles.Scaling;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Masks.RegionFuncs;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Layer
{
    [DefaultResourceClass( typeof(Layer_Resources) )]
	public class AggregationBorderLayer : AggregationBaseLayer, ILogicalDeadBorderLayer, IRectBound, IGeographicLegendEntriesProvider, IIconProvider
	{
		/// <summary>
		/// Registers this type with the property spec type description provider once, before the
		/// first instance is used.
		/// </summary>
		static AggregationBorderLayer()
		{
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationBorderLayer));
		}

		private BorderPaintHandler m_borderPaintHandler = null;

        /// <summary>
        /// Darstellungsstil der Grenzen für die Innengrenzen.
        /// </summary>
	    private ILinearStyle m_defStyle = CreateLinearStyle();
        /// <summary>
        /// Guid of the default style clone handed to the styles editor, used by the commit handler
        /// to find the edited copy.
        /// </summary>
        private Guid _defStyleGuid;

        /// <summary>
        /// Darstellungsstil der Grenzen für die Außengrenzen.
        /// </summary>
        private ILinearStyle m_outwardStyle = CreateLinearStyle();
        /// <summary>
        /// Guid of the outward style clone handed to the styles editor, used by the commit handler
        /// to find the edited copy.
        /// </summary>
        private Guid _outwardStyleGuid;

        /// <summary>
        /// DEV-Schalter bis der Ersatz erprobt ist:
        /// </summary>
        public bool UseCombinedPaint;

        /// <summary>
        /// Algorithm instances are created once per layer and reused for every draw;
        /// PaintAlgorithms decides in which order they are tried.
        /// </summary>
        internal DefaultAggregationBorderDrawingAlgorithm m_defPaintAlgo 
            = new DefaultAggregationBorderDrawingAlgorithm();
        internal OptimizedInnerOuterAggregationBorderDrawingAlgorithm m_optiPaintAlgo
            = new OptimizedInnerOuterAggregationBorderDrawingAlgorithm();
        internal RootBorderBasedDrawingAlgorithm m_rootBasedPaintAlgo
            = new RootBorderBasedDrawingAlgorithm();
        internal RootBorderCombinedPaintDrawingAlgorithm m_rootBasedCombinedAlgo
            = new RootBorderCombinedPaintDrawingAlgorithm();
        internal CoordHashDrawingAlgorithm m_coordHashAlgo
            = new CoordHashDrawingAlgorithm();

	    /// <summary>
	    /// The default style goes through the parameterless MakeStyleScaleDependent overload, while
	    /// the outward style is passed to it explicitly.
	    /// </summary>
	    public AggregationBorderLayer()
		{
            DefaultStyle.Name = Layer_Resources.Innengrenzen;
            OutwardStyle.Name = Layer_Resources.Aussengrenzen;
            MakeStyleScaleDependent();
            MakeStyleScaleDependent(m_outwardStyle);
        }

        public override void Dispose()
        {
            // Subscribers are dropped before base disposal so that the layer no longer holds
            // references to legend listeners.
            LegendEntriesChanged = null;
            base.Dispose();
        }

        #region Overrides of LayerForGeoStructureAndStyle

        protected override string GetLayerGeometriesName { get { return Layer_Resources.Grenzen; } }

		protected override ILayerElement CreateElement( object key )
		{
			return new AggregationBorderElement( this, key ); 
		}

		public override Type ElementType { get { return typeof( AggregationBorderElement ); } }

        /// <summary>
        /// The outward style is replaced with a clone only when the base clone is an
        /// AggregationBorderLayer and an outward style exists; otherwise the base result, possibly
        /// null, is returned unchanged.
        /// </summary>
        public override object Clone()
        {
            var l = base.Clone() as AggregationBorderLayer;
            if( (object)l != null && (object)OutwardStyle != null)
            {
                l.OutwardStyle = ((ICloneable)OutwardStyle).Clone() as ILinearStyle;
            }
            return l;
        }

        #endregion

        /// <summary>
        /// New border styles measure their pen in Units.Scale, so widths follow the map scale.
        /// </summary>
        internal static ILinearStyle CreateLinearStyle()
        {
            BorderLayerLinearStyle newStyle = new BorderLayerLinearStyle();
            newStyle.Unit = Units.Scale;
            return newStyle;
        }

        /// <summary>
        /// The getter runs InitStyle on every read. The setter throws for anything that is not an
        /// ILinearStyle, null included, and ignores the same instance without raising events.
        /// </summary>
        public IStyle DefaultStyle
	    {
	        get 
            { 
                InitStyle( m_defStyle); 
                return m_defStyle; 
            }
	        set
	        {
	            if (!(value is ILinearStyle))
	            {
	                throw new ArgumentException("Style must be an ILinearStyle");
	            }
	            if (value == m_defStyle)
	            {
	                return;
	            }
	            var oldValue = m_defStyle;
                m_defStyle = value as ILinearStyle;
	            MakeStyleScaleDependent();
                RaiseScaleDependentStylesChanged();
	            RaiseInvalidated();
	        }
	    }

	    /// <summary>
	    /// Same rules as DefaultStyle, applied to the outer border style.
	    /// </summary>
	    public IStyle OutwardStyle
	    {
	        get 
            { 
                InitStyle(m_outwardStyle);
                return m_outwardStyle;
            }
	        set
	        {
	            if (!(value is ILinearStyle))
	            {
	                throw new ArgumentException("Style must be an ILinearStyle");
	            }
	            if (value == m_outwardStyle)
	            {
	                return;
	            }
	            var oldValue = m_outwardStyle;
                m_outwardStyle = value as ILinearStyle;
                MakeStyleScaleDependent(m_outwardStyle);
                RaiseScaleDependentStylesChanged();
	            RaiseInvalidated();
	        }
	    }

        /// <summary>
        /// Adds the outward style to the base descriptions under the name "OutwardStyle", but only
        /// when that style implements IScaleDependentStyle.
        /// </summary>
        protected override IEnumerable<IScaleDependentStyleDescription> EnumScaleDependentStyleDescriptions()
        {
            foreach (var r in base.EnumScaleDependentStyleDescriptions())
                yield return r;
            var outwardStyle = OutwardStyle;
            var ssds = outwardStyle as IScaleDependentStyle; //nur wenn es eine Skalenverwendung gibt,
            if ((object)ssds != null)                        //stellt dieses Element eine Beschreibung bereit
                yield return new ScaleDependentStyleDescription(ssds, OnGetScaleDependentStyleDescriptionChanging,
                                                                OnGetScaleDependentStyleDescriptionChanged, "OutwardStyle");
        }

        /// <summary>
        /// Changes to metadata or reference metadata are reported as not handled without reaching
        /// the base class, since they do not change border geometry.
        /// </summary>
        protected override bool HandleAggregatesChanged(AggregatesChangedEventArgs r)
        {
            if( r.HasReason( AggregatesChangedEventArgs.Reasons.MetaDataChanged ) )
                return false;
            if( r.HasReason( AggregatesChangedEventArgs.Reasons.ReferenceMetadataChanged ) )
                return false;
            return base.HandleAggregatesChanged( r );
        }

	    /// <summary>
	    /// Grows the rectangle by the default pen width on every side; with width 3, a 10x10
	    /// rectangle becomes 16x16.
	    /// </summary>
	    private RectangleF GetInflatedByStyle(RectangleF frt)
	    {
            var hlfStrkSz = m_defStyle.Pen.Width;
            frt.Inflate(hlfStrkSz, hlfStrkSz);
	        return frt;
	    }

        /// <summary>
        /// Base areas are added only when the event names no changed roots; kernel areas are always
        /// added, and every area is widened by the pen.
        /// </summary>
        protected override IEnumerable<RectangleF> GetInvalidationArea(AggregatesChangedEventArgs e)
        {
            if (e.ChangedRoots == null)
            {
                foreach (var srcBnd in base.GetInvalidationArea(e))
                    yield return GetInflatedByStyle(srcBnd);
            }
            foreach (var srcBnd in GetKernelInvalidationArea(e))
                yield return GetInflatedByStyle(srcBnd);
        }

        /// <summary>
        /// True when every key maps to the same set of aggregation keys, in any order, and also for
        /// null or single-key input. For example, {1,2} and {2,1} match after sorting.
        /// </summary>
        private static bool BelongsToSameAggregates(object[] rootBorderKeys,AggregationStructure astTestOn)
        {
            if(rootBorderKeys == null || rootBorderKeys.Length <= 1)
            {
                return true; //passt, sind ja gleich
            }
            // Sorting makes the comparison independent of order, but it needs mutually comparable
            // keys or List.Sort throws.
            List<object> l1 = AggregationStructure.GetAggregationKeys(astTestOn, rootBorderKeys[0]).ToList();
            l1.Sort();
            for (int k = 1; k < rootBorderKeys.Length; k++)
            {
                List<object> l2 = AggregationStructure.GetAggregationKeys(astTestOn, rootBorderKeys[k]).ToList();
                l2.Sort();
                // Returns false as soon as one key list differs in length or in any element, and
                // true only when all lists match.
                if (l1.Count != l2.Count)
                {
                    return false;
                }
                for (int i = 0; i < l1.Count; i++)
                {
                    if(!Equals(l1[i], l2[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a winding-mode path with one closed figure per polygon, skipping polygons with
        /// fewer than three points because they enclose no area.
        /// </summary>
        private static IGraphicsPath GetOutlinePath(PolyPolygonF p,IDrawingFactory fact)
        {
            var pth = fact.CreateGraphicsPath(FillMode.Winding);
            foreach (var pg in p.Polygons)
            {
                if (pg.PointCount > 2)
                {
                    pth.AddLines(pg.Points);
                    pth.CloseFigure();
                }
            }
            return pth;
        }

        protected override bool AllowAequivalentFilter(DrawArgs drawArgs)
        {
            //wir signalisieren hier dem Caller, daß wir bei einem IFilter-Equivalent nicht auf Mask und IFilter verzichten wollen, wenn wir eine Außenkontur zeichnen, oder wenn jede der asugewählten Grenzen breiter ist als 2 Pixel
            float displayPenWidth = 0;
            // The threshold is two device pixels expressed in world units. With an x scale of 4 it
            // is 0.5, so any visible pen wider than 0.5 returns false. Without graphics the
            // threshold stays 0.
            var g = drawArgs?.Graphics;
            if ((object)g != null)
                displayPenWidth = 2 / g.Transform.Elements[0]; //werte vor x-scale-tranformation, so wie die penwidths auch;
            if ((object)m_outwardStyle != null)
            {
                if (m_outwardStyle.Pen.Color.A > 0 && m_outwardStyle.Pen.Width > displayPenWidth)
                    return false;
            }
            if ((object)m_defStyle != null)
            {
                if (m_defStyle.Pen.Color.A > 0 && m_defStyle.Pen.Width > displayPenWidth)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Priority order: coordinate hash, the combined root algorithm only when UseCombinedPaint
        /// is set, root based, optimized, then default.
        /// </summary>
        private IEnumerable<IAggregationBorderDrawingAlgorithm> PaintAlgorithms
        {
            get
            {
                yield return m_coordHashAlgo;
                if (UseCombinedPaint)
                    yield return m_rootBasedCombinedAlgo;
                yield return m_rootBasedPaintAlgo;
                yield return m_optiPaintAlgo;
                yield return m_defPaintAlgo;
            }
        }

	    /// <summary>
	    /// First pass wants an algorithm that is both usable and efficient; the second accepts any
	    /// usable one; the default algorithm is the last resort, so the result is never null.
	    /// </summary>
	    private IAggregationBorderDrawingAlgorithm GetBestPaintAlgorithm(AggregationBorderDrawingAlgorithmArgs args)
	    {
            foreach( var algo in PaintAlgorithms)
		    {
                if(algo.UsableFor(args) && algo.EfficientFor(args) )
                {
                    return algo;
                }
		    }
		    
            foreach (var algo in PaintAlgorithms)
            {
                if (algo.UsableFor(args))
                {
                    return algo;
                }
            }

            return m_defPaintAlgo;
	    }
        
		public override void Draw( DrawArgs drawArgs )
		{
			IGraphics g = drawArgs.Graphics;            
		    // The styling context is recorded even when no structure is set and nothing is drawn.
		    LastStylingContext = drawArgs.StylingContext;
            if (Structure == null)
            {
                return;
            }
		    var sw = new Stopwatch();sw.Start();
            try
            {
                AggregationBorderDrawingAlgorithmArgs paintArgs = new AggregationBorderDrawingAlgorithmArgs(this, drawArgs);
                IAggregationBorderDrawingAlgorithm algo = GetBestPaintAlgorithm(paintArgs);
                if (algo == null)
                {
                    throw new Exception("Es wurde kein passender Algorithmus für das Zeichnen der Distriktgrenzen gefunden");
                }
                // ApplyMask must run before Draw because it may set paintArgs.Filter, which the
                // chosen algorithm then uses instead of a graphics mask.
                ApplyMask(drawArgs, algo,paintArgs);
                algo.Draw(paintArgs);
			}
			finally
			{
                // Pops the flag pushed by ApplyMask and removes the base mask only when one was
                // applied.
                RemoveMask(drawArgs );
            }
            sw.Stop();
        }

        /// <summary>
        /// Uses the wider of the two pen widths, with a missing pen counted as 0; for pens of 2 and
        /// 5 the drawn lines are widened by 5.
        /// </summary>
        protected override IRegion GetDrawnRegion(IGraphics g)
        {
            float hlfsz = 0;
            var ls = DefaultStyle as ILinearStyle;
            if((object)ls != null)
                hlfsz = ls.Pen?.Width ?? 0;
            ls = OutwardStyle as ILinearStyle;
            if ((object)ls != null)
                hlfsz = Math.Max(hlfsz, ls.Pen?.Width ?? 0);
            AggregationDrawnLinesSource lnsrc = new AggregationDrawnLinesSource(Structure, ProjectionStructureToLayer, g, hlfsz);
            PolylineLayerMaskSimplification maskSimpl = new PolylineLayerMaskSimplification(g, Mask, lnsrc);
            return maskSimpl.GetDrawnRegion();
        }

        /// <summary>
        /// With no element filter and an equivalent filter allowed, the mask is converted through a
        /// temporary area layer on the same structure, which is disposed right away.
        /// </summary>
        private void ApplyMask(DrawArgs drawArgs, IAggregationBorderDrawingAlgorithm algo,AggregationBorderDrawingAlgorithmArgs args)
        {
            IFilter flt = ElementFilter;
            if( flt == null && AllowAequivalentFilter(drawArgs))
            {
                AggregationAreaLayer al = new AggregationAreaLayer(); 
                al.Structure = Structure;
                MaskToElementFilter.TryGetAsElementFilter(Mask, al, true, out flt); //hier muß der structural superior layer bekannt sein (Strukturen selbst akzeptieren null)
                al.Dispose();
            }
            // A filter the algorithm can evaluate replaces the graphics mask, so true is pushed
            // and the base mask is skipped; otherwise false is pushed and the base mask is
            // applied.
            if (flt != null && algo.SupportsFilter)
            {
                args.Filter = flt;
                m_useLogicalFilter.Push(true);
                return;
            }
            m_useLogicalFilter.Push(false);
            base.ApplyMask(drawArgs);
        }

        /// <summary>
        /// Each ApplyMask pushes exactly one flag and each RemoveMask pops one, so the two calls
        /// must stay paired.
        /// </summary>
        private Stack<bool> m_useLogicalFilter = new Stack<bool>();

        protected override void RemoveMask(DrawArgs drawArgs)
	    {
	        if( !m_useLogicalFilter.Pop())
                base.RemoveMask(drawArgs);
	    }

        /// <summary>
        /// Element filter that keeps keys lying inside a mask defined by a dependent layer; the
        /// constructor rejects any other mask type.
        /// </summary>
        private class _SimpleFilter : IFilter
        {
            private AggregationStructure m_ast;
            private AggregationLayerDefinedMask m_aggMask;

            public _SimpleFilter(AggregationStructure ast,AggregationLayerDefinedMask aggMask)
            {
                if (!IsMaskDefinedByDependentLayer(ast, aggMask))
                    throw new NotSupportedException("_SimpleFilter unterstützt diesen Maskentyp nicht");
                m_ast = ast;
                m_aggMask = aggMask;
            }
            #region Implementation of IFilter

            public bool Contains(object key)
            {
                return IsElementInDependentLayerDefinedMask(m_ast, key, m_aggMask);
            }

            #endregion
        }

        /// <summary>
        /// Lazily yields outline crossing points, only when the root layer supports them. DBNull
        /// districts and districts whose bounds are not visible are skipped, and the crossing
        /// points come from the indices of each district's root areas.
        /// </summary>
        private IEnumerable<PointF> GetAussenCrosspoints(IGraphics g)
        {
            var soc = Structure.RootLayer as ISupportsAreaGroupBorderOutlineCrossingPoints;
            if ((object)soc != null)
            {
                foreach(var k in Structure.CurrentDistrictKeys)
                {
                    if (k is DBNull)
                        continue;
                    if (g.IsVisibleSafe(GetAreaBounds(k)))
                    {
                        var areas = Structure.GetRootAreasIn(k);
                        foreach (var crsPt in soc.GetAreaGroupBorderOutlineCrossingPoints(areas.Select(lel => lel.Index)))
                            yield return crsPt;
                    }
                }
            }
        }

		public BorderPaintHandler BorderPaint
		{
			get { return m_borderPaintHandler; }
			set { m_borderPaintHandler = value; }
		}

        public bool SupportsCallbackPaint { get { return false; } }

        /// <summary>
        /// Converts a pen width to its displayed width with MelraniaCompatiblePenScaling for the
        /// given graphics.
        /// </summary>
        public float GetRealDisplayWidth(IGraphics g, float f)
		{
            return MelraniaCompatiblePenScaling.Scale(g, f);
		}

    	/// <summary>
    	/// True when the root layer implements neither border painter interface, and then the base
    	/// styles editor is used.
    	/// </summary>
    	private bool UseUniformStyle
    	{
    		get
    		{
                var brs = Structure.RootLayer as IAggregatedBorderPainter;
                var brsx = Structure.RootLayer as IAggregatedBorderPainterEx;
                return brs == null && brsx == null;
    		}
    	}

        /// <summary>
        /// The outward style gets the plural layer name followed by the outer-border resource in
        /// parentheses; any other style gets the plural name alone. The comparison is by reference.
        /// </summary>
        private string GetDefaultBezeichnungInLegende(IStyle st)
        {
            if (st == OutwardStyle)
                return string.Format("{0} ({1})", Structure.GetEntityName(EntityNameArgs.LayerNamePlural),
                    Layer_Resources.Aussengrenzen);
            return Structure.GetEntityName(EntityNameArgs.LayerNamePlural);
        }

        /// <summary>
        /// A BorderLayerLinearStyle supplies its own legend label; any other style falls back to
        /// the generated default.
        /// </summary>
        private string GetBezeichnungInLegende(IStyle st)
        {
            BorderLayerLinearStyle bs = st as BorderLayerLinearStyle;
            if (bs == null)
            {
                return GetDefaultBezeichnungInLegende(st);
            }
            return bs.BezeichnungInLegende;
        }

        /// <summary>
        /// Only BorderLayerLinearStyle instances store a default label, so other styles are left
        /// untouched.
        /// </summary>
        private void UpdateStyleDefaultBezeichnungInLegende(IStyle st)
        {
            BorderLayerLinearStyle bs = st as BorderLayerLinearStyle;
            if (bs != null)
            {
                bs.DefaultBezeichnungInLegende=GetDefaultBezeichnungInLegende(st);
            }
        }

    	/// <summary>
    	/// Legend defaults are refreshed first, even when the base editor is returned. The custom
    	/// editor edits clones of both styles after resetting their names, and it records the clone
    	/// Guids for the commit handler.
    	/// </summary>
    	protected override Control GetStylesEditor()
		{
            UpdateStyleDefaultBezeichnungInLegende(DefaultStyle);
            UpdateStyleDefaultBezeichnungInLegende(OutwardStyle);
            if (UseUniformStyle)
                return base.GetStylesEditor();
			StylesEditor editor = StylesEditor.CreateStylesEditor(this);
            TraceHelper.Assert(editor.EditServiceProvider == this, false);
			
            var l = new List<IStyle>();
            DefaultStyle.Name = Layer_Resources.Innengrenzen;
			IStyle sty = DefaultStyle.CloneTyped<IStyle>();
			l.Add(sty);
            
            OutwardStyle.Name = Layer_Resources.Aussengrenzen;
            IStyle ostle = OutwardStyle.CloneTyped<IStyle>();
            l.Add(ostle);
            _outwardStyleGuid = ostle.Guid;

			editor.Name = GetPageCaption();
			editor.EditedStyles = l;
			editor.SelectStyle(sty);
            _defStyleGuid = sty.Guid;
			editor.CommitChanges += DiffStylesEditorCommitHandler;
			return editor;
		}

        /// <summary>
        /// Finds the edited clones by the stored Guids, and First throws if one is missing. It
        /// assigns them through the property setters and then raises invalidation, property change
        /// and legend change events.
        /// </summary>
        protected void DiffStylesEditorCommitHandler(object sender, EventArgs e)
        {
            var oldDefStyle = DefaultStyle;
            var oldOutwardStyle = OutwardStyle;
            var editor = (StylesEditor)sender;
            var editedStyles = editor.GetTypedEditedStyles<IStyle>();

            var defStyle =
                editedStyles.Where(_st => _st.Guid == _defStyleGuid).First();
            DefaultStyle = defStyle.CloneIfClonable();
            var outwardStyle =
                editedStyles.Where(_st => _st.Guid == _outwardStyleGuid).First();
            OutwardStyle = outwardStyle.CloneIfClonable();
            RaiseInvalidated();
            RaiseComponentPropertyChanged(nameof(DefaultStyle), oldDefStyle, DefaultStyle);
            RaiseComponentPropertyChanged(nameof(OutwardStyle), oldOutwardStyle, OutwardStyle);

            LegendEntriesChanged?.Invoke(this, EventArgs.Empty);
        }

    	protected override IStyle GetDefaultStyle()
    	{
            return DefaultStyle;                          
    	}

        /// <summary>
        /// Unlike the DefaultStyle setter, this skips type validation, so a non-linear style is
        /// stored as null. It also raises no invalidation.
        /// </summary>
        protected override void SetDefaultStyle(IStyle st)
        {
            var oldDefStyle = m_defStyle;
	    	m_defStyle = st as ILinearStyle;
            RaiseComponentPropertyChanged(nameof(DefaultStyle), oldDefStyle, DefaultStyle);
            RaiseScaleDependentStylesChanged();
        }

		/// <summary>
		/// Base elements are read first, then "Style" and "OutwardStyle" with the current styles
		/// passed in. Names are reset afterwards so that the resource names replace any stored
		/// names.
		/// </summary>
		public override void ReadXml( XmlReader reader )
		{
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            h.ReadElements(base.ReadXml);
            m_defStyle= (BriveVik.Maps.Layout.Styles.ILinearStyle ) h.Read("Style", m_defStyle);
            MakeStyleScaleDependent();
            m_outwardStyle = (BriveVik.Maps.Layout.Styles.ILinearStyle)h.Read("OutwardStyle", m_outwardStyle);
            MakeStyleScaleDependent(m_outwardStyle);
            DefaultStyle.Name = Layer_Resources.Innengrenzen;
            OutwardStyle.Name = Layer_Resources.Aussengrenzen;
        }

		/// <summary>
		/// Element names must match those read in ReadXml.
		/// </summary>
		public override void WriteXml( XmlWriter writer )
		{
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteBaseClass(base.WriteXml);
            h.Write("Style", m_defStyle);
            h.Write("OutwardStyle", m_outwardStyle);
		}

        /// <summary>
        /// Styles that are not BorderLayerLinearStyle always appear in the legend.
        /// </summary>
        private static bool ListStyleInLegend(IStyle st)
        {
            var st2 = st as BorderLayerLinearStyle;
            return st2 == null || st2.SichtbarInLegende;
        }

        /// <summary>
        /// Returns null without a structure; otherwise up to two entries, inner borders before
        /// outer borders, each included only when visible in the legend.
        /// </summary>
        IGeographicLegendEntry[] IGeographicLegendEntriesProvider.GetLegendEntries(LegendEntryType t)
        {
            if (Structure == null)
                return null;
            UpdateStyleDefaultBezeichnungInLegende(DefaultStyle);
            UpdateStyleDefaultBezeichnungInLegende(OutwardStyle);
            List<IGeographicLegendEntry> l = new List<IGeographicLegendEntry>();
            if (ListStyleInLegend(DefaultStyle))
                l.Add(new StyleBasedLegendEntry(DefaultStyle, GetBezeichnungInLegende(DefaultStyle)));
            if (ListStyleInLegend(OutwardStyle))
                l.Add(new StyleBasedLegendEntry(OutwardStyle, GetBezeichnungInLegende(OutwardStyle)));
            return l.ToArray();
        }

        /// <summary>
        /// Ignores entryId and always describes the default style with the plural layer name.
        /// </summary>
        IGeographicLegendEntry IGeographicLegendEntriesProvider.GetLegendEntry(object entryId)
        {
            if (Structure == null)
                return null;
            return new StyleBasedLegendEntry(DefaultStyle, Structure.GetEntityName(EntityNameArgs.LayerNamePlural));
        }

        protected override void OnEntityNamesChanged()
        {
            LegendEntriesChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler LegendEntriesChanged;

        /// <summary>
        /// The icon line uses the default pen color, or black when the default style is not linear,
        /// and is overlaid with structure bitmaps.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
		{
			var ls = DefaultStyle as ILinearStyle;
			Color lcol = Color.Black;
			if(ls != null)
			{
				lcol = ls.Pen.Color;	
			}
            var bmp = (IBitmap)IconSupport.GetLinearIcon(lcol, args.Size,false);
            IconHelper.AddStrukturBitmaps(bmp, Structure);
			return bmp;
		}

        /// <summary>
        /// After the base handling, both styles are scaled by the x and y factors of the projection
        /// change.
        /// </summary>
        protected override void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY)
        {
            base.OnProjectionChanged(htFrom, htTo, scaleX, scaleY);
            if ((object)m_defStyle != null)
                m_defStyle.Scale(scaleX, scaleY);
            if ((object)m_outwardStyle != null)
                m_outwardStyle.Scale(scaleX, scaleY);
        }

        /// <summary>
        /// After the base handling, the outward style is scaled uniformly by the factor here.
        /// </summary>
        protected override void OnScaleSignaturesSizes(float faktor)
        {
            base.OnScaleSignaturesSizes(faktor);
            if ((object)m_outwardStyle != null)
                m_outwardStyle.Scale(faktor, faktor);
        }
	}
}
