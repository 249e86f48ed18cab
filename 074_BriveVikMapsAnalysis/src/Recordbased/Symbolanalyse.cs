using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Analysis.Recordbased.Makros;

namespace BriveVik.Maps.Analysis.Recordbased
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RecordbasedAnalysis_Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RecordbasedAnalysis_Resources()
        {
        }

        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis_Resources", typeof(RecordbasedAnalysis_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenlookups, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string BeziehungenEinfach
        {
            get
            {
                return ResourceManager.GetString("BeziehungenEinfach", resourceCulture);
            }
        }

        internal static string EinheitlicheSymbole
        {
            get
            {
                return ResourceManager.GetString("EinheitlicheSymbole", resourceCulture);
            }
        }

        internal static string ProportionalsymboleEinfach
        {
            get
            {
                return ResourceManager.GetString("ProportionalsymboleEinfach", resourceCulture);
            }
        }

        internal static string TexteEinfach
        {
            get
            {
                return ResourceManager.GetString("TexteEinfach", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;-&quot; ähnelt.
        /// </summary>
        internal static string AbkKeineAngabe
        {
            get
            {
                return ResourceManager.GetString("AbkKeineAngabe", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Beziehungen&quot; ähnelt.
        /// </summary>
        internal static string Beziehungen
        {
            get
            {
                return ResourceManager.GetString("Beziehungen", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Diagrammanalyse&quot; ähnelt.
        /// </summary>
        internal static string Diagrammanalyse
        {
            get
            {
                return ResourceManager.GetString("Diagrammanalyse", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Entfernung&quot; ähnelt.
        /// </summary>
        internal static string Entfernung
        {
            get
            {
                return ResourceManager.GetString("Entfernung", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Luftlinie&quot; ähnelt.
        /// </summary>
        internal static string Entfernung_Luftlinie
        {
            get
            {
                return ResourceManager.GetString("Entfernung_Luftlinie", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Strasse&quot; ähnelt.
        /// </summary>
        internal static string Entfernung_Strasse
        {
            get
            {
                return ResourceManager.GetString("Entfernung_Strasse", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Entfernung (km)&quot; ähnelt.
        /// </summary>
        internal static string EntfernungInKm
        {
            get
            {
                return ResourceManager.GetString("EntfernungInKm", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fehler beim Isolinien-Hintergrund-Thread(s):
        /// {0
        /// }&quot; ähnelt.
        /// </summary>
        internal static string Err_Isoline_Worker
        {
            get
            {
                return ResourceManager.GetString("Err_Isoline_Worker", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Datengrundlage konnte nicht verarbeitet werden, keine Ortskoordinaten verfügbar.&quot; ähnelt.
        /// </summary>
        internal static string ErrDatengrundlage
        {
            get
            {
                return ResourceManager.GetString("ErrDatengrundlage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Erreichbarkeit&quot; ähnelt.
        /// </summary>
        internal static string Erreichbarkeit
        {
            get
            {
                return ResourceManager.GetString("Erreichbarkeit", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Analyse kann nicht ausgeführt werden, da die Daten nicht zum Analysetyp passen.&quot; ähnelt.
        /// </summary>
        internal static string ErrInvalidColumn
        {
            get
            {
                return ResourceManager.GetString("ErrInvalidColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fahrzeit&quot; ähnelt.
        /// </summary>
        internal static string Fahrzeit
        {
            get
            {
                return ResourceManager.GetString("Fahrzeit", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Gebietsnummer&quot; ähnelt.
        /// </summary>
        internal static string Gebietsnummer
        {
            get
            {
                return ResourceManager.GetString("Gebietsnummer", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Breitengrad&quot; ähnelt.
        /// </summary>
        internal static string GeogrBreite
        {
            get
            {
                return ResourceManager.GetString("GeogrBreite", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Längengrad&quot; ähnelt.
        /// </summary>
        internal static string GeogrLaenge
        {
            get
            {
                return ResourceManager.GetString("GeogrLaenge", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;über&quot; ähnelt.
        /// </summary>
        internal static string GeokodiertUeber
        {
            get
            {
                return ResourceManager.GetString("GeokodiertUeber", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Heatmap&quot; ähnelt.
        /// </summary>
        internal static string Heatmap
        {
            get
            {
                return ResourceManager.GetString("Heatmap", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;nicht datenabhängig&quot; ähnelt.
        /// </summary>
        internal static string HeatmapSpalteNichtDatenabhaengig
        {
            get
            {
                return ResourceManager.GetString("HeatmapSpalteNichtDatenabhaengig", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;InnererZeilenindex&quot; ähnelt.
        /// </summary>
        internal static string InnererZeilenindex
        {
            get
            {
                return ResourceManager.GetString("InnererZeilenindex", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;kein Text angegeben&quot; ähnelt.
        /// </summary>
        internal static string KeinTextAngegeben
        {
            get
            {
                return ResourceManager.GetString("KeinTextAngegeben", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;kumulieren&quot; ähnelt.
        /// </summary>
        internal static string Kumuliert
        {
            get
            {
                return ResourceManager.GetString("Kumuliert", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fehler beim Ausführen der Kriterien-Formel:&quot; ähnelt.
        /// </summary>
        internal static string MacroFehler
        {
            get
            {
                return ResourceManager.GetString("MacroFehler", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Primärschlüssel&quot; ähnelt.
        /// </summary>
        internal static string Primaerschluessel
        {
            get
            {
                return ResourceManager.GetString("Primaerschluessel", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Rasteranalyse&quot; ähnelt.
        /// </summary>
        internal static string Rasteranalyse
        {
            get
            {
                return ResourceManager.GetString("Rasteranalyse", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Symbole&quot; ähnelt.
        /// </summary>
        internal static string Symbole
        {
            get
            {
                return ResourceManager.GetString("Symbole", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Texte&quot; ähnelt.
        /// </summary>
        internal static string Texte
        {
            get
            {
                return ResourceManager.GetString("Texte", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Umkreis&quot; ähnelt.
        /// </summary>
        internal static string Umkreis
        {
            get
            {
                return ResourceManager.GetString("Umkreis", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Umkreise&quot; ähnelt.
        /// </summary>
        internal static string Umkreise
        {
            get
            {
                return ResourceManager.GetString("Umkreise", resourceCulture);
            }
        }
    }

    [HideChildNodes]
    public class Symbolanalyse : BaseRecordbasedSymbolAnalysis, IIconProvider, IKlassifizierteAnalyseImplementationProvider,
        ILayerBoundPointAnalysisPerformanceHints
    {
        private SymbolanalyseImplementation sa_impl;

        public const int FARBE = 0;
        public const int GRÖSSE = 1;
        public const int FORM = 2;

        static Symbolanalyse()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(Symbolanalyse));
        }

        public Symbolanalyse()
        {
            sa_impl = CreateImplementation();

            DataColumnNames.AddRange(new string[]
            {
                null,
                null,
                null
            });

            sa_impl.KlassifizierungChanged += SomeKlassifizierung_Changed;
            sa_impl.PropertyChanged += Implementation_PropertyChanged;
            sa_impl.PendingKlassifizierungAccessChecker = new PendingKlassifizierungAccessChecker(this);
            sa_impl.SetServiceProvider(this);

            Caption = TypeDescription;
        }

        protected virtual SymbolanalyseImplementation CreateImplementation()
        {
            return new SymbolanalyseImplementation();
        }

        protected void SomeKlassifizierung_Changed(Classify.Klassifizierung sender)
        {
            RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.Visual);
            UpdateLayerSymbols();
            InvalidateLayer();
        }

        private void Implementation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseChanged(AnalysisChangeType.DetailsChanged, ChangeCategory.Visual);
            UpdateLayerSymbols();
            InvalidateLayer();
        }

        private void UpdateLayerSymbols()
        {
            if (m_Symbollayer is SymbolAnalysisLayer sal)
            {
                sal.InvalidateSizeSort();
                sal.UpdateVirtualChilds(true);
            }
        }

        protected override void OnEditingModeFinished()
        {
            base.OnEditingModeFinished();
            UpdateLayerSymbols();
        }

        protected override void OnFinalTableChanged()
        {
            UpdateLayerSymbols();
            base.OnFinalTableChanged();
        }

        [LtNestedObject]
        public override SymbolanalyseImplementation SymbolanalyseImplementation
        {
            get { return this.sa_impl; }
        }

        public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
        {
            if (papa == null)
            {
                throw new ArgumentNullException();
            }

            if (!SymbolanalyseImplementation.IsSomethingToDraw(papa.DrawAspects))
            {
                return RectangleF.Empty;
            }
            
            return SymbolanalyseImplementation.DrawObject(papa, papa.Midpoint, new DrawObjectDataProvider(this, papa.ObjectIndex, SymbolanalyseImplementation.Univariat), papa.DrawAspects, new SizeScale());
        }

        protected override void UpdateDynamicKlassifizierungen()
        {
            UpdateDynamicKlassifizierung(SymbolanalyseImplementation.KlassifizierungFarbe, 1);
            UpdateDynamicKlassifizierung(SymbolanalyseImplementation.KlassifizierungGroesse, 2);
            UpdateDynamicKlassifizierung(SymbolanalyseImplementation.KlassifizierungForm, 3);
        }

        protected override AnalysisEditor InternalGetEditor()
        {
            return new SymbolanalyseEditor(this);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            rh.AddCustomHandler("SymbolanalyseImplementation", sa_impl.ReadXml);
            rh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
            wh.WriteBaseClass(base.WriteXml);
            wh.Write("SymbolanalyseImplementation", SymbolanalyseImplementation, new LTXmlWriterHelper.WriteOptions()
            {
                OmitTypeAttribute = true
            });
        }

        public virtual IImage GetIcon(IconProviderArgs args)
        {
            BeginIgnoreKlassifizierungUpToDate();

            try
            {
                return SymbolanalyseImplementation.GetIcon(args);
            }
            finally
            {
                EndIgnoreKlassifizierungUpToDate();
            }
        }

        public override string TypeDescription
        {
            get
            {
                return RecordbasedAnalysis_Resources.Symbole;
            }
        }

        protected override string GetXamlImageContent()
        {
            return Analysenicons_Resources.SymboleXaml;
        }

        IKlassifizierteAnalyseImplementation IKlassifizierteAnalyseImplementationProvider.AnalysisImplementation
        {
            get { return SymbolanalyseImplementation; }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.DrawsLabels
        {
            get { return !AllObjectLabelsAreEmpty; }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.DrawsShadows
        {
            get
            {
                var impl = SymbolanalyseImplementation;

                return impl == null
                    || impl.IsSomethingToDraw(DrawObjectAspects.DrawShadow);
            }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.SymbolsHaveEqualSize
        {
            get { return SymbolanalyseImplementation?.SymbolsHaveEqualSize ?? false; }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.SymbolsDifferInHeight
        {
            get { return false; }
        }

        bool ILayerBoundPointAnalysisPerformanceHints.UsesClassifiedSymbols
        {
            get { return SymbolanalyseImplementation?.UsesClassifiedSymbols ?? false; }
        }

        public override void ScaleSizes(double faktor)
        {
            base.ScaleSizes(faktor);

            SymbolanalyseImplementation.ScaleSizes(faktor);
        }
    }

    public class TextuelleSymbolanalyse : Symbolanalyse
    {
        static TextuelleSymbolanalyse()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TextuelleSymbolanalyse));
        }

        public TextuelleSymbolanalyse()
        {
            TextFormat = RecordbasedAnalysis_Resources.KeinTextAngegeben;
        }

        protected override SymbolanalyseImplementation CreateImplementation()
        {
            return new TextuelleSymbolanalyseImplementation();
        }

        public override LayerBoundPointAnalysisCapabilities PointAnalysisCapabilities
        {
            get
            {
                return base.PointAnalysisCapabilities & ~LayerBoundPointAnalysisCapabilities.LabellingRequiresSymbolLocations;
            }
        }

        public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
        {
            if (papa == null)
            {
                throw new ArgumentNullException();
            }

            if (!(SymbolanalyseImplementation is TextuelleSymbolanalyseImplementation clsa))
            {
                throw new InvalidOperationException("209458460927");
            }

            if (!clsa.IsSomethingTextualToDraw(papa.DrawAspects))
            {
                return RectangleF.Empty;
            }

            string txt = GetObjectLabel(papa.ObjectIndex);
            if (string.IsNullOrEmpty(txt))
            {
                return RectangleF.Empty;
            }

            return clsa.DrawTextualSymbol(papa, papa.Midpoint,
                new DrawObjectDataProvider(this, papa.ObjectIndex, SymbolanalyseImplementation.Univariat),
                txt,
                papa.DrawAspects);
        }

        public override RectangleF DrawLabel(DrawAnalysisLabelArgs labellingArgs)
        {
            return RectangleF.Empty;
        }

        protected override AnalysisEditor InternalGetEditor()
        {
            return new TextuelleSymbolanalyseEditor(this);
        }

        public override string TypeDescription
        {
            get
            {
                return RecordbasedAnalysis_Resources.Texte;
            }
        }

        protected override string GetXamlImageContent()
        {
            return Analysenicons_Resources.TexteXaml;
        }
    }

    public class VoronoiAnalyse : Symbolanalyse, IVoronoiAnalyse
    {
        public VoronoiAnalyse()
        {
            KlassifizierteAnalyseImplementationHelper.SetUnivariat(this, true);
            SymbolanalyseImplementation.AllowModifyUnivariat = false;
        }

        protected override Type LayerType
        {
            get { return typeof(VoronoiLayer); }
        }

        protected override AnalysisEditor InternalGetEditor()
        {
            return new VoronoiAnalyseEditor(this);
        }

        public bool ShouldDrawLine(int index1, int index2)
        {
            return true;
        }

        public static IImage Icon
            => Maps.Analysis.Properties.Resources.Voronoi.FromGDI();

        public override IImage GetIcon(IconProviderArgs args)
        {
            return Icon;
        }
    }

    public class DifferentialVoronoiAnalyse : Symbolanalyse, IVoronoiAnalyse
    {
        public DifferentialVoronoiAnalyse()
        {
            KlassifizierteAnalyseImplementationHelper.SetUnivariat(this, true);
            SymbolanalyseImplementation.AllowModifyUnivariat = false;
        }

        protected override Type LayerType
        {
            get { return typeof(VoronoiLayer); }
        }

        protected override AnalysisEditor InternalGetEditor()
        {
            return new VoronoiAnalyseEditor(this);
        }

        public bool ShouldDrawLine(int index1, int index2)
        {
            object o1 = GetCell(index1, DataColumnNames[0]);
            object o2 = GetCell(index2, DataColumnNames[0]);

            return !object.Equals(o1, o2);
        }

        public static IImage Icon
            => Maps.Analysis.Properties.Resources.Voronoi.FromGDI();

        public override IImage GetIcon(IconProviderArgs args)
        {
            return Icon;
        }
    }
}
