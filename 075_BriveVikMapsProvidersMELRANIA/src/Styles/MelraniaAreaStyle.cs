/*
 * Draws the areas of a Melrania layer. For each area index, PrepareFor first runs the optional
 * partial-paint and element-filter checks, then gets pen and brush from the owning
 * MelraniaAreaLayer through its AreaPaint event. Gradient brushes are fitted to the area's
 * normalized bounds by a PrepareBrushInplaceScope. That scope is kept in m_currentInplaceScope and
 * disposed before the next area and in End. Begin must run first, because it stores the MGeoEbene
 * that every later lookup uses. The static constructor also installs brush-preparation hooks on
 * the base class, and optional metafile comments tag each polygon with its area ID and table text.
 */
using System;
using System.Linq;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Common.Graphics;
using BriveVik.WinApi;
using BriveVik.Maps.Providers.MELRANIA.Styles.PartialPaint;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Providers.MELRANIA.Styles
    {
    internal class MelraniaAreaStyle : MGeoDrawAreaStyle, IStyleSupportPartialPaint
        {
        /// <summary>
        /// Runs once before the type is first used. The two hooks are static members of
        /// MGeoDrawAreaStyle, so they are set for the base type as a whole, not per instance.
        /// </summary>
        static MelraniaAreaStyle()
            {
            Initializer.Initialize();

            MGeoDrawAreaStyle.PrepareBrushForDrawing = PrepareBrushForDrawingImpl;
            MGeoDrawAreaStyle.ReleasePreparedBrush = ReleasePreparedBrushImpl;
            }

        /// <summary>
        /// Konstruktor des Stils
        /// </summary>
        public MelraniaAreaStyle(MelraniaAreaLayer melraniaAreaLayer, IStylingContext stylingContext)
            {
            m_melraniaAreaLayer = melraniaAreaLayer;
            m_stylingContext = stylingContext;
            }

        /// <summary>
        /// Stores the layer for the following PrepareFor and TransformBrush calls. The template is
        /// ignored and the call always reports success.
        /// </summary>
        public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
            {
            m_eb = pEbene;

            return true;
            }

        /// <summary>
        /// Disposes the scope left over from the last area, so its prepared brush does not outlive
        /// the drawing pass.
        /// </summary>
        public override bool End()
            {
            RestoreBrush();

            return true;
            }


        /// <summary>
        /// Disposes the previous scope and wraps br in a fresh one. Only linear and radial gradient
        /// brushes are adapted, to the normalized bounds of area nArea. The result is the scope's
        /// brush, which can be a different object than br; a null br yields null and opens no
        /// scope.
        /// </summary>
        private Brush TransformBrush(Brush br, uint nArea)
            {
            RestoreBrush();

            if (br == null)
                return null;

            m_currentInplaceScope = new PrepareBrushInplaceScope(br);

            if (br is LinearGradientBrush || br is BriveVik.Drawing.SpecialBrushes.RadialGradientBrush)
                {
                RectangleF gstv = m_eb.GetAreaGstv(nArea);

                RectangleF r = gstv.GetNormalized();

                m_currentInplaceScope.PrepareForDrawing(r);
                }

            return m_currentInplaceScope.Brush;
            }

        private void RestoreBrush()
            {
            if (m_currentInplaceScope != null)
                {
                m_currentInplaceScope.Dispose();
                m_currentInplaceScope = null;
                }
            }

        /// <summary>
        /// Returns false to skip an area, either because partial paint asked to stop or because its
        /// ID is not in the element filter. Otherwise it returns true with the pen and brush
        /// supplied by the layer's AreaPaint handlers. The outputs are cleared first, so skipped
        /// areas still return defined values.
        /// </summary>
        public override bool PrepareFor(uint nArea, out Pen p, out Brush br, out bool shouldDisposeObjects)
            {
            RestoreBrush();

            p = null;
            br = null;
            shouldDisposeObjects = false;

            if (PartialPaintSupport != null && !PartialPaintSupport.QueryContinue(nArea))
                return false;

            if (m_elementFilter != null)
                {
                MAreaID id = m_eb.IndexToAreaID(nArea);

                if (!m_elementFilter.Contains(id.ToString()))
                    return false;
                }

            // The element string handed to the handlers is built by passing the layer's total
            // digit count (GetStellenGesamt) to ToString.
            string element = m_eb.IndexToAreaID(nArea).ToString((int)m_eb.GetStellenGesamt());

            AreaPaintEventArgs args = new AreaPaintEventArgs(m_stylingContext, element, nArea, m_eb.GetAreaGstv(nArea));
            m_melraniaAreaLayer.AreaPaint(this, args);

            p = args.Pen;
            br = args.Brush;
            shouldDisposeObjects = args.ShouldDisposeObjects;

            // If the handler asked for disposal and TransformBrush returned a different brush, the
            // original is disposed here, because only the transformed brush is passed on. A null
            // brush compares equal and is left alone.
            Brush oldBrush = br;

            br = TransformBrush(br, nArea);

            if (args.ShouldDisposeObjects && br != oldBrush)
                ((CachedObject)oldBrush).Dispose();

            return true;
            }

        public IFilter ElementFilter
            {
            get { return m_elementFilter; }
            set { m_elementFilter = value; }
            }

        public PartialPaintSupport PartialPaintSupport
            {
            get { return m_partialPaintSupport; }
            set { m_partialPaintSupport = value; }
            }

        /// <summary>
        /// Counts only partial transparency: an alpha of 0 or 255 in both the representative and
        /// the secondary color gives false, while any value from 1 to 254 gives true. For example,
        /// A=128 is true and A=0 is false; TextureBrushEx always reports false.
        /// </summary>
        internal static bool UsesAlphaTransparencyS(Brush br)
            {
            if (br is BriveVik.Drawing.SpecialBrushes.TextureBrushEx)
                {
                return false;
                }

            Color color0 = CommonBrush.GetRepresentativeColor(br);
            if (color0.A != 0 && color0.A != 255)
                return true;

            Color color1 = CommonBrush.GetSecondaryColor(br);
            if (color1.A != 0 && color1.A != 255)
                return true;

            return false;
            }

        public override bool UsesAlphaTransparency(Brush br)
            {
            return UsesAlphaTransparencyS(br);
            }

        /// <summary>
        /// Hook for the base class. The scope is returned as context so that
        /// ReleasePreparedBrushImpl can restore the same brush later, which makes the two methods a
        /// pair.
        /// </summary>
        private static Brush PrepareBrushForDrawingImpl(Brush br, IGraphics g, RectangleF bounds, out object context)
            {
            PrepareBrushInplaceScope scope = new PrepareBrushInplaceScope(br);
            scope.PrepareForDrawing(g, bounds);

            context = scope;
            return scope.Brush;
            }

        /// <summary>
        /// A null context means nothing was prepared, so there is nothing to restore.
        /// </summary>
        private static void ReleasePreparedBrushImpl(Brush br, object context)
            {
            if (context == null)
                return;

            PrepareBrushInplaceScope scope = (PrepareBrushInplaceScope)context;
            scope.Restore();
            }

        private MelraniaAreaLayer m_melraniaAreaLayer;
        private IStylingContext m_stylingContext;

        private MGeoEbene m_eb;

        /// <summary>
        /// Scope of the brush for the area currently being drawn; null when none is open.
        /// </summary>
        private PrepareBrushInplaceScope m_currentInplaceScope;

        private IFilter m_elementFilter;

        private PartialPaintSupport m_partialPaintSupport;


        /// <summary>
        /// Returned as is by UseMetafileComments, and false unless set.
        /// </summary>
        public bool InsertMetafileComments { get; set; }

        public override bool UseMetafileComments()
            {
            return InsertMetafileComments; 
            }

        public override string GetEndPolygonComment(uint gebiet)
            {
            MAreaID areaID = base.Ebene.IndexToAreaID(gebiet);
            string areaName = base.Ebene.GetTabletext(gebiet);

            return string.Format("Action=EndDraw;Name={0};Caption={1};Type=Element;Subtype=MelraniaArea", areaID, areaName);
            }

        /// <summary>
        /// Builds a semicolon-separated key=value string such as Action=BeginDraw;Name=&lt;area
        /// ID&gt;;Caption=&lt;table text&gt;;Type=Element;Subtype=MelraniaArea, and the end comment
        /// differs only in Action=EndDraw. Both read the layer through base.Ebene, not through the
        /// field stored in Begin.
        /// </summary>
        public override string GetStartPolygonComment(uint gebiet)
            {
            MAreaID areaID = base.Ebene.IndexToAreaID(gebiet);
            string areaName = base.Ebene.GetTabletext(gebiet);

            return string.Format("Action=BeginDraw;Name={0};Caption={1};Type=Element;Subtype=MelraniaArea", areaID, areaName);
            }
        }
    }
