/*
 * Provides a result-table column that classifies each row's value and returns one feature of the
 * matching Werteklasse: its tag, symbol size, the whole class, or its colour. When
 * UseFlaechenfaerbungForColorRetrieval is set, the base classification is skipped and the colour
 * is instead taken from a Flaechenfaerbung analysis by raising its area-paint event for the row's
 * key. InitTypeConverter picks the converter and editor for the chosen EditedFeature. ReadXml and
 * WriteXml persist the flag as an attribute ahead of the base class's elements.
 */
using BriveVik.Classify;
using BriveVik.Classify.Converter;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Data.Common;
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    public class KlassifizierungColumn : BaseKlassifizierungColumn
    {

        /// <summary>
        /// The context passed into the area-paint event arguments. It starts as a dummy context, so
        /// the Flaechenfaerbung path works even if nothing assigns one.
        /// </summary>
        public IStylingContext StylingContext { get; set; } = 
            Maps.Layout.Styles.StylingContextExtensions.CreateDummyContext();

        public KlassifizierungColumn()
            : base(typeof(object))
        {
        }

        /// <summary>
        /// Must stay in step with GetResultValue: Symbolgroesse yields a double, Klasse and Styles
        /// yield plain objects (as does Combi, the coupled features), and any other feature, Color included, yields a Brush.
        /// </summary>
        protected override Type GetResultType()
        {
            switch (EditedFeature)
            {
                case EditedFeature.Klasse:
                    return typeof(object);
                case EditedFeature.Symbolgroesse:
                    return typeof(Double);
                case EditedFeature.Styles:
                case EditedFeature.Combi:
                    return typeof(object);
                default:
                    return typeof(Brush);
            }
        }

        /// <summary>
        /// Only takes effect through InternalGetValue, where it replaces the base value path
        /// completely.
        /// </summary>
        public bool UseFlaechenfaerbungForColorRetrieval { get; set; }

        /// <summary>
        /// Tells callers whether the flag makes sense. It does only for a Flaechenfaerbung analysis
        /// combined with the Color feature; for example, a Flaechenfaerbung with Symbolgroesse
        /// gives false.
        /// </summary>
        public static bool CanUseFlaechenfaerbungForColorRetrieval(IAnalysis a, EditedFeature ef)
        {
            return
                a is Mapbased.Flaechenfaerbung
                &&
                ef == EditedFeature.Color;
        }

        /// <summary>
        /// With the flag set, the base InternalGetValue and so GetResultValue are not used at all
        /// for this column.
        /// </summary>
        protected override object InternalGetValue(object component)
        {
            if (UseFlaechenfaerbungForColorRetrieval)
                return GetValueByFlaechenfaerbung(component);
            else
                return base.InternalGetValue(component);
        }


        /// <summary>
        /// Classifies the raw value once with k.Analyse and then returns the feature-specific
        /// member. Any feature outside the five listed cases gives DBNull.
        /// </summary>
        protected override object GetResultValue(Klassifizierung k, object wert)
        {
            Werteklasse w = k.Analyse(wert);
            switch (EditedFeature)
            {
                case EditedFeature.Klasse:
                    return w.Tag;
                case EditedFeature.Symbolgroesse:
                    return w.Symbolsize;
                case EditedFeature.Styles:
                case EditedFeature.Combi:
                    return w;
                case EditedFeature.Color:
                    return w.farbe;
                default:
                    return DBNull.Value;
            }
        } 

        /// <summary>
        /// Uses GetValueSimple as a fallback whenever the feature is not Color, the data source is
        /// not a MapBasedAnalysisTable, or the analysis has no layer or logical layer.
        /// </summary>
        private object GetValueByFlaechenfaerbung(object component)
        {
            if (EditedFeature != EditedFeature.Color)
                return GetValueSimple(component);

            MapBasedAnalysisTable t = DataSource as MapBasedAnalysisTable;
            if (t == null)
                return GetValueSimple(component);

            Flaechenfaerbung f = t.Analyse as Flaechenfaerbung;
            if (f == null || f.Layer == null || f.Layer.LogicalLayer == null)
                return GetValueSimple(component);
            // The row is identified by the value of the table's first primary-key column, and its
            // string form is used as the element key in the logical layer.
            object o = DataSource.Columns[DataSource.PrimaryKey[0]].PropertyDescriptor.GetValue(component);
            if (o == null)
                return DBNull.Value;
            string key = o.ToString();
            // Stays 0 when no layer element matches the key. For example, a key missing from
            // Elements still raises the event, but with index 0.
            uint index = 0;
            if (key != null)
            {
                ILayerElement le = f.Layer.LogicalLayer.Elements[key];
                if (le != null)
                    index = le.Index;
            }

            // Passes an empty rectangle because only the brush the handler puts into the arguments
            // is read back; nothing is drawn here.
            Flaechenfaerbung.AreaPaintAlwaysEventArgs args = new Flaechenfaerbung.AreaPaintAlwaysEventArgs(StylingContext, key, index, RectangleF.Empty);
            f.OnAreaPaint(this, args);

            return args.Brush;
        }

        /// <summary>
        /// Runs the base setup first and then overrides the converter and editor per feature.
        /// Features without a branch keep whatever the base set.
        /// </summary>
        public override void InitTypeConverter()
        {
            base.InitTypeConverter();

            if (EditedFeature == EditedFeature.Color)
            {
                TypeConverter = new BriveVik.Common.TypeConverter.BrushRGBTypeConverter();
                TypeEditor = typeof(BriveVik.Common.TypeEditors.BrushEditor);
            }
            else if (EditedFeature == EditedFeature.Symbolgroesse)
            {
                TypeConverter = new BriveVik.Common.TypeConverter.SizeFloatConverterCm();
            }
            else if (EditedFeature == EditedFeature.Klasse)
            {
                // For Klasse, the converter and editor registered for CustomType are used.
                // GetEditor is asked for an LTTypeEditor, and only the editor's type is stored,
                // not the instance.
                if (this.CustomType != null)
                {
                    TypeConverter tc = TypeDescriptor.GetConverter(this.CustomType);
                    if (tc != null)
                        TypeConverter = tc;
                    object o = TypeDescriptor.GetEditor(this.CustomType, typeof(LTTypeEditor));
                    if (o != null)
                        TypeEditor = o.GetType();
                }
            }
            else if (EditedFeature == EditedFeature.Styles || EditedFeature == EditedFeature.Combi)
            {
                // Styles and Combi get the Werteklasse converter and the combined preview editor,
                // but only when CustomType is set.
                if (CustomType != null)
                {
                    WerteklasseTypeConverter wtc = new WerteklasseTypeConverter();
                    if (wtc != null)
                        TypeConverter = wtc;

                    TypeEditor = typeof(KlassifizierungColumnCombiEditor);
                }
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            // The current value is the fallback, so a document without this attribute leaves the
            // flag unchanged. The attribute has to be read before the reader moves into the base
            // class's child elements.
            UseFlaechenfaerbungForColorRetrieval = h.GetAttribute("UseFlaechenfaerbungForColorRetrieval", UseFlaechenfaerbungForColorRetrieval);
            h.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            // Written before the base content, because an XmlWriter accepts attributes only before
            // child elements are started.
            h.WriteAttributeString("UseFlaechenfaerbungForColorRetrieval", UseFlaechenfaerbungForColorRetrieval);
            h.WriteBaseClass(base.WriteXml);
        }

    }
}
