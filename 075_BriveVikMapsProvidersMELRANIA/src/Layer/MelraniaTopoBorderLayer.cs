using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Conversion;
using BriveVik.Common.PropertyGrid;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Providers.MELRANIA.Layer
{
    /// <summary>
    /// Border layer of a topo MELRANIA: drawn like <see cref="MelraniaAreaBorderLayer"/>, but its
    /// elements are the border texts (Grenztexte), each element holding every border that carries
    /// that text (<see cref="MelraniaTopoBorderElement"/>).
    /// </summary>
    public class MelraniaTopoBorderLayer : MelraniaAreaBorderLayer, ILogicalTopoBorderLayer, ILayerElements
    {
        /// <summary>
        /// Ways to (partly) remove topo lines over area backgrounds.
        /// </summary>
        public enum MaskAlgorithms
        {
            Disabled
        }

        /// <summary>
        /// The algorithm new layers use; set from the global settings.
        /// </summary>
        public static MaskAlgorithms DefaultMaskAlgorithm { get; set; } = MaskAlgorithms.Disabled;

        /// <summary>
        /// The border text IDs of the level in ascending order; an element's index is its position
        /// here. Built on first use, dropped when the level changes.
        /// </summary>
        private List<ushort> m_grenztexte;

        static MelraniaTopoBorderLayer()
        {
            Initializer.Initialize();
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaTopoBorderLayer));
        }

        public MelraniaTopoBorderLayer()
        {
        }

        public MelraniaTopoBorderLayer(MGeoEbene ebene)
            : base(ebene)
        {
        }

        protected override void AfterChangePhysicalMap(MGeoEbene ebAlt, MGeoEbene ebNeu)
        {
            base.AfterChangePhysicalMap(ebAlt, ebNeu);
            m_grenztexte = null;
        }

        private List<ushort> Grenztexte
        {
            get
            {
                if (m_grenztexte == null)
                {
                    SortedSet<ushort> ids = new SortedSet<ushort>();
                    if (this.Ebene != null)
                    {
                        uint n = this.Ebene.GetAnzahlGrenzen();
                        for (uint i = 0; i < n; i++)
                            ids.Add(this.Ebene.GetGrenzInfoText(i));
                    }
                    m_grenztexte = ids.ToList();
                }
                return m_grenztexte;
            }
        }

        /// <summary>
        /// True when the borders of the level enclose areas rather than being lines.
        /// </summary>
        public bool BordersArePolygons
        {
            get { return this.Ebene != null && this.Ebene.IsEbeneFlaechig(); }
        }

        /// <summary>
        /// The element index of the border text; UnknownIndex if the level has no border with it.
        /// </summary>
        public uint KeyToIndex(ushort grenztextIndex)
        {
            int n = Grenztexte.BinarySearch(grenztextIndex);
            return n < 0 ? MelraniaTopoBorderElement.UnknownIndex : (uint)n;
        }

        /// <summary>
        /// The indices of all borders of the level that carry the border text.
        /// </summary>
        public IEnumerable<uint> GetBordersForGrenztext(ushort grenztextIndex)
        {
            if (this.Ebene == null)
                yield break;
            uint n = this.Ebene.GetAnzahlGrenzen();
            for (uint i = 0; i < n; i++)
            {
                if (this.Ebene.GetGrenzInfoText(i) == grenztextIndex)
                    yield return i;
            }
        }

        public new uint Count
        {
            get { return (uint)Grenztexte.Count; }
        }

        public new object IndexToKey(uint n)
        {
            return Grenztexte[(int)n];
        }

        public new IEnumerator GetEnumerator()
        {
            return new MelraniaElementsEnumerator(this);
        }

        public override Type ElementType
        {
            get { return typeof(MelraniaTopoBorderElement); }
        }

        public override Type KeyType
        {
            get { return typeof(ushort); }
        }

        /// <summary>
        /// Throws for n at or beyond Count. Every access creates a new element object.
        /// </summary>
        public override ILayerElement this[uint n]
        {
            get
            {
                if (n >= this.Count)
                    throw new IndexOutOfRangeException("n >= Count");
                return new MelraniaTopoBorderElement(Grenztexte[(int)n], n, this);
            }
        }

        /// <summary>
        /// The element of the border text key; null if the key is no border text of the level.
        /// </summary>
        public override ILayerElement this[object o]
        {
            get
            {
                ushort id;
                if (!LTConvert.TryConvert(o, out id))
                    return null;
                uint n = KeyToIndex(id);
                if (n == MelraniaTopoBorderElement.UnknownIndex)
                    return null;
                return new MelraniaTopoBorderElement(id, n, this);
            }
        }

        /// <summary>
        /// Picks the border under the point like the border layer and returns the element of the
        /// border text it carries.
        /// </summary>
        public override ILayerElements Pick(PickArgs pickArgs)
        {
            ILayerElements borders = base.Pick(pickArgs);
            var ret = new MelraniaElementList();
            foreach (ILayerElement e in borders)
            {
                ushort id = this.Ebene.GetGrenzInfoText(e.Index);
                ret.Add(new MelraniaTopoBorderElement(id, KeyToIndex(id), this));
            }
            return ret;
        }
    }
}
