/*
 * Presents a border-type layer (Ebene) as a map layer that can be drawn, picked, enumerated and
 * shown in legends. For drawing, InternalDraw applies the mask and prepares the graphics, builds a
 * filtered border style with CreateGeoBorderStyle, and passes it to the Ebene together with the
 * template and a visibility level. GetDrawnRegion estimates the area that drawing covers from the
 * widest pen in the template. Elements are addressed by a uint index from 0 to BorderCount-1, and
 * each access wraps the index in a new MelraniaAreaBorderElement. The icon, style and legend
 * entries are all looked up in Template's border representations.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Scaling;

using BriveVik.Maps.Providers.MELRANIA.LegendEntries;
using BriveVik.Maps.Providers.MELRANIA.Masks;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Maps.Providers.MELRANIA.Styles.Filtered;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Masks.RegionFuncs;
using BriveVik.Common.Conversion;

using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.SpecialSupports;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Layer
{
    // we don't want it here
    [HideNode]
    public class MelraniaAreaBorderLayer : MelraniaLogicalLayer,
                                      ILogicalDeadBorderLayer,
                                      ILayerElements,
                                      IIconProvider,
                                      IGeographicLegendEntriesProvider,
                                      IHasStyle
    {
        /// <summary>
        /// Backing field for BorderPaint; this class only stores and returns it.
        /// </summary>
        private BorderPaintHandler m_bph;

        /// <summary>
        /// Runs once for the type; Initializer.Initialize is called before the type is registered
        /// with the property description provider.
        /// </summary>
        static MelraniaAreaBorderLayer()
        {
            Initializer.Initialize();
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreaBorderLayer));
        }

        /// <summary>
        /// Ebene stays null here, yet BorderCount, Pick, ToString and InternalDraw dereference it
        /// without a null check, so it must be set before those are used.
        /// </summary>
        public MelraniaAreaBorderLayer()
        {
            Ebene = null;
        }

        public MelraniaAreaBorderLayer(MGeoEbene ebene)
            : base(ebene)
        {
            Ebene = ebene;
        }

        /// <summary>
        /// The layer is its own element collection through its ILayerElements members.
        /// </summary>
        public override ILayerElements Elements
        {
            get { return this; }
        }

        /// <summary>
        /// Only a non-null Ebene whose type is Grenzen is accepted.
        /// </summary>
        protected override bool IsValidEbene(MGeoEbene ebene)
        {
            return ebene != null && ebene.GetEbenentyp() == MGeoEbene.EEbenentyp.Grenzen;
        }

        /// <summary>
        /// The result is in pixels: 1 for Direct2D and 0 for any other technology.
        /// </summary>
        protected override float GetMaskPixelInflation(IGraphics g)
        {
            // we don't know exactly why in Direct2D (but nothing in GDI+) we have to inflate the clip region by that much. 
            if (g.GetTechnology() == GraphicsTechnology.Direct2D)
            {
                return 1f;
            }

            return 0f;
        }

        protected override IRegion GetDrawnRegion(IGraphics g)
        {
            float maxPenwidth = 0;

            // Every border representation id below GetEbenenID() is tried, and missing ids are
            // skipped; for example, if that is 3 with widths 1.5 at id 0 and 4 at id 2,
            // maxPenwidth is 4, and if it is 0 the width stays 0.
            for (uint u = 0; u < Ebene.GetEbenenID (); u++)
            {
                MGrenzdarstellung d = this.Template.GetGrenzdarstellung ((ushort) u);
                if (d != null)
                {
                    maxPenwidth = Math.Max (maxPenwidth, d.LineStyle.Width);
                }
            }

            // The style width is converted for graphics g before it bounds the lines' extent.
            maxPenwidth = MelraniaCompatiblePenScaling.Scale (g, maxPenwidth);

            // This style is built the same way as the one InternalDraw uses, so the region matches
            // what is drawn apart from styling-context effects.
            MGeoDrawBorderStyle ds = CreateGeoBorderStyle (null); // null stylingContext, because we don't have
            // a styling context in GeoLib layers at this time.
            var ls = new EbeneDrawnLinesSource (this.Ebene, g, ds, maxPenwidth, this.Template);

            // The mask and the line source are combined to produce the drawn region.
            var fassed = new PolylineLayerMaskSimplification (g, this.Mask, ls);
            IRegion r = fassed.GetDrawnRegion ();

            return r;
        }

        /// <summary>
        /// Virtual so derived layers can supply another style; each call returns a new style
        /// object.
        /// </summary>
        internal virtual MGeoDrawBorderStyle CreateGeoBorderStyle(IStylingContext stylingContext)
        {
            var gds = new MelraniaDrawFilteredBorderStyle();
            gds.ElementFilter = this.ElementFilter;
            // use zoomlevel-dependet details if stt option wants us to do that.
            gds.IgnoreZoomLevel = !UseZoomdependentDetails;
            // find out if we want to best-match grenzen
            gds.UseGrenztypFallback = true;
            
            gds.StylingContext = stylingContext;
            
            return gds;
        }

        /// <summary>
        /// The mask is applied before the graphics are prepared, and the finally block undoes them
        /// in reverse order; ReworkPartialPaint gets the same style object that InitPartialPaint
        /// received.
        /// </summary>
        protected override void InternalDraw(DrawArgs dh)
        {
            TraceHelper.Assert(this.Ebene != null && this.Ebene.Valid);

            NewTemplateUnused();

            this.InitDrawingQuality();
            ApplyMask (dh);
            PrepareGraphics (dh);

            // Read from dh.Graphics after PrepareGraphics has run.
            float visLevel = GetVisibilityLevel(dh.Graphics);

            var ds = this.CreateGeoBorderStyle(dh.StylingContext);
            
            this.InitPartialPaint(dh, ds);
           
            try
            {
                var args = new MGeoDrawBordersArgs( dh.Graphics, ds, this.Template, visLevel );
                this.Ebene.DrawBorders (args);
            }
            finally
            {
                RestoreGraphics (dh);
                RemoveMask (dh);
                this.ReworkPartialPaint(ds);
            }
        }

        public uint BorderCount
        {
            get { return this.Ebene.GetAnzahlGrenzen(); }
        }

        LayerElementsRanges ILayerElements.Range
        {
            get { return 0; }
        }

        public uint Count
        {
            get { return this.BorderCount; }
        }

        /// <summary>
        /// The key is the index itself, boxed as uint; this[object] converts it back with
        /// LTConvert.
        /// </summary>
        public object IndexToKey(uint n)
        {
            return n;
        }

        public override Type ElementType
        {
            get { return typeof(MelraniaAreaBorderElement); }
        }

        public override Type KeyType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Each call creates a fresh element, so two reads of the same index give different
        /// objects; with BorderCount 5, n = 5 throws.
        /// </summary>
        public override ILayerElement this[uint n]
        {
            get
            {
                if (n < 0 || n >= this.BorderCount)
                {
                    throw new IndexOutOfRangeException("n < 0 || n >= BorderCount");
                }

                return new MelraniaAreaBorderElement(n, this);
            }
        }

        /// <summary>
        /// Unlike the uint indexer, a key that can't be converted or is out of range yields null
        /// instead of an exception.
        /// </summary>
        public override ILayerElement this[object o]
        {
            get
            {
                uint n;

                if (!LTConvert.TryConvert(o, out n))
                {
                    return null;
                }

                if (n < 0 || n >= this.BorderCount)
                {
                    return null;
                }

                return new MelraniaAreaBorderElement(n, this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new MelraniaElementsEnumerator(this);
        }

        /// <summary>
        /// Null args throw; an invalid Ebene or a point outside the mask gives an empty list, and
        /// the list holds at most one element.
        /// </summary>
        public override ILayerElements Pick(PickArgs pickArgs)
        {
            if (pickArgs == null)
            {
                throw new ArgumentNullException("pickArgs");
            }
            
            var ret = new MelraniaElementList();

            if (!this.Ebene.Valid)
            {
                return ret;
            }

            if (this.Mask != null)
            {
                if (!this.Mask.Contains(pickArgs.Point))
                {
                    return ret;
                }
            }
            // The search radius is a thousandth of the geography rectangle's width; a width of
            // 50000 gives a radius of 50 world units.
            float worldMeasureRadius = this.Ebene.GetMyGeo().GetGstv().Width / 1000;
            uint r = MGeographie.NullIndex;
            
            if (this.Ebene.GetEbenentyp() == MGeoEbene.EEbenentyp.Grenzen)
            {
                r = this.Ebene.BorderFromPoint(pickArgs.Point, worldMeasureRadius);
            }

            if (r != MGeographie.NullIndex)
            {
                ret.Add(new MelraniaAreaBorderElement(r , this));
            }

            return ret;
        }

        /// <summary>
        /// The same geography rectangle that sets the pick radius.
        /// </summary>
        public override RectangleF ParentPlacement
        {
            get { return this.Ebene.GetMyGeo().GetGstv(); }
        }

        public override string ToString()
        {
            if (this.Ebene.GetEbenentyp() == MGeoEbene.EEbenentyp.Grenzen)
            {
                return String.Format("{0} - {1}", LocalizedLayerName, Resources.Grenzen);
            }

            return LocalizedLayerName;
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            if (this.Ebene == null)
            {
                return null;
            }

            // The icon uses the representation of this layer's own border type only.
            var dd = this.Template.GetGrenzdarstellung(this.Ebene.GetGrenztyp());
            if (dd == null)
            {
                return null;
            }
            
            // The line colour is adjusted against args.BackColor by AutoInvert before the icon is
            // drawn.
            var col = dd.LineStyle.Color.AutoInvert(args.BackColor, ColorExtensions.AutoInvertOptions.DontTryAlpha);
            var img = IconSupport.GetLinearIcon(col, args.Size, false);
            
            return img;
        }

        public event EventHandler LegendEntriesChanged;

        protected override void OnLegendEntriesChanged()
        {
            LegendEntriesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Walks every border representation in the template with enumerator i and keeps those that
        /// pass the legend-visibility, id and visibility checks; the list is sorted before it is
        /// returned.
        /// </summary>
        public IGeographicLegendEntry[] GetLegendEntries(LegendEntryType t)
        {
            List<IGeographicLegendEntry> l = new List<IGeographicLegendEntry>();
            
            var i = new MGeoEnumerator();

            var dd = this.Template.GetFirstGrenzdarstellung(i);

            ushort ourType = this.Ebene.GetGrenztyp();

            while (dd != null)
            {
                var stt = this.GetGrenzdarstellungLegendVisibility(dd.ID);

                if (stt)
                {
                    // Ids of 9000 or more are always left out.
                    if (dd.ID >= 9000)
                    {
                        // nop. ltglayers are supposed to not use those entries.
                    }
                    else if (dd.ID > 30 || dd.ID <= ourType )
                    {
                        // invisible entries won't be mentioned.
                        if ((t & LegendEntryType.Symbolic) == LegendEntryType.Symbolic && dd.Invisible == false)
                        {
                            l.Add(new MelraniaBorderLegendEntry(this, dd.ID));
                        }
                    }
                }

                dd = this.Template.GetNextGrenzdarstellung(i);
            }

            l.Sort();
            return l.ToArray();
        }
        
        /// <summary>
        /// entryId must be a boxed ushort, because unboxing any other type throws
        /// InvalidCastException; the id is not checked against the template.
        /// </summary>
        public IGeographicLegendEntry GetLegendEntry(object entryId)
        {
            return new MelraniaBorderLegendEntry(this, (ushort) entryId);
        }

        public BorderPaintHandler BorderPaint
        {
            get { return this.m_bph; }
            set { this.m_bph = value;  }
        }

        /// <summary>
        /// Always false for this layer.
        /// </summary>
        public bool SupportsCallbackPaint
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when Geographie or Template is missing or when there is no representation
        /// for the layer's border type; otherwise wraps that representation in a new LinearStyle.
        /// </summary>
        IStyle IHasStyle.GetStyle ()
        {
            if (this.Geographie == null || this.Template == null)
            {
                return null;
            }

            MGrenzdarstellung dd = null;

            dd = this.Template.GetGrenzdarstellung(this.Ebene.GetGrenztyp());

            if (dd == null)
            {
                return null;
            }

            var ls = new LinearStyle(dd);

            return ls;
        }

        /// <summary>
        /// Delegates to the shared helper and asks it for the border representation type.
        /// </summary>
        public override IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions()
        {
            var sds = ScaleDependentStylesHelper.GetScaleDependentStyles(this, ScaleDependentStylesHelper.Darstellungstypen.Grenze);
                
            return sds;
            
        }

    }
}
