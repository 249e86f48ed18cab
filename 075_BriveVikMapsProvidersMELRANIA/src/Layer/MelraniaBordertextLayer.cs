using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using MelraniaAbstractionLayer.Keys;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Layer
{
    /// <summary>
    /// The border texts (Grenztexte) of a border level: every placed point of every border text
    /// is one element (<see cref="MelraniaBordertextPointElement"/>), keyed by
    /// <see cref="BordertextKey"/> (border text ID, point index).
    /// </summary>
    public class MelraniaBordertextLayer : MelraniaLogicalLayer,
                                      ILogicalBordertextLayer,
                                      ILayerElements
    {
        static MelraniaBordertextLayer()
        {
            Initializer.Initialize();
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaBordertextLayer));
        }

        public MelraniaBordertextLayer()
        {
            Ebene = null;
        }

        public MelraniaBordertextLayer(MGeoEbene ebene)
            : base(ebene)
        {
            Ebene = ebene;
        }

        protected override bool IsValidEbene(MGeoEbene ebene)
        {
            // Border texts belong to border levels, like the border layers.
            return ebene != null && ebene.GetEbenentyp() == MGeoEbene.EEbenentyp.Grenzen;
        }

        public override ILayerElements Elements
        {
            get { return this; }
        }

        /// <summary>
        /// The placed points of all border texts.
        /// </summary>
        public ILayerElements BordertextElements
        {
            get { return this; }
        }

        /// <summary>
        /// The border texts of the layer's template, sorted by ID.
        /// </summary>
        internal List<MGrenztext> GetGrenztexte()
        {
            if (this.Ebene == null || this.Template == null)
                return new List<MGrenztext>();
            MGeoTemplateEbene eb = this.Ebene.GetMyTemplateEbene(this.Template);
            return eb.Grenztexte().Cast<MGrenztext>().OrderBy(_gt => _gt.ID).ToList();
        }

        /// <summary>
        /// The keys of all placed points, ordered by border text ID, then point index; an
        /// element's index is its position here.
        /// </summary>
        private List<BordertextKey> GetKeys()
        {
            List<BordertextKey> keys = new List<BordertextKey>();
            foreach (MGrenztext gt in GetGrenztexte())
            {
                int n = gt.m_locations == null ? 0 : gt.m_locations.Length;
                for (int i = 0; i < n; i++)
                    keys.Add(new BordertextKey(gt.ID, (uint)i));
            }
            return keys;
        }

        protected override void InternalDraw(DrawArgs dh)
        {
            TraceHelper.Assert(this.Ebene != null && this.Ebene.Valid);

            this.InitDrawingQuality();
            ApplyMask(dh);
            PrepareGraphics(dh);
            try
            {
                float visLevel = GetVisibilityLevel(dh.Graphics);
                var args = new MGeoDrawTextsArgs(dh.Graphics, null, this.Template, visLevel);
                this.Ebene.DrawBordertexts(args);
            }
            finally
            {
                RestoreGraphics(dh);
                RemoveMask(dh);
            }
        }

        LayerElementsRanges ILayerElements.Range
        {
            get { return LayerElementsRanges.Complete; }
        }

        public uint Count
        {
            get { return (uint)GetKeys().Count; }
        }

        public object IndexToKey(uint n)
        {
            return GetKeys()[(int)n];
        }

        /// <summary>
        /// The element index of the key; UnknownIndex if the layer has no such point.
        /// </summary>
        public uint KeyToIndex(BordertextKey key)
        {
            int n = GetKeys().BinarySearch(key);
            return n < 0 ? MelraniaBordertextPointElement.UnknownIndex : (uint)n;
        }

        public override Type ElementType
        {
            get { return typeof(MelraniaBordertextPointElement); }
        }

        public override Type KeyType
        {
            get { return typeof(BordertextKey); }
        }

        /// <summary>
        /// Throws for n at or beyond Count. Every access creates a new element object.
        /// </summary>
        public override ILayerElement this[uint n]
        {
            get
            {
                List<BordertextKey> keys = GetKeys();
                if (n >= keys.Count)
                    throw new IndexOutOfRangeException("n >= Count");
                return new MelraniaBordertextPointElement(keys[(int)n], n, this);
            }
        }

        /// <summary>
        /// The element of a <see cref="BordertextKey"/>; null for any other key or a point the
        /// layer does not have.
        /// </summary>
        public override ILayerElement this[object o]
        {
            get
            {
                BordertextKey key = o as BordertextKey;
                if (key == null)
                    return null;
                uint n = KeyToIndex(key);
                if (n == MelraniaBordertextPointElement.UnknownIndex)
                    return null;
                return new MelraniaBordertextPointElement(key, n, this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new MelraniaElementsEnumerator(this);
        }

        /// <summary>
        /// All placed points whose text box holds the point; empty when the level is invalid or
        /// the point lies outside the mask.
        /// </summary>
        public override ILayerElements Pick(PickArgs pickArgs)
        {
            if (pickArgs == null)
                throw new ArgumentNullException(nameof(pickArgs));

            var ret = new MelraniaElementList();
            if (this.Ebene == null || !this.Ebene.Valid)
                return ret;
            if (this.Mask != null && !MaskGeometryOps.Contains(this.Mask, pickArgs.Point))
                return ret;

            List<BordertextKey> keys = GetKeys();
            for (int i = 0; i < keys.Count; i++)
            {
                var e = new MelraniaBordertextPointElement(keys[i], (uint)i, this);
                if (e.ParentPlacement.Contains(pickArgs.Point))
                    ret.Add(e);
            }
            return ret;
        }

        public override RectangleF ParentPlacement
        {
            get { return this.Ebene.GetMyGeo().GetGstv(); }
        }

        public override string ToString()
        {
            return LocalizedLayerName;
        }

        public override IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyleDescriptions()
        {
            return ScaleDependentStylesHelper.GetScaleDependentStyles(this,
                ScaleDependentStylesHelper.Darstellungstypen.Text | ScaleDependentStylesHelper.Darstellungstypen.Symbol);
        }
    }
}
