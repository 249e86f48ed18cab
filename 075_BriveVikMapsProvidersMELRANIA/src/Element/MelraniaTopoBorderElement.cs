/*
 * Exposes one border text (Grenztext) of a topological border layer as a selectable, editable map
 * element. Its geometry is built from every border that the layer links to the element's Grenztext
 * index, and its properties appear in a property grid. The name is kept in the layer's standard
 * template ebene, with hashes in place of newlines. The text and symbol representation indices are
 * kept instead in a sibling MelraniaBordertextLayer that has the same FamilyID and is found
 * through LayersNearby. When no such layer exists, those properties are hidden and read as
 * defaults.
 */
using System.ComponentModel;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Data.Common;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Converter;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Attributes;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Providers.MELRANIA.Element.Helper;

namespace BriveVik.Maps.Providers.MELRANIA.Element
{
    [DefaultResourceClass(typeof(Element_Resources))]
    public class MelraniaTopoBorderElement : MelraniaElement,
        IElementBorder, ILayerElement, IRectBound, IPolygonBound, IOutputBoundsSupport, INameProperty, IMelraniaBound, IPolylineBound, IDisplaysSelectState
    {
        private MelraniaTopoBorderLayer m_layer;
        /// <summary>
        /// Identifies the Grenztext and serves as the key for every lookup in the layer and its
        /// templates.
        /// </summary>
        private ushort m_grenztextIndex;
        /// <summary>
        /// Runs once before the type is first used, so that initialization and type-description
        /// registration are done before any property grid inspects an instance.
        /// </summary>
        static MelraniaTopoBorderElement()
        {
            Initializer.Initialize();
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaTopoBorderElement));
        }
        /// <summary>
        /// The index may be passed as UnknownIndex; BeforeGetIndex then resolves it later from the
        /// Grenztext index.
        /// </summary>
        internal MelraniaTopoBorderElement(
            ushort grenztextIndex,
            uint index,
            MelraniaTopoBorderLayer layer
            )
            : base(layer)
        {
            m_grenztextIndex = grenztextIndex;
            m_index = index;
            m_layer = layer;
        }

        public ILogicalLayer Layer
        {
            get { return m_layer; }
        }
        protected ushort GrenztextIndex
        {
            get { return m_grenztextIndex; }
        }
        public static uint UnknownIndex = 0xffffffff;
        /// <summary>
        /// Resolves the index lazily, only while it still equals UnknownIndex, by asking the layer
        /// to map the Grenztext key. Later calls keep the stored value.
        /// </summary>
        protected override void BeforeGetIndex()
        {
            base.BeforeGetIndex();
            if (m_index != UnknownIndex)
                return;
            m_index = m_layer.KeyToIndex(GrenztextIndex);
        }
        /// <summary>
        /// The layer's border numbers for this Grenztext; Shape, Outline and ParentPlacement all
        /// build on them.
        /// </summary>
        protected IEnumerable<uint> Borders
        {
            get
            {
                return m_layer.GetBordersForGrenztext(GrenztextIndex);
            }
        }
        public RectangleF ParentPlacement
        {
            get
            {
                // Starts empty and grows by each border's bounding rectangle. With no borders, the
                // result stays empty.
                RectangleF res = RectangleF.EmptyGstv;
                foreach (uint i in Borders)
                {
                    res.Insert(m_layer.Ebene.GetGrenzGstv(i));
                }
                return res;
            }
        }
        public RectangleF GetOutputBounds(OutputBoundsArgs args)
        {
            return ParentPlacement;
        }


        [LTPropertyRes("ID", Order = 1)]
        [MergableProperty(false)]
        [Browsable(false)]
        [CategoryRes("Linienobjekt", 2)]
        public object Key
        {
            // The key and ObjektID both return the Grenztext index; ObjektID widens it to long.
            get { return GrenztextIndex; }
        }
        bool ShowObjektIDProperty { get { return AssemblyGlobalProperties.AllowExtendedEditing(); } }
        [LTPropertyRes("ObjektID", Condition = "ShowObjektIDProperty")]
        [MergableProperty(false)]
        public long ObjektID
        {
            get { return GrenztextIndex; }
        }
        /// <summary>
        /// Serves as the display condition for Name, giving 1 when extended editing is allowed and
        /// 2 otherwise.
        /// </summary>
        int ShowNameProperty
        {
            get
            {
                if (AssemblyGlobalProperties.AllowExtendedEditing())
                    return 1;
                else
                    return 2;
            }
        }
        [LTPropertyRes("Bezeichnung", Order = 2, Condition = "ShowNameProperty")]
        [CategoryRes("Linienobjekt", 2)]
        [TypeConverter(typeof(MelraniaMultilineTextConverter))]
        [System.ComponentModel.Editor(typeof(MelraniaMultilineTextEditor), typeof(LTTypeEditor))]
        public string Name
        {
            get
            {
                if (m_layer == null) return null;
                string res = null;
                // With no ebene, res stays null but still passes through the hash conversion.
                if (m_layer.Ebene != null)
                {
                    MGrenztext gt = m_layer.Ebene.GetMyStandardTemplateEbene().GetGrenztext(GrenztextIndex);
                    res = gt == null ? null : gt.Name;
                }
                res = MelraniaMultilineTextConverter.HashesToNewline(res);
                return res;
            }
            set
            {
                if (m_layer == null) return;
                if (m_layer.Ebene == null) return;
                // Both sides are compared in hash form, so a value that differs from the stored
                // name only in its newline encoding changes nothing.
                value = MelraniaMultilineTextConverter.NewlinesToHash(value);
                string oldVal = Name;
                if (Equals(value, MelraniaMultilineTextConverter.NewlinesToHash(oldVal))) return;
                // The layer is asked to allow template changes before the standard template ebene
                // is fetched and written.
                m_layer.WantModTemplate();
                var stTempl = m_layer.Ebene.GetMyStandardTemplateEbene();
                if (stTempl == null) return;
                MGrenztext gt = stTempl.GetGrenztext(GrenztextIndex);
                if (gt == null) return;
                gt.Name = value;
                // The Grenztext is written back with SetGrenztext; changing gt.Name alone is not
                // relied on to persist the name.
                stTempl.SetGrenztext(gt);
                RaiseComponentPropertyChanged(this, "Name", oldVal, value);

                // The rename is mirrored into the bordertext layer's copy of the Grenztext, if one
                // already exists.
                ApplyTextToGrenztextLayer();
            }
        }


        public bool CanDelete
        {
            get { return false; }
        }
        /// <summary>
        /// The element always reads as not deleted, and any assigned value is ignored.
        /// </summary>
        public bool Deleted
        {
            get { return false; }
            set { }
        }

        public PolyPolygonF Shape
        {
            get
            {
                PointF[] points;

                MGrenzdarstellung grenzdarstTempl = null;
                grenzdarstTempl = m_layer.Template.GetGrenzdarstellung(
                    m_layer.Ebene.GetGrenztyp());
                // A missing border representation gives a width of 1.0, and a width of 0 is
                // replaced by 100.0. For example, a LineStyle.Width of 0 produces 100.0.
                float linewidth = grenzdarstTempl == null ? 1.0f :
                    grenzdarstTempl.LineStyle.Width;
                if (linewidth == 0) linewidth = 100.0f;

                PolyPolygonF res = new PolyPolygonF();  
                foreach(uint border in Borders)
                {
                    m_layer.Ebene.GetBorderKoord(border, out points);
                    PolygonF polyGon = null;
                    // Borders of an areal ebene become plain polygons; on other ebenen each
                    // border's points are passed together with the line width.
                    if (m_layer.Ebene.IsEbeneFlaechig())
                    {
                        polyGon = new PolygonF(points);
                    }
                    else
                    {
                        polyGon = new PolygonF(points, linewidth);
                    }
                    res.Add(polyGon);
                }
                return res;
            }
        }

        public MGeographie GetMyGeo()
        {
            return m_layer.Ebene.GetMyGeo();
        }
        public override string ToString()
        {
            return Name;
        }
        public PolyPolylineF Outline
        {
            get
            {
                PointF[] points;
                PolyPolylineF res = new PolyPolylineF();
                // Builds one polyline for each border, without the width handling that Shape uses.
                foreach (uint border in Borders)
                {
                    m_layer.Ebene.GetBorderKoord(border, out points);
                    PolylineF polyline = new PolylineF(points);
                    res.Add(polyline);
                }
                return res;
            }
        }

        /// <summary>
        /// Returns the first nearby MelraniaBordertextLayer whose FamilyID matches this layer's, or
        /// null when the layer is not context-dependent, has no nearby layers or has no match.
        /// </summary>
        MelraniaBordertextLayer GetBordertextLayer()
        {
            var cont = Layer as ICompoundContextDependent;
            if (cont?.LayersNearby == null) return null;
            foreach (var l in cont.LayersNearby)
            {
                MelraniaBordertextLayer bordertextLayer = l as MelraniaBordertextLayer;
                if (bordertextLayer != null && bordertextLayer.FamilyID == m_layer.FamilyID)
                    return bordertextLayer;
            }
            return null;
        }

        MGrenztext GetGrenztextInGrenztextlayer()
        {
            var gtLayer = GetBordertextLayer();
            if (gtLayer == null) return null;
            MGeoTemplate templ = gtLayer.Template;
            // The bordertext layer has its own template, so the ebene's matching template ebene in
            // that template is looked up and read.
            MGeoTemplateEbene eb = m_layer.Ebene.GetMyTemplateEbene(templ);
            return eb.GetGrenztext(this.m_grenztextIndex);
        }
        void SetGrenztextInGrenztextlayer(MGrenztext gt)
        {
            var gtLayer = GetBordertextLayer();
            if (gtLayer == null) return;
            // Template changes are requested before writing, and RaiseInvalidated afterwards
            // announces the changed Grenztext.
            gtLayer.WantModTemplate();
            MGeoTemplate templ = gtLayer.Template;
            MGeoTemplateEbene eb = m_layer.Ebene.GetMyTemplateEbene(templ);
            eb.SetGrenztext(gt);
            gtLayer.RaiseInvalidated();
        }

        bool ShowGrenztextProps
        {
            get
            {
                // Both extended editing and a bordertext layer are needed, so the Grenztext
                // properties never appear when their setters would find no layer.
                if (!AssemblyGlobalProperties.AllowExtendedEditing()) return false;
                if (this.GetBordertextLayer() == null) return false;
                return true;
            }
        }

        internal override MelraniaLogicalLayer GetLayerForProperty(PropertyDescriptor pd)
        {
            if (pd != null)
            {
                // These two values are stored in the bordertext layer's template, so property
                // handling for them is directed to that layer.
                if (pd.Name == "Textdarstellung" ||
                    pd.Name == "Symboldarstellung")
                    return GetBordertextLayer();
            }
            return base.GetLayerForProperty(pd);
        }
        [TypeConverter(typeof(TextDarstellungConverter))]
        [LTPropertyRes("Textdarstellung", Order = 120, Condition = "ShowGrenztextProps")]
        [CategoryRes("Grenztext", 0)]
        [SpecialPropertyValue((ushort)0xffff)]
        [PropertyChangeActionNameRes("Fmt_AenderungDerTextdarstellungVon_0_")]
        public ushort Textdarstellung
        {
            get
            {
                MGrenztext gt = GetGrenztextInGrenztextlayer();
                // With no Grenztext in the bordertext layer, the getter reads 0.
                if (gt == null)
                    return 0;
                return gt.TextDarstIndex;
            }
            set
            {
                MGrenztext gt = GetGrenztextInGrenztextlayer();
                if (gt == null)
                {
                    gt = new MGrenztext();
                    gt.Name = Name;
                }
                
                // 0xffff, the special property value, asks for a new representation; the one at
                // the current TextDarstIndex is passed along as the model.
                if (value == 0xffff)
                {
                    //User wants new Darstellung
                    MelraniaBordertextLayer bordertextLayer = this.GetBordertextLayer();
                    bordertextLayer.WantModTemplate();
                    MTextdarstellung vorlage = bordertextLayer.Template.GetTextdarstellung(gt.TextDarstIndex);
                    value = UICreateNewDarstellung.CreateNewTextdarstellung(bordertextLayer, bordertextLayer.Template, vorlage, bordertextLayer);
                }

                // The value is still 0xffff when no handler exists or the request was cancelled,
                // and then nothing is stored.
                if (value == 0xffff) return;
                gt.TextDarstIndex = value;
                SetGrenztextInGrenztextlayer(gt);
            }
        }
        [TypeConverter(typeof(SymbolDarstellungConverter))]
        [LTPropertyRes("Symboldarstellung", Order = 121, Condition = "ShowGrenztextProps")]
        [CategoryRes("Grenztext", 0)]
        [SpecialPropertyValue((ushort)0xffff)]
        [PropertyChangeActionNameRes("Fmt_AenderungDerSymboldarstellungVon_0_")]
        public ushort Symboldarstellung
        {
            get
            {
                MGrenztext gt = GetGrenztextInGrenztextlayer();
                if (gt == null)
                    return 0;
                return gt.SymbolDarstIndex;
            }
            set
            {
                MGrenztext gt = GetGrenztextInGrenztextlayer();
                // With no Grenztext in the bordertext layer, a new one is started from the
                // element's name, just as in Textdarstellung.
                if (gt == null)
                {
                    gt = new MGrenztext();
                    gt.Name = Name;
                }
                
                // 0xffff requests a new symbol representation, modelled on the one at the current
                // SymbolDarstIndex.
                if (value == 0xffff)
                {
                    //User wants new Darstellung
                    MelraniaBordertextLayer gtLayer = this.GetBordertextLayer();
                    gtLayer.WantModTemplate();
                    MSymboldarstellung vorlage = gtLayer.Template.GetSymboldarstellung(gt.SymbolDarstIndex);
                    value = UICreateNewDarstellung.CreateNewSymboldarstellung(gtLayer, gtLayer.Template, vorlage, gtLayer);
                }
                // 0xffff here means nothing was created, so the Grenztext is left unchanged.
                if (value == 0xffff) return;
                gt.SymbolDarstIndex = value;
                SetGrenztextInGrenztextlayer(gt);
                
            }
        }
        void ApplyTextToGrenztextLayer()
        {
            // Unlike the representation setters, this method never creates a Grenztext; it only
            // updates one that exists.
            MGrenztext gt = GetGrenztextInGrenztextlayer();
            if (gt == null)
                return;
            gt.Name = Name;
            SetGrenztextInGrenztextlayer(gt);
        }
        [CategoryRes("Grenztext", 0)]
        [LTPropertyRes("AnzahlGrenztextpunkte", Order = 119, Condition = "ShowGrenztextProps")]
        [InitialTableVisibility(false)]
        [TypeConverter(typeof(BriveVik.Data.FormatSettings.GanzzahlFormatSetting))]
        public int? AnzahlGrenztextpunkte
        {
            get
            {
                MGrenztext gt = GetGrenztextInGrenztextlayer();
                if (gt == null)
                    return null;
                // Counts the stored locations of the bordertext layer's Grenztext; the result is
                // null when there is none.
                return gt.m_locations.Length;
            }
        }
        [CategoryRes("Grenztext", 0)]
        [LTPropertyRes("ZugeordneterGrenztext", Order = 120, Condition = "ShowGrenztextProps")]
        [InitialTableVisibility(false)]
        [TypeConverter(typeof(BriveVik.Data.FormatSettings.GanzzahlFormatSetting))]
        public string ZugeordneterGrenztext
        {
            get
            {
                MGrenztext gt = GetGrenztextInGrenztextlayer();
                if (gt == null)
                    return null;
                // Returns the stored name as is, without the hash-to-newline conversion that Name
                // applies.
                return gt.Name;
            }
        }
    }
}
