/*
 * Draws data-dependent labels for the areas of an existing border layer. It does not draw a layer
 * of its own: it subscribes to the layer's AreaTextPaint event and replaces each area's text with
 * a label built from TextFormat. The handler is attached only while TextFormat is non-null and is
 * not the lone default tag. For that reason OnTextFormatChanged and OnLayerChanged both detach and
 * reattach it around m_bIsDefaultFormat, and Dispose detaches it. During painting the layer's own
 * text is kept so that GetStandardbeschriftung can embed it. When no data source is set, the
 * result table has no columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Xml.Serialization;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Common.Graphics;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Mapbased {
    public class AreatextAnalysis : MapBasedAnalysis, IXmlSerializable {
        /// <summary>
        /// True when TextFormat is null or is only the default tag. While it is true the paint
        /// handler is not attached, and the handler returns at once if it still runs.
        /// </summary>
        private bool m_bIsDefaultFormat;
        /// <summary>
        /// Holds the layer's own text for the area being painted, and is null at all other times.
        /// </summary>
        private string m_currentStandardbeschriftung;

        private static string s_defaultFormat;
        private static string s_defaultFormatDE;
        private static string s_defaultFormatOther;

        /// <summary>
        /// The default tag name is chosen once, from the UI culture at type load. A language code
        /// of "de" gets the German name and every other language gets the English one.
        /// IsDefaultText still accepts both names, so a format saved under one UI language is
        /// recognised under the other.
        /// </summary>
        static AreatextAnalysis() {
            s_defaultFormat = null;
            s_defaultFormatDE = "Standardbeschriftung";
            s_defaultFormatOther = "DefaultLabeling";

            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de") {
                s_defaultFormat = s_defaultFormatDE;
            } else {
                s_defaultFormat = s_defaultFormatOther;
            }
        }

        public AreatextAnalysis() {
            Caption = TypeDescription;
            AgrregationModes.AddRange(new AggregationMode[] { AggregationMode.SeparatedList });
            TextFormat = AreatextAnalysis.Bracked(s_defaultFormat);
        }

        public override void Dispose() {
            if(Layer != null) {
                Layer.AreaTextPaint -= new AreaTextPaintHandler(OnAreatextPaint);
            }

            base.Dispose();
        }

        protected override bool IsGroupByColumnNameRequired() {
            return false;
        }

        public static IImage Icon {
            get {
                return XamlImageCache.Instance.GetBitmap("DatenabhaengigeGebietstexteXaml", Analysenicons_Resources.DatenabhaengigeGebietstexteXaml, new Size(16, 16));
            }
        }

        protected override WindowlessComponent CreateSpecificAnalyseLayer() {
            TraceHelper.Assert(false, false);
            return null;
        }

        protected override void InitializeSpecificAnalyseLayer(WindowlessComponent wc) {
            TraceHelper.Assert(false, false);
        }

        /// <summary>
        /// Returns false, so CreateSpecificAnalyseLayer and InitializeSpecificAnalyseLayer are not
        /// the path used here. Instead, OnLayerChanged points m_analyseLayer at the bound area
        /// layer itself.
        /// </summary>
        protected override bool CreateOwnAnalyseLayer {
            get {
                return false;
            }
        }

        /// <summary>
        /// Wraps the current culture's default name in square brackets, for example
        /// "[DefaultLabeling]" under a non-German UI.
        /// </summary>
        public static string BrackedDefaultFormat {
            get {
                return String.Format("[{0}]", s_defaultFormat);
            }
        }

        public override System.Type[] RequiredLayerTypes {
            get {
                return new System.Type[] { typeof(ILogicalBorderLayer) };
            }
        }

        /// <summary>
        /// The last descriptor is made Weak only when it comes from this analysis's own name or
        /// from the BaseTableProvider property. A list with no data source or no entries comes back
        /// unchanged.
        /// </summary>
        public override List<BindingDescriptor> GetBindingDesriptors() {
            List<BindingDescriptor> lst = base.GetBindingDesriptors();

            if (DataSource == null || lst.Count == 0) {
                return lst;
            }

            BindingDescriptor bd = lst[lst.Count - 1];

            if (bd.FromName != Name && bd.FromProp != "BaseTableProvider") {
                return lst;
            }

            bd.bdType = BriveVik.Maps.Analysis.Bindings.BindingDescriptorType.Weak;

            return lst;
        }

        /// <summary>
        /// The single tag's text must equal the whole string. So a format with any text around the
        /// default tag, or with a second tag, counts as non-default and gets the paint handler.
        /// </summary>
        private static bool IsDefaultText(string s) {
            List<Tag> tags = Tag.ParseTags(s, "");
            return tags.Count == 1 && tags[0].TagText == s && (tags[0].ColumnName == s_defaultFormatDE || tags[0].ColumnName == s_defaultFormatOther);
        }

        /// <summary>
        /// Searches every AggregationMode value for an exact, case-sensitive Description match. A
        /// description that matches nothing yields SeparatedList.
        /// </summary>
        private static AggregationMode GetAggModeByDescription(string sAggMode) {
            Array arr = Enum.GetValues(typeof(AggregationMode));
            foreach(AggregationMode am in arr) {
                IAggregationMode iam = AggregationModeProvider.GetAggregationModeObject(am);
                if(iam.Description.Equals(sAggMode)) {
                    return am;
                }
            }
            return AggregationMode.SeparatedList;
        }

        /// <summary>
        /// With a data source, the base builds the table. Without one, the cached table is created
        /// once, re-initialised and stripped of columns on every call. The building flag is reset
        /// in finally even if initialisation throws.
        /// </summary>
        public override IDataSource GetResultTable() {
            if(DataSource != null) {
                return base.GetResultTable();
            }
            m_bBuildingResultTable = true;
            try {
            
                if(m_resultTable == null) {
                    m_resultTable = CreateResultTable();
                }

                InitializeResultTable(m_resultTable);
                m_resultTable.Columns.Clear();
                return m_resultTable;
            } finally {
                m_bBuildingResultTable = false;
            }
        }

        protected override void OnLayerChanged(GeographicLayer previousLayer) {
            // The same flag guards both detaching from the old layer and attaching to the new one,
            // so the subscriptions stay paired.
            if (!m_bIsDefaultFormat) {
                if (previousLayer != null) {
                    previousLayer.AreaTextPaint -= new AreaTextPaintHandler(OnAreatextPaint);
                }

                if (m_layer != null) {
                    m_layer.AreaTextPaint += new AreaTextPaintHandler(OnAreatextPaint);
                }
            }

            m_analyseLayer = m_layer;
            if (m_layer != null) {
                Caption = String.Format(MapbasedAnalysis_Resources.FmtDatenabhaengigeBeschriftungVon_0_, m_layer.Caption);
            }
        }

        /// <summary>
        /// A null layer, or a logical layer that does not implement ILocalizableMacroSupport, makes
        /// the analysis unavailable.
        /// </summary>
        public static bool AvailableForLayer(GeographicLayer layer) {
            if (layer == null) {
                return false;
            }

            ILocalizableMacroSupport ims = layer.LogicalLayer as ILocalizableMacroSupport;
            if (ims == null) {
                return false;
            }

            return true;
        }

        protected override bool AllowBaseTableNull {
            get {
                return true;
            }
        }

        protected override void OnTextFormatChanged(string previousTextFormat) {
            base.OnTextFormatChanged(previousTextFormat);

            // The detach must use the old flag, before it is recomputed. Otherwise, switching to
            // the default format would leave the handler attached, and switching away from it
            // would add a second subscription.
            if (!m_bIsDefaultFormat) {
                if (m_layer != null) {
                    m_layer.AreaTextPaint -= new AreaTextPaintHandler(OnAreatextPaint);
                }
            }

            m_bIsDefaultFormat = TextFormat == null || IsDefaultText(TextFormat);

            if (!m_bIsDefaultFormat) {
                if (m_layer != null) {
                    m_layer.AreaTextPaint += new AreaTextPaintHandler(OnAreatextPaint);
                }
            }
        }

        private bool OnAreatextPaint(object sender, AreaTextPaintEventArgs args) {
            // Returns true in every case. For a deleted, hidden or default-format analysis,
            // args.Text keeps the layer's own label.
            if (Deleted || !Visible || m_bIsDefaultFormat) {
                return true;
            }

            // The standard label must be captured before GetObjectLabel runs, because
            // GetStandardbeschriftung returns this field and the label text can embed the standard
            // label. It holds only while this area's label is built.
            m_currentStandardbeschriftung = args.Text;
            // The builder's DefaultText is blanked only while this one label is built. The finally
            // block restores it and clears the captured label, so an exception in GetObjectLabel
            // leaves no stale state for the next area.
            m_tsbBeschriftung.DefaultText = String.Empty;
            try {
                string s = GetObjectLabel((int)args.AreaIndex);
                args.Text = s;
            } finally {
                m_tsbBeschriftung.DefaultText = this.DefaultText;
                m_currentStandardbeschriftung = null;
            }
            return true;
        }

        // Outside the layer's drawing (the result table, the legend's sample) the standard label is
        // the area's own name, not the one of the area drawn last.
        protected override string GetStandardbeschriftung(uint nObjIndex) {
            // If the element does not implement INameProperty, the standard label is null.
            return m_currentStandardbeschriftung ?? (Layer.LogicalLayer.Elements[nObjIndex] as INameProperty)?.Name;
        }

        protected override Object GetAllDBNullValue() {
            // An area whose values are all DBNull shows DefaultText.
            return DefaultText;
        }

        protected override AnalysisEditor InternalGetEditor() {
            return new AreatextAnalysisEditor(this);
        }

        public override void ReadXml(System.Xml.XmlReader reader) {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // The attribute is read before the base elements are consumed, but applied after
            // base.ReadXml, so it overrides any format the base restored. If the attribute is
            // absent, the base's value stays.
            string sTextFormat = helper.GetAttribute("TextFormat", null);

            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));

            if (sTextFormat != null) {
                TextFormat = sTextFormat;
            }

        }

        public override void WriteXml(System.Xml.XmlWriter writer) {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            // Only base-class content is written, and this class adds no attribute of its own.
            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        protected override string GetXamlImageContent() {
            return Analysenicons_Resources.DatenabhaengigeGebietstexteXaml;
        }

        public override string TypeDescription {
            get {
                return MapbasedAnalysis_Resources.DatenabhaengigeGebietstexte;
            }
        }
    }
}
