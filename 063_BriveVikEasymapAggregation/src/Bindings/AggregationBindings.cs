/*
 * Links aggregation structures in a document to the objects they depend on: data sources, base
 * layers and views. Each binding stores the two ends as names in BindFrom and BindTo, usually
 * captured from the live structure in its constructor. Bind later resolves those names through the
 * document and assigns the result back onto the structure, and UnBind clears that assignment
 * again. Some bindings have empty Bind and UnBind and only record a relation, which static helpers
 * or the base class query. A resource class at the end supplies localized message strings by key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Xml;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.UI.ControlUI;

namespace BriveVik.Easymap.Aggregation.Bindings
{
    #region DataSourceBasedLatLonAdapterStructureBinding

    /// <summary>
    /// Binds the DataSource of a base layer of type DataSourceBasedLatLonAdapterStructure to a data
    /// source in the document's DataManager, identified by name in BindTo.
    /// </summary>
    class DataSourceBasedLatLonAdapterStructureBinding : AggregationStructureBinding
    {
        public DataSourceBasedLatLonAdapterStructureBinding()
        {
        }

        /// <summary>
        /// Captures the data source currently set on the base layer by name, so Bind can restore it
        /// later. A base layer with no data source gives a null BindTo.
        /// </summary>
        public DataSourceBasedLatLonAdapterStructureBinding(EMDocument doc, AggregationStructureComponent ast)
            : base(doc, ast)
        {
            // Any other base layer type throws, so callers should test CheckBindingNeeded first.
            if (ast.BaseLayer is DataSourceBasedLatLonAdapterStructure)
                BindTo = (ast.BaseLayer as DataSourceBasedLatLonAdapterStructure).DataSource == null ? null : (ast.BaseLayer as DataSourceBasedLatLonAdapterStructure).DataSource.Name;
            else
                throw new Exception("Bindung ist für dieses Element nicht sinnvoll.");
        }

        /// <summary>
        /// Applies the same type test the constructor enforces, letting callers decide whether to
        /// create this binding without catching its exception.
        /// </summary>
        public static bool CheckBindingNeeded(AggregationStructureComponent ast)
        {
            return ast.BaseLayer is DataSourceBasedLatLonAdapterStructure;
        }

        /// <summary>
        /// Resolves BindTo again on every access through the DataManager rather than
        /// Document.FindNamedObject. It yields null when the name is unknown or names something
        /// that is not a DataSource.
        /// </summary>
        DataSource BoundDataSource
        {
            get { return Document.DataManager.FindComponentByName(BindTo) as DataSource; }
        }

        /// <summary>
        /// If the base layer has been replaced by another type since construction, Bind does
        /// nothing. Otherwise it assigns whatever BoundDataSource resolves, which can be null.
        /// </summary>
        public override void Bind()
        {
            var pp = this.AggregationStructure.BaseLayer as DataSourceBasedLatLonAdapterStructure;
            if (pp != null)
            {
                pp.DataSource = BoundDataSource;
            }
        }

        /// <summary>
        /// Clears the data source without checking ResetPropertiesWhileUnbinding, unlike the other
        /// bindings here.
        /// </summary>
        public override void UnBind()
        {
            var pp = this.AggregationStructure.BaseLayer as DataSourceBasedLatLonAdapterStructure;
            if (pp != null)
            {
                pp.DataSource = null;
            }
        }
    }

    #endregion

    #region DistrictInfosBinding

    /// <summary>
    /// Einfache Zuweisungsbindung, die die DataSource für die Distriktinformationen setzt und entfernt.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.Output)]
    [BoundProperty("BindTo", BindingType.Input)]
    [SingletonBinding(SingletonBindingTypes.PerBindFromComponent)]
    class DistrictInfosBinding : AggregationStructureBinding
    {
        /// <summary>
        /// These mirror the property names given in the BoundProperty attributes above.
        /// </summary>
        private const String PROP_STRUKTUR = "BindFrom";
        private const String PROP_DATASOURCE = "BindTo";

        #region Konstruktoren

        public DistrictInfosBinding()
        {
        }

        /// <summary>
        /// BindTo becomes the name of the district store's data source, or null if the store is not
        /// data-source based or has no source yet.
        /// </summary>
        public DistrictInfosBinding(EMDocument doc, AggregationStructureComponent ast)
            : base(doc, ast)
        {
            BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider pp =
                AggregationStructure.DistrictPropertyStore as
                BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider;
            if (pp != null && pp.DataSource != null)
                BindTo = pp.DataSource.Name;
            else
                BindTo = null;
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Looks the name up in the whole document, so any named object can match. The result is
        /// null unless it is a DataSource.
        /// </summary>
        DataSource PropertyStoreDataSource
        {
            get { return Document.FindNamedObject(BindTo) as DataSource; }
        }

        /// <summary>
        /// Sets the district store's source first and then gives the document to the structure's
        /// PropertyStoreIntegrity. That second step runs even when the store is not data-source
        /// based.
        /// </summary>
        public override void Bind()
        {
            var pp =
                AggregationStructure.DistrictPropertyStore as
                BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider;
            if (pp != null)
            {
                pp.DataSource = PropertyStoreDataSource;
            }
            // Only EMAggregationStructureComponent exposes PropertyStoreIntegrity, so other
            // structure types skip this step.
            var civ = AggregationStructure as EMAggregationStructureComponent;
            if (civ != null && civ.PropertyStoreIntegrity != null)
                civ.PropertyStoreIntegrity.Document = this.Document;
        }

        /// <summary>
        /// Clears only the data source, and only when ResetPropertiesWhileUnbinding is set. The
        /// document given to PropertyStoreIntegrity in Bind is left in place.
        /// </summary>
        public override void UnBind()
        {
            var pp =
                AggregationStructure.DistrictPropertyStore as
                BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider;
            if (ResetPropertiesWhileUnbinding && pp != null)
            {
                pp.DataSource = null;
            }
        }

        #endregion
    }

    #endregion

    #region ErzwungeneLoeschweitergabeBinding

    /// <summary>
    /// Base for bindings that have both ends marked as output and whose Bind and UnBind do nothing,
    /// so an instance only records which structure relates to which data source. Subclasses choose
    /// that data source through GetDataSource.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.Output)]
    [BoundProperty("BindTo", BindingType.Output)]
    abstract class ErzwungeneLoeschweitergabeBinding : AggregationStructureBinding
    {
        public ErzwungeneLoeschweitergabeBinding()
        {
        }

        /// <summary>
        /// GetDataSource is a virtual call made from this constructor, before any subclass
        /// constructor body runs. Overrides must therefore rely only on state that is already set
        /// at that point.
        /// </summary>
        public ErzwungeneLoeschweitergabeBinding(EMDocument doc, AggregationStructureComponent ast)
            : base(doc, ast)
        {
            var ds = GetDataSource();
            if (ds != null)
                BindTo = ds.Name;
            // Example: for structure caption A and data source caption B, a reference binding gets
            // the caption ErzwungeneLoeschweitergabeReferenceBinding für "A"<->"B". Without a data
            // source the caption is left as set by the base.
            if (ds != null && ast != null)
                Caption = String.Format("{0} für \"{1}\"<->\"{2}\"", this.GetType().Name, ast.Caption, ds.Caption);
        }

        protected const String PROP_STRUKTUR = "BindFrom";
        protected const String PROP_DATASOURCE = "BindTo";

        /// <summary>
        /// Returns the data source at the other end of the relation, or null when the structure has
        /// none of the expected kind.
        /// </summary>
        protected abstract DataSource GetDataSource();


        public override void Bind()
        {
        }

        public override void UnBind()
        {
        }
    }

    #endregion

    #region ErzwungeneLoeschweitergabeReferenceBinding

    /// <summary>
    /// Relates a structure to the data source of its Reference, when that reference is a
    /// DataSourceReference.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.Output)]
    [BoundProperty("BindTo", BindingType.Output)]
    class ErzwungeneLoeschweitergabeReferenceBinding : ErzwungeneLoeschweitergabeBinding
    {
        public ErzwungeneLoeschweitergabeReferenceBinding()
        {
        }

        public ErzwungeneLoeschweitergabeReferenceBinding(EMDocument doc, AggregationStructureComponent ast)
            : base(doc, ast)
        {
        }

        protected override DataSource GetDataSource()
        {
            var r =
                AggregationStructure.Reference as
                DataSourceReference;
            if (r == null)
                return null;

            return r.DataSource;
        }

        /// <summary>
        /// True only when the base layer is itself an AggregationStructure with a data-source-based
        /// district store, and that store's source is the same (by ==) as the data source of this
        /// structure's Reference.
        /// </summary>
        public bool IsSharedReference
        {
            get
            {
                var r =
                    AggregationStructure.Reference as
                    DataSourceReference;

                var b = AggregationStructure.BaseLayer as AggregationStructure;
                var dp = b == null ? null : b.DistrictPropertyStore as BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider;

                return r != null && dp != null && r.DataSource == dp.DataSource;
            }
        }

        /// <summary>
        /// The base Bind is empty, so rejecting a shared reference is this binding's only effect.
        /// Binding fails with an exception instead of recording the relation.
        /// </summary>
        public override void Bind()
        {
            base.Bind();

            if (IsSharedReference)
                throw new Exception(
                    "Ungültige Bindung: Es wurde eine Löschweitergabe auf die Zuordnungstabelle eingerichtet, obwohl diese auf den Distriktdaten der Basisebene basiert!");
        }
    }

    #endregion

    #region ErzwungeneLoeschweitergabeDistrictInfos

    /// <summary>
    /// Relates a structure to the data source behind its district property store, when that store
    /// is a DataSourceBasedDistrictDataProvider.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.Output)]
    [BoundProperty("BindTo", BindingType.Output)]
    class ErzwungeneLoeschweitergabeDistrictInfos : ErzwungeneLoeschweitergabeBinding
    {
        public ErzwungeneLoeschweitergabeDistrictInfos()
        {
        }

        public ErzwungeneLoeschweitergabeDistrictInfos(EMDocument doc, AggregationStructureComponent ast)
            : base(doc, ast)
        {
        }

        protected override DataSource GetDataSource()
        {
            var r =
                AggregationStructure.DistrictPropertyStore as
                BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider;
            if (r == null)
                return null;

            return r.DataSource;
        }
    }

    #endregion

    #region BaseMapBinding

    /// <summary>
    /// Assigns an aggregation structure's base layer from a named structure. SingletonBinding
    /// allows at most one such binding per BindFrom component.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.Output)]
    [BoundProperty("BindTo", BindingType.Input)]
    [SingletonBinding(SingletonBindingTypes.PerBindFromComponent)]
    public class BaseMapBinding : AggregationStructureBinding
    {
        private const String PROP_AGGREGAT = "BindFrom";
        private const String PROP_BASEMAP = "BindTo";


        public BaseMapBinding()
        {
        }

        /// <summary>
        /// Stores the base layer's component name. A base layer that cannot be mapped to a
        /// component throws NotSupportedException, with a code different from the one in WriteXml
        /// so the two sites can be told apart.
        /// </summary>
        public BaseMapBinding(EMDocument doc, AggregationStructureComponent ast)
            : base(doc, ast)
        {
            ILTComponent c = ast.BaseLayer.ToLTComponent(doc);
            if (c == null)
            {
                throw new NotSupportedException("587497638: Unbekannter Baselayer");
            }
            BindTo = c.Name;
            Caption = String.Format("{0} für {1}", GetType().Name, ast.Caption);
        }

        /// <summary>
        /// Resolves BindTo in a fixed order and returns the first match, so a duplicate name
        /// resolves to the earliest source. It checks the binding's AggregationStructures first,
        /// then point structures among the manager's items, and then the LogicalLayer of a
        /// BaseLayerHolderComponent. It returns null when nothing matches.
        /// </summary>
        public IGeographicStructure BaseStructure
        {
            get
            {
                #region Suche nach Structure

                foreach (var v in AggregationStructures)
                {
                    if (v.Name.Equals(BindTo))
                        return v; // Gefunden
                }


                foreach (var v in Document.AggregationStructureManager.Items)
                {
                    var ps = v as BriveVik.Maps.Aggregation.Physical.PointStructures.PointStructure;
                    if (ps != null && ps.Name.Equals(BindTo))
                        return ps;
                }

                #endregion Suche nach Structure

                // Jetzt suchen wir nach dem Logicallayer einer BaselayerHolderKomponente 
                BaseLayerHolderComponent bl =
                    Document.AggregationStructureManager.FindComponentByName(BindTo)
                    as BaseLayerHolderComponent;
                if (bl != null)
                    return bl.LogicalLayer;

                return null;
            }
        }

        /// <summary>
        /// Row-state columns are enabled on the new base structure before it is assigned. If BindTo
        /// no longer resolves, the base layer is set to null.
        /// </summary>
        public override void Bind()
        {
            var bas = BaseStructure;
            SetDocForRowStateColumns(bas);
            this.AggregationStructure.BaseLayer = bas;
        }
        
        /// <summary>
        /// Leaves the base layer in place unless ResetPropertiesWhileUnbinding is set.
        /// </summary>
        public override void UnBind()
        {
            if (ResetPropertiesWhileUnbinding)
                this.AggregationStructure.BaseLayer = null;
        }

        /// <summary>
        /// Reads this element's children through the base class reader; BindTo comes back from the
        /// stored name.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);
            xmlHelper.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Recomputes BindTo from the base layer currently assigned before writing, so the saved
        /// name follows later changes to the layer. This overwrites BindTo as a side effect.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);
            ILTComponent comp = this.AggregationStructure.BaseLayer.ToLTComponent(Document);
            if (comp == null)
            {
                throw new NotSupportedException("587497637: Unbekannter Baselayer");
            }
            BindTo = comp.Name;
            xmlHelper.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Only logical layers get row-state handling; any other structure is ignored.
        /// </summary>
        void SetDocForRowStateColumns(IGeographicStructure baseStructure)
        {
            var ps = baseStructure as ILogicalLayer;
            if (ps == null)
                return;
            OrganigramansichtControlUI.EnableRowState(Document, ps);
        }
    }

    #endregion

    #region BasisdatenViewBinding

    /// <summary>
    /// Records which basis data view belongs to which geographic structure. Bind and UnBind do
    /// nothing, and the relation is read back through the static lookups below.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.Input)]
    [BoundProperty("BindTo", BindingType.Input)]
    class BasisdatenViewBinding : App.DataBinding.BaseDataBinder
    {
        protected const String PROP_STRUKTUR = "BindFrom";
        protected const String PROP_DATASOURCE = "BindTo";

        #region Konstruktoren

        public BasisdatenViewBinding()
        {
        }

        /// <summary>
        /// Each name is set only when its object is available, so either end can stay unset. The
        /// caption needs both.
        /// </summary>
        public BasisdatenViewBinding(EMDocument doc,
            IGeographicStructure gs,
            EMView view
            )
            : base(doc)
        {
            ILTComponent ltc = gs.ToLTComponent(doc);
            if (ltc != null)
                BindFrom = ltc.Name;
            if (view != null)
                BindTo = view.Name;
            if (view != null && ltc != null)
                Caption = String.Format("{0} für \"{1}\"<->Basisdatentabelle \"{2}\"", this.GetType().Name, ltc.Caption,
                    view.Caption);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolves the name on each call and returns null unless the object is a
        /// DynamicBasisdatenView.
        /// </summary>
        public DynamicBasisdatenView GetView()
        {
            return Document.FindNamedObject(BindTo) as DynamicBasisdatenView;
        }

        /// <summary>
        /// Resolves BindFrom on each call and returns null unless the object is an
        /// IGeographicStructure.
        /// </summary>
        public IGeographicStructure GetStruktur()
        {
            return Document.FindNamedObject(BindFrom) as IGeographicStructure;
        }

        #endregion

        public override void Bind()
        {
        }

        public override void UnBind()
        {
        }

        /// <summary>
        /// Scans all bindings of this type and returns the structure of the first one whose
        /// resolved view is the same object as view, or null if none match.
        /// </summary>
        public static IGeographicStructure GetGeographicStructureForView(EMDocument doc,
            ILTComponent view
            )
        {
            foreach (BasisdatenViewBinding bvb in doc.DataBindingManager.FindByType<BasisdatenViewBinding>(false))
            {
                if (view == bvb.GetView())
                    return bvb.GetStruktur();
            }
            return null;
        }

        /// <summary>
        /// A lazy iterator: the binding scan runs only while the caller enumerates, and again on
        /// each enumeration. Structures are matched with BaseLayerComparer rather than by
        /// reference, and a binding whose view does not resolve yields null.
        /// </summary>
        public static IEnumerable<DynamicBasisdatenView> GetViewsForGeographicStructure(EMDocument doc, IGeographicStructure gs
            )
        {
            foreach (BasisdatenViewBinding bvb in doc.DataBindingManager.FindByType<BasisdatenViewBinding>(false))
            {
                if (BriveVik.Maps.Aggregation.Common.BaseLayerComparer.Instance.Equals(bvb.GetStruktur(), gs))
                    yield return bvb.GetView();
            }
        }
    }

    #endregion

    #region BasisdatenViewLöschweitergabeBinding

    [BoundProperty("BindFrom", BindingType.Input)]
    [BoundProperty("BindTo", BindingType.Output)]
    class BasisdatenViewLöschweitergabeBinding : Easymap.App.DataBinding.GenericBinding.LoeschweitergabeBinding
    {
        public BasisdatenViewLöschweitergabeBinding()
        {
        }

        /// <summary>
        /// Rejects a null structure or view, then sets Document, BindFrom and BindTo directly. No
        /// base constructor with the document is called, and doc itself is not checked.
        /// </summary>
        public BasisdatenViewLöschweitergabeBinding(EMDocument doc,
            ILTComponent struktur,
            View view)
        {
            if (struktur == null)
                throw new ArgumentNullException("struktur");
            if (view == null)
                throw new ArgumentNullException("view");
            this.Document = doc;
            this.BindFrom = struktur.Name;
            this.BindTo = view.Name;
        }


        /// <summary>
        /// Bind and UnBind only forward to LoeschweitergabeBinding and add no behaviour of their
        /// own.
        /// </summary>
        public override void Bind()
        {
            base.Bind();
        }

        public override void UnBind()
        {
            base.UnBind();
        }
    }

    #endregion

    #region Bindings_Resources

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    class Bindings_Resources
    {

        /// <summary>
        /// Created on first access to ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// While this is null, ResourceManager.GetString uses the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal Bindings_Resources()
        {
        }

        /// <summary>
        /// Loads resources named after this class from the assembly that contains it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.Bindings.Bindings_Resources", typeof(Bindings_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting Culture changes the language of every lookup below from then on.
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

        /// <summary>
        ///   Looks up a localized string similar to Die Länge der Gebietsnummer muss &gt; 0 sein..
        /// </summary>
        internal static string DieLaengeDerGebietsnummerMussGroesser0Sein
        {
            // Each lookup returns null if the key is missing for every culture the resource
            // manager can fall back to.
            get
            {
                return ResourceManager.GetString("DieLaengeDerGebietsnummerMussGroesser0Sein", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Binden: Das Attribut des Kindes \&quot;{0}\&quot; erlaubt keine Hierarchiebildung..
        /// </summary>
        internal static string HierKeyBind_Err1
        {
            // The text has a {0} placeholder, so callers are expected to format it with one
            // argument.
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Schreiben, werden die Distriktinformationen gerade von dieser Komponente verwaltet?.
        /// </summary>
        internal static string HierKeyBind_Err10
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err10", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler: Distriktattribut von &quot;{2}.{3}&quot; nicht gefunden!.
        /// </summary>
        internal static string HierKeyBind_Err11
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err11", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler: Überbezug im Schlüssel von &quot;{0}.{1}&quot; gefunden.
        /// </summary>
        internal static string HierKeyBind_Err12
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err12", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Warnung: Distrikt-ID im Schlüssel von &quot;{0}.{1}&quot; gefunden.
        /// </summary>
        internal static string HierKeyBind_Err13
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err13", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Binden: Schlüsselattribut des Eltern \&quot;{0}\&quot; passt nicht zum Elternattribut des Kindes.
        ///
        ///Elternattribut: &quot;{1}&quot;
        ///Kind-Elternattribut: &quot;{2}&quot;.
        /// </summary>
        internal static string HierKeyBind_Err2
        {
            // A multi-line message with placeholders {0} to {2}.
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler beim Binden: Kind \&quot;{0}\&quot; hat ein falsches Schlüsselformat.
        ///
        ///Elternattribut: &quot;{1}&quot;
        ///Kind-Elternattribut: &quot;{2}&quot;.
        /// </summary>
        internal static string HierKeyBind_Err3
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inkonsistenz bei Rekurrenzanalyse auf &quot;{0}&quot;.
        /// </summary>
        internal static string HierKeyBind_Err4
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err4", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Definitionsfehler: Bindefehler auf Eintrag \&quot;{0}\&quot;..
        /// </summary>
        internal static string HierKeyBind_Err5
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err5", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler bei \&quot;{0}\&quot;: Kinddefinition kommt auf DistrictID überraschend vor..
        /// </summary>
        internal static string HierKeyBind_Err6
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err6", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler bei \&quot;{0}\&quot;: Kind-Schlüssel muss den Attributwert von \&quot;{0}\&quot;, also \&quot;{2}\&quot;, nicht den von Element \&quot;{1}\&quot;, also \&quot;{3}\&quot;, wiederholen..
        /// </summary>
        internal static string HierKeyBind_Err7
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err7", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler bei \&quot;{0}\&quot;: Kind-Schlüssel muss den Attributwert von \&quot;{0}\&quot;, also \&quot;{2}\&quot;, nicht den von Element \&quot;{1}\&quot;, also \&quot;{3}\&quot;, wiederholen..
        /// </summary>
        internal static string HierKeyBind_Err8
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err8", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fehler bei \&quot;{0}\&quot;: Kind-Schlüssel kommt auf DistrictID überraschend vor..
        /// </summary>
        internal static string HierKeyBind_Err9
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Err9", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Datenquelle \&quot;{0}\&quot; wird hierarchisch gebunden: Distriktattribut \&quot;{1}\&quot;..
        /// </summary>
        internal static string HierKeyBind_Progress1
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Progress1", resourceCulture);
            }
        }

        /// <summary>
        /// Has no summary text; it is looked up by the key HierKeyBind_Trace1 like the others.
        /// </summary>
        internal static string HierKeyBind_Trace1
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Trace1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Datenquelle \&quot;{0}\&quot; ist jetzt bzgl. der Distriktattribute \&quot;{1}\&quot; und \&quot;{2}\&quot; hierarchisch gebunden..
        /// </summary>
        internal static string HierKeyBind_Trace2
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Trace2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Instanz von Datenquelle \&quot;{0}\&quot; von \&quot;{1}\&quot; auf \&quot;{2}\&quot; bzgl. \&quot;{3}\&quot; und \&quot;{4}\&quot; (ungebunden: \&quot;{5}\&quot;) verschoben..
        /// </summary>
        internal static string HierKeyBind_Trace3
        {
            // Uses six placeholders, {0} through {5}, so callers must format it with six
            // arguments.
            get
            {
                return ResourceManager.GetString("HierKeyBind_Trace3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ungebunden: \&quot;{0}\&quot;.
        /// </summary>
        internal static string HierKeyBind_Trace4
        {
            get
            {
                return ResourceManager.GetString("HierKeyBind_Trace4", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hierarchische Bindung von \&quot;{0}\&quot;.
        /// </summary>
        internal static string HierKeyBind_Undo1
        {
            // The text has a {0} placeholder, used with a single argument.
            get
            {
                return ResourceManager.GetString("HierKeyBind_Undo1", resourceCulture);
            }
        }
    }

    #endregion
}
