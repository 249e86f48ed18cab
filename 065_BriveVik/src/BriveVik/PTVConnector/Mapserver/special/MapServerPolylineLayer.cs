/*
 * Holds the per-category colours, feature IDs and draw style of a map server polyline layer, for
 * editing, saving to XML and showing in a legend. SyncFromMapserver reads all three through a
 * helper built from the layer view, then gives every repeated ID the fill colour of its first
 * occurrence. SyncToMapserver writes back only the colour arrays that the current draw style uses.
 * FeatureStyle copies one category's colours for a property grid, and WriteBack pushes edits
 * through the layer's setters, which notify listeners and repaint. Legend entries extend
 * FeatureStyle, are filtered by whether a description exists, and draw an ellipse or a line
 * swatch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Kernellib = KERNELLib;
using KERNELLib;
using BriveVik.Common;
using BriveVik.Common.Graphics.Collections;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

// $Res MapServerPolylineLayer
namespace BriveVik.PTVConnector.mapserver.special
{
    // $Res MapServerPolylineLayer
    [DefaultResourceClass(typeof(Special_Resources))]
    public class MapServerPolylineLayer : MapServerLayer, IGeographicLegendEntriesProvider
    {
        // $Res MapServerPolylineLayer.EDrawStyle
        private class EDrawStyleConverter : Common.TypeConverter.KlartextTypeConverter
        {
            /// <summary>
            /// Pairs each draw style value with the resource text at the same position, so both
            /// arrays must keep the same order and length.
            /// </summary>
            public EDrawStyleConverter()
                : base(new object[] {
                            Kernellib.EDrawStyle.dsAREA,
                            Kernellib.EDrawStyle.dsBITMAP,
                            Kernellib.EDrawStyle.dsBORDER,
                            Kernellib.EDrawStyle.dsRAILWAY,
                            Kernellib.EDrawStyle.dsTRANSPARENT},
                       new string[] {
                           Special_Resources.EDrawStyle_dsAREA,
                           Special_Resources.EDrawStyle_dsBITMAP,
                           Special_Resources.EDrawStyle_dsBORDER,
                           Special_Resources.EDrawStyle_dsRAILWAY,
                           Special_Resources.EDrawStyle_dsTRANSPARENT})
            {
            }
        }

        #region Felder

        // $Field lineColors
        private BriveVik.Drawing.Color[] m_lineColors;

        // $Field fillColors
        private BriveVik.Drawing.Color[] m_fillColors;

        // $Field drawStyle
        private EDrawStyle m_drawStyle;

        // $Field featureIDs
        private byte[] m_featureIDs;

        #endregion

        #region Konstruktoren

        // $Constructor MapServerPolylineLayer
        public MapServerPolylineLayer()
        {
        }

        // $Constructor MapServerPolylineLayer
        public MapServerPolylineLayer(ILayerView lv, IMapControl mapControl)
            : base(lv, mapControl)
        {
        }

        #endregion

        // $Method Dispose
        public override void Dispose()
        {
            // Dropping the delegate releases the subscribers this layer holds before the base
            // disposal runs.
            LegendEntriesChanged = null;
            base.Dispose();
        }

        // $Property IsPolylineLayer
        public bool IsPolylineLayer
        {
            get
            {
                // Only views that implement IPolylineView count, so a layer with any other view
                // type reports false.
                return ((m_layerView != null) && (m_layerView as IPolylineView) != null);
            }
        }

        // $Property LineColors
        public BriveVik.Drawing.Color[] LineColors
        {
            get { return m_lineColors; }
            set
            {
                // The old array is kept so that the change notification can report both the
                // previous and the new reference.
                BriveVik.Drawing.Color[] oldValue = m_lineColors;

                m_lineColors = value;

                InvalidateSynchronisation();
                RaisePropertyChanged("LineColors", oldValue, value);

                // Parent must be a WindowlessComponent when it is set; any other type makes the
                // cast throw before the repaint.
                if (Parent != null)
                {
                    ((BriveVik.WindowlessComponents.WindowlessComponent)Parent).Invalidate();
                }
            }
        }

        // $Property FillColors
        public BriveVik.Drawing.Color[] FillColors
        {
            get { return m_fillColors; }
            set
            {
                BriveVik.Drawing.Color[] oldValue = m_fillColors;

                m_fillColors = value;

                // The fill setter follows the same order as the line setter: store, mark out of
                // sync, notify, then repaint the parent.
                InvalidateSynchronisation();
                RaisePropertyChanged("FillColors", oldValue, value);

                if (Parent != null)
                {
                    ((BriveVik.WindowlessComponents.WindowlessComponent)Parent).Invalidate();
                }
            }
        }

        // $Property IsAreal
        public bool IsAreal
        {
            // Only dsAREA counts as areal; this choice sets whether legend swatches are drawn as
            // ellipses or as lines.
            get { return m_drawStyle == EDrawStyle.dsAREA; }
        }

        // $Property DrawStyle
        public EDrawStyle DrawStyle
        {
            get { return m_drawStyle; }
        }

        // $StaticMethod StaticInternalGetDrawStyle
        static EDrawStyle InternalGetDrawStyle(ILayerView layerView)
        {
            // Views that lack IPolylineView4 cannot report a style, so they fall back to dsAREA.
            IPolylineView4 pl = layerView as IPolylineView4;
            if (pl == null)
            {
                return EDrawStyle.dsAREA;
            }
            else
            {
                EDrawStyle draw = EDrawStyle.dsAREA;
                pl.get_DrawStyle(out draw);

                return draw;
            }
        }

        // $Property ShowFillColors
        internal bool ShowFillColors
        {
            get
            {
                // Fill colours apply to dsAREA, dsRAILWAY and dsTRANSPARENT; dsBITMAP and dsBORDER
                // are left out.
                return ((m_drawStyle == EDrawStyle.dsAREA) ||
                        (m_drawStyle == EDrawStyle.dsRAILWAY) ||
                        (m_drawStyle == EDrawStyle.dsTRANSPARENT));
            }
        }

        // $Property ShowPenColors
        internal bool ShowPenColors
        {
            get
            {
                // Pen colours apply to dsBORDER and to any style outside the four listed here.
                // dsBITMAP is in neither set, so it edits no colours, while dsAREA edits only fill
                // colours.
                return ((m_drawStyle != EDrawStyle.dsAREA) &&
                        (m_drawStyle != EDrawStyle.dsBITMAP) &&
                        (m_drawStyle != EDrawStyle.dsRAILWAY) &&
                        (m_drawStyle != EDrawStyle.dsTRANSPARENT));
            }
        }

        // $Property FeatureIDs
        public byte[] FeatureIDs
        {
            get { return m_featureIDs; }
        }

        // $Method SyncFromMapserver
        public override void SyncFromMapserver()
        {
            base.SyncFromMapserver();

            if (m_layerView == null)
            {
                return;
            }

            // Fields are assigned directly, not through the properties, so reading from the map
            // server raises no change events and causes no repaint.
            FeatureProperties.PolylineLayerHelper helper = CreateLayerHelper();

            m_featureIDs = helper.IDs;

            m_drawStyle = InternalGetDrawStyle(m_layerView);

            m_fillColors = helper.BrushColors;
            m_lineColors = helper.PenColors;

            // Must run after the fill colours are loaded, because it aligns them with the IDs read
            // just before.
            FixPtvDuplicateIdBug();
        }

        // $Method SyncToMapserver
        public override void SyncToMapserver()
        {
            base.SyncToMapserver();

            if (m_layerView == null)
            {
                return;
            }

            // With dsBITMAP neither branch runs, so nothing is written back to the view.
            FeatureProperties.PolylineLayerHelper helper = CreateLayerHelper();

            // setze ggf. nur die gewaehlte Spalte
            if (ShowFillColors)
            {
                helper.BrushColors = m_fillColors;
            }
            if (ShowPenColors)
            {
                helper.PenColors = m_lineColors;
            }
        }

        // $Method FixPtvDuplicateIdBug
        internal void FixPtvDuplicateIdBug()
        {
            // Returns quietly until both arrays are known, for example before the first sync.
            if (m_featureIDs == null || m_fillColors == null)
            {
                return;
            }

            Dictionary<byte, BriveVik.Drawing.Color> idColorDictionary = new Dictionary<byte, BriveVik.Drawing.Color>();
            if (m_featureIDs.Length != m_fillColors.Length)
            {
                // Colours are matched to IDs by index, so arrays of different length cannot be
                // aligned and the method stops.
                throw new InvalidOperationException("19528863: FixPtvDuplicateIdBug: m_featureIDs.Length != m_fillColors.Length");
            }

            // The first occurrence of an ID sets its colour. For IDs [3,5,3] and fills
            // [red,blue,green] the result is [red,blue,red]. The array is changed in place,
            // without any notification.
            for (int i = 0; i < m_featureIDs.Length; ++i)
            {
                // x hat noch keine Farbe fuer Id
                // => verwende die aktuelle Farbe
                if (!idColorDictionary.TryGetValue(m_featureIDs[i], out BriveVik.Drawing.Color seenColor))
                {
                    idColorDictionary[m_featureIDs[i]] = m_fillColors[i];
                }

                // x hat schon eine Farbe fuer Id
                // => verwende die schon gesehene Farbe
                else
                {
                    m_fillColors[i] = seenColor;
                }
            }
        }

        // $Method OnLayerViewChanged
        protected override void OnLayerViewChanged()
        {
            base.OnLayerViewChanged();

            // Runs only while the IDs are still unknown, so IDs already loaded by ReadXml or by a
            // sync are not overwritten; colours are not read here.
            if (m_layerView == null || m_featureIDs != null)
            {
                return;
            }

            FeatureProperties.PolylineLayerHelper helper = CreateLayerHelper();

            m_featureIDs = helper.IDs;

            m_drawStyle = InternalGetDrawStyle(m_layerView);
        }

        // $Method InternalCreateLayerHelper
        FeatureProperties.PolylineLayerHelper CreateLayerHelper()
        {
            // Every call builds a new helper, so callers such as CategoriesCount read the view
            // again each time.
            if (m_layerView == null)
            {
                throw new Exception("m_layerView darf nicht null sein");
            }

            IPolylineView pl = m_layerView as IPolylineView;
            if (pl == null)
            {
                throw new Exception("m_layerView muss ein IPolylineView sein");
            }

            return new FeatureProperties.PolylineLayerHelper(pl);
        }

        // $Property CategoriesCount
        public int CategoriesCount
        {
            // Throws through CreateLayerHelper when no polyline view is set.
            get { return CreateLayerHelper().ColorCount; }
        }

        #region FeatureStyle

        // $Res MapServerPolylineLayer.FeatureStyle
        [DefaultResourceClass(typeof(Special_Resources))]
        public class FeatureStyle : INotifyPropertyChanged
        {
            #region Constructor
            // $Constructor MapServerPolylineLayer/FeatureStyle
            public FeatureStyle(MapServerPolylineLayer mssl, int nStreetCategory)
            {
                // Takes a snapshot: later changes to the layer's arrays are not seen, and edits
                // here stay local until WriteBack.
                m_mssl = mssl;
                m_nStreetCategory = nStreetCategory;

                // nStreetCategory must be a valid index into FillColors, LineColors and
                // FeatureIDs, otherwise indexing throws.
                m_fillColor = m_mssl.FillColors[nStreetCategory];
                m_borderColor = m_mssl.LineColors[nStreetCategory];
                // Only RGB is compared, because the mask drops alpha; 0xFF112233 and 0x80112233
                // count as equal.
                m_bColorsEqual = (m_fillColor.ToArgb() & 0xFFFFFF) == (m_borderColor.ToArgb() & 0xFFFFFF);
                // The byte ID is widened to int here, which is the type the ID property and legend
                // lookups use.
                m_nID = m_mssl.FeatureIDs[nStreetCategory];

                IPolylineView4 pl = mssl.LayerView as IPolylineView4;

                EDrawStyle draw = EDrawStyle.dsAREA;
                // If the view lacks IPolylineView4, m_bUsesBitmapFill stays false and draw keeps
                // its dsAREA default.
                if (pl != null)
                {
                    pl.get_DrawStyle(out draw);
                    m_bUsesBitmapFill = (draw == EDrawStyle.dsBITMAP || draw == EDrawStyle.dsRAILWAY);
                }
            }

            // $StaticInvoker MapServerPolylineLayer/FeatureStyle.StaticConstructor
            static FeatureStyle()
            {
                // A static constructor runs once for the type, before the first FeatureStyle or
                // derived legend entry is created.
                LtPropertySpecTypeDescriptionProvider.Register(typeof(FeatureStyle));
            }
            #endregion

            #region Member

            // $Field m_mssl
            protected MapServerPolylineLayer m_mssl;

            // $Field m_nStreetCategory
            protected int m_nStreetCategory;

            // $Field m_nID
            protected int m_nID;

            // $Field m_fillColor
            private BriveVik.Drawing.Color m_fillColor;

            // $Field m_borderColor
            private BriveVik.Drawing.Color m_borderColor;

            // $Field m_bColorsEqual
            protected bool m_bColorsEqual;

            // $Field m_bUsesBitmapFill
            protected bool m_bUsesBitmapFill;
            #endregion

            #region Methods

            // $Method WriteBack
            public void WriteBack()
            {
                // Working on a copy hands the setter a new array, so the old and new values in its
                // notification are different objects. An in-place change would make them the same
                // object.
                BriveVik.Drawing.Color[] allFill = (BriveVik.Drawing.Color[])m_mssl.FillColors.Clone();
                allFill[m_nStreetCategory] = m_fillColor;
                // Each assignment runs the layer setter separately, so one WriteBack raises two
                // property changes and two repaints.
                m_mssl.FillColors = allFill;

                BriveVik.Drawing.Color[] allLine = (BriveVik.Drawing.Color[])m_mssl.LineColors.Clone();
                allLine[m_nStreetCategory] = m_borderColor;
                m_mssl.LineColors = allLine;
            }

            // $Property ShowFillColor
            public bool ShowFillColor
            {
                get { return m_mssl.ShowFillColors; }
            }
            // $Property ShowOuterColor
            public bool ShowOuterColor
            {
                get { return m_mssl.ShowPenColors; }
            }

            // $Property FillColor
            [CategoryRes("Allgemein")]
            [LTPropertyRes("Fuellung", Condition = "ShowFillColor", Order = 1)]
            [Editor(typeof(Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
            [TypeConverter(typeof(Common.TypeConverter.ColorRGBTypeConverter))]
            public BriveVik.Drawing.Color FillColor
            {
                get { return m_fillColor; }
                set
                {
                    // Assigning an equal colour returns early and raises no event.
                    if (FillColor == value)
                    {
                        return;
                    }
                    m_fillColor = value;
                    RaisePropertyChange("FillColor");
                }
            }

            // $Property OuterColor
            [CategoryRes("Allgemein")]
            [LTPropertyRes("Farbe", Condition = "ShowOuterColor", Order = 2)]
            [Editor(typeof(Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
            [TypeConverter(typeof(Common.TypeConverter.ColorRGBTypeConverter))]
            public BriveVik.Drawing.Color OuterColor
            {
                get { return m_borderColor; }
                set
                {
                    // Edits only change this snapshot; the layer sees them after WriteBack.
                    if (OuterColor == value)
                    {
                        return;
                    }
                    m_borderColor = value;
                    RaisePropertyChange("OuterColor");
                }
            }


            // $Property PTVDrawStyle
            public EDrawStyle PTVDrawStyle
            {
                get { return m_mssl.DrawStyle; }
            }

            // $Property ID
            public int ID
            {
                get { return m_nID; }
            }

            // $Property DescriptionAvailable
            public bool DescriptionAvailable
            {
                get
                {
                    // Wir schliessen Polygonlasts ohne Namen (vermutlich unbenutzte PTV-ids) aus,
                    // um sie den Anwendern der Legende nicht zu prasentieren.
                    if (m_mssl.InvariantName == "Other" && ID <= 17)
                    {
                        return false;
                    }

                    // Any other ID is shown only when the lookup gives non-empty text for it.
                    return !string.IsNullOrEmpty(PTVFeatureIDs.ToString((FeatureTypes)ID));
                }
            }

            // $Method ToString
            public override string ToString()
            {
                // Only null falls back; an empty description is returned as it is.
                string description = PTVFeatureIDs.ToString((FeatureTypes)ID);
                if (description != null)
                {
                    return description;
                }

                // The ID is padded to two digits, so ID 7 gives the resource text followed by
                // "07".
                return string.Format("{0} {1:00}", Special_Resources.Objektklasse, ID);
            }
            #endregion

            #region INotifyPropertyChanged Members

            // $Event PropertyChanged
            public event PropertyChangedEventHandler PropertyChanged;

            private void RaisePropertyChange(string propName)
            {
                // Subscribers are optional; without any, the change is dropped.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
                }
            }
            #endregion
        }
        #endregion

        #region IXmlSerializable

        // $Method WriteXml
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);

            // The attribute is written before the base content, because attributes must come
            // before child elements with XmlWriter.
            xwh.WriteAttributeString("IsAreal", this.IsAreal);

            xwh.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

            // Failures while writing the three collections are traced and reported, not passed on,
            // so the attribute and base content already written stay in the output.
            try
            {
                NotifyingCollection<byte> featureIDs = new NotifyingCollection<byte>();
                featureIDs.AddRange(this.FeatureIDs);
                xwh.Write("FeatureIDs", featureIDs);

                NotifyingColorCollection lineCol = new NotifyingColorCollection();
                lineCol.AddRange(this.LineColors);
                xwh.Write("LineColors", lineCol);

                NotifyingColorCollection fillCol = new NotifyingColorCollection();
                fillCol.AddRange(this.FillColors);
                xwh.Write("FillColors", fillCol);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex);
            }
        }

        // $Method ReadXml
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
            // The value read here is not stored; after loading, the draw style comes only from the
            // layer view.
            xr.GetAttribute("IsAreal", false);

            // Elements must be read in the order WriteXml writes them: base content, FeatureIDs,
            // LineColors, FillColors.
            xr.ReadElements(new XmlReaderDelegate(base.ReadXml));

            NotifyingCollection<byte> featureIDs = (NotifyingCollection<byte>)xr.Read("FeatureIDs");
            // A missing element leaves the current value; IDs go straight into the field, with no
            // notification.
            if (featureIDs != null)
            {
                m_featureIDs = featureIDs.ToArray();
            }

            // $Invariant LineColors, FillColors gleich lang
            NotifyingColorCollection lineCol = (NotifyingColorCollection)xr.Read("LineColors");
            if (lineCol != null)
            {
                // Colours pass through the property setters, so loading raises change events and
                // repaints the parent.
                LineColors = lineCol.ToArray();
            }

            NotifyingColorCollection fillCol = (NotifyingColorCollection)xr.Read("FillColors");
            if (fillCol != null)
            {
                FillColors = fillCol.ToArray();
            }
        }

        #endregion

        #region IGeographicLegendEntriesProvider Members

        // $Method GetLegendEntries
        public IGeographicLegendEntry[] GetLegendEntries(LegendEntryType t)
        {
            // One entry is built per colour category, indexed from 0, and categories with no
            // description are skipped.
            List<IGeographicLegendEntry> entryList = new List<IGeographicLegendEntry>();

            // The condition reads CategoriesCount on every loop, and each read builds a new
            // helper.
            for (int i = 0; i < this.CategoriesCount; i++)
            {
                MapServerPolylineLayerLegendEntry entry = new MapServerPolylineLayerLegendEntry(this, i);
                if (entry.DescriptionAvailable)
                {
                    entryList.Add(entry);
                }
            }

            return entryList.ToArray();
        }

        // $Method GetLegendEntry
        public IGeographicLegendEntry GetLegendEntry(object entryId)
        {
            // Builds the full filtered list again and returns the first entry whose ID matches, or
            // null.
            foreach (MapServerPolylineLayerLegendEntry entry in GetLegendEntries(LegendEntryType.Thematics))
            {
                // The entry ID is a boxed int, so object.Equals matches only an int key; a boxed
                // byte 5 does not equal int 5.
                if (object.Equals(entry.ID, entryId))
                {
                    return entry;
                }
            }
            return null;
        }

        // $Event LegendEntriesChanged
        public event EventHandler LegendEntriesChanged;

        #endregion

        // $Res MapServerPolylineLayer.MapServerPolylineLayerLegendEntry
        class MapServerPolylineLayerLegendEntry : FeatureStyle, IGeographicLegendEntry
        {
            public MapServerPolylineLayerLegendEntry(MapServerPolylineLayer mssl, int nStreetCategory)
                : base(mssl, nStreetCategory)
            { }

            #region IGeographicLegendEntry Members

            object IGeographicLegendEntry.ID
            {
                // Boxes the int ID, which is what GetLegendEntry compares against.
                get { return base.ID; }
            }

            string IGeographicLegendEntry.Text
            {
                get { return this.ToString(); }
            }

            void IGeographicLegendEntry.Draw(BriveVik.Maps.Providers.DrawArgs drawArgs, BriveVik.Drawing.RectangleF frt, float fScale)
            {
                BriveVik.Drawing.IGraphics g = drawArgs.Graphics;
                // Areal layers get a filled ellipse inside the swatch rectangle, outlined in the
                // outer colour with a pen of width 0.
                if (m_mssl.IsAreal)
                {
                    g.FillEllipse(new SolidBrush(FillColor), frt);
                    g.DrawEllipse(new Pen(OuterColor, 0), frt);
                }
                else
                {
                    // Line layers get two strokes on the rectangle's horizontal centre line: a
                    // wide stroke in the outer colour at 30% of the height, then a width-0 stroke
                    // in the fill colour on top. For a height of 10 the wide stroke is 3 wide at
                    // Top + 5.
                    Pen pen = new Pen(OuterColor, frt.Height * 0.3f);
                    float yMittel = frt.Top + frt.Height / 2;

                    g.DrawLine(pen, frt.Left, yMittel, frt.Right, yMittel);
                    // The same pen is reused, so width and colour are changed only after the first
                    // stroke is drawn.
                    pen.Width = 0;
                    pen.Color = FillColor;
                    g.DrawLine(pen, frt.Left, yMittel, frt.Right, yMittel);
                }
            }

            #endregion
        }
    }
}
