using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System;
using System.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Common.Xml;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Farblegende bei textuellen Symbolanalysen.
    /// </summary>
	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class MapbasedTextuelleSymbolanalyseFkLegend: MapbasedSymbolanalyseFkLegend
    {
        /// <summary>
        /// Registers this type once with the type description provider, which converts the
        /// DefaultValue.
        /// </summary>
        static MapbasedTextuelleSymbolanalyseFkLegend()
        {
            // Konvertiert den DefaultValue passender
            LtPropertySpecTypeDescriptionProvider.Register(typeof (MapbasedTextuelleSymbolanalyseFkLegend));
        }

        /// <summary>
        /// Initialisiert eine neue Instanz von MapbasedTextuelleSymbolanalyseFkLegend.
        /// </summary>
        public MapbasedTextuelleSymbolanalyseFkLegend()
        {
            // By default this legend shows only occupied classes and draws them as sample texts.
            ShowNonemptyOnly=true;
            DefRectElementAppearance = RectElementAppearance.SampleText;
        }

        /// <summary>
        /// Liefert den Namen der Legende gemäß des Legendentyps als String
        /// zurück. Diese Methode sollte abgeleitet werden.
        /// </summary>
        public override string LegendGenericName
        {
            get { return MapbasedLegendComponents_Resources.Schriftfarben; }
        }

        /// <summary>
        /// Gibt die Anzeigeform der Rechtecke aus. 
        /// </summary>
        [CategoryRes("Darstellung")]
        [LTPropertyRes("Form")]
        [TypeConverter(typeof(TextualSymbolAnalysisRectElementAppearanceTypeConverter))]
        public override RectElementAppearance DefRectElementAppearance
        {
            get
            {
                return base.DefRectElementAppearance;
            }
            set
            {
                base.DefRectElementAppearance = value;
            }
        }


        /// <summary>
        /// Gibt an, ob der Modus mit der entsprechenden Einstellung für bestimmte Appearanceeinstellungen oder Abmessungseinstellungen
        /// unterstützt wird.
        /// </summary>
        /// <param name="mode">Der entsprechende Modus</param>
        /// <returns>Legt fest, ob der Modus mit der entsprechenden Appearanceeinstellungen oder Abmessungseinstellungen 
        /// unterstützt wird.
        /// </returns>
        public override bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
        {
            // Only AlwaysUseLegendSettings is supported, so sample texts never take their aspect
            // from anything but the legend.
            return mode == UniformAspectDisplayModes.AlwaysUseLegendSettings;
        }

        /// <summary>
        /// COMBIBOX
        /// </summary>
        protected override void InsertCombiBox(int spalte,int zeile,BriveVik.Drawing.Brush farbe,float fGroesse,bool scaleBox,object obj)
        {
            // Combi entries are drawn as colour entries. The size, scaleBox and obj arguments are
            // ignored.
            InsertColorBox(spalte,zeile,farbe);
        }

        /// <summary>
        /// Zeigt ein Farbeintrag dieser Art an.
        /// </summary>
        protected override void InsertColorBox(int spalte,int zeile,BriveVik.Drawing.Brush brush)
        {
            // Appearances other than SampleText fall back to the ordinary colour box.
            if(DefRectElementAppearance!=RectElementAppearance.SampleText)
            {
                base.InsertColorBox(spalte, zeile, brush);
                return;
            }

            bool bModified;

            SampleTextElement te =GetSubItem<SampleTextElement>(spalte,zeile,out bModified);

            SymbolanalyseImplementation impl=KlassifizierteAnalyseImplementation as SymbolanalyseImplementation;
            // The text colours come from the colour classification of the symbol analysis
            // implementation.
            Klassifizierung cc=impl.KlassifizierungFarbe;

            // enweder die immer vorhandene Standardklasse oder falls noch weitere
            // Klasse definiert ist, diese verwenden.
            BriveVik.Classify.Werteklasse wc=cc.Restklasse;
            // Rows beyond the defined classes use Restklasse. For example, with 3 classes, row 3
            // shows Restklasse.
            if(zeile<cc.Count)
                wc=cc[zeile];
            te.Font=Font;
            te.TextBrush=wc.farbe;
            te.Text=wc.bezeichnung;
            // The class label is the default text. A non-empty sample text from the helper
            // replaces it.
            string st=SampleTextHelper.GetSampleText (wc, this.m_analyse,1);
            if (!string.IsNullOrEmpty(st))
                te.Text = st;

            SetChild(spalte,zeile,te);
        }


        /// <summary>
        /// TextStyle anpassen.
        /// </summary>
        protected override bool AdaptTextStyleFor(ITextualElement te)
        {
            if(te is SampleTextElement)
            {
                // Sample texts receive a clone of Font instead of the shared instance, and false
                // is returned in place of the base result.
                te.Font=(Font) Font.Clone();
                return false;
            }
            else
            {
                return base.AdaptTextStyleFor(te);
            }
        }

        #region XML-IO



        /// <summary>
        /// Liest die Einstellungen vom entsprechenden Reader in die Instanz ein.
        /// </summary>
        /// <param name="reader">Der zu nutzende XmlReader.</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper lr=new LTXmlReaderHelper(reader);
            // The attribute is read first and applied after the base content, so a "true"
            // overrides the appearance the base read.
            string ssl=lr.GetAttribute("UseSampleTexts",string.Empty);
            lr.ReadElements(base.ReadXml);
            // Only the text "true" switches to sample texts. A missing attribute gives the empty
            // fallback and changes nothing.
            if(ssl.CompareTo("true") == 0)
                DefRectElementAppearance = RectElementAppearance.SampleText;
        }

        /// <summary>
        /// Schreibt die Einstellungen in den angegebenen Writer.
        /// </summary>
        /// <param name="writer">Der XmlWriter, der zum Schreiben der Konifugarion
        /// verwendet wird.</param>
        public override void WriteXml(XmlWriter writer)
        {
            // No UseSampleTexts attribute is written; only the base content is stored.
            LTXmlWriterHelper lw = new LTXmlWriterHelper(writer);
            lw.WriteBaseClass(base.WriteXml);
        }
        #endregion
    }
}
