using System;
using System.Xml;
using System.Diagnostics.CodeAnalysis;


using BriveVik.Common.Reflection;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;

using BriveVik.Data.Common.Specialized;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Common.Xml;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.ComponentModel;


namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// Datenquelle zur Verbindung von einer Datenquelle mit einer Aggregationsstruktur.
    /// </summary>
    [DefaultResourceClass(typeof(Data_Resources))]
    public class AggDependentDataSource : EMDependentDataSource, IAggregationStructuralDataSource
    {
        /// <summary>
        /// The static constructor runs before the type is first used, so this type is registered
        /// with the property-spec provider before any instance exists.
        /// </summary>
        static AggDependentDataSource()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggDependentDataSource)); 
        }

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public AggDependentDataSource()
        {
        }

        /// <summary>
        /// Erzeugt eine Datenquelle zur Verbindung von einer Datenquelle mit einer Aggregationsstruktur.
        /// </summary>
        /// <param name="innerSource">Datenquelle. </param>
        /// <param name="autoGenerateColumns"> <see cref="AGenericBindingSource.AutoGenerateColumns"/>.</param>
        public AggDependentDataSource(Object innerSource, Boolean autoGenerateColumns)
            : base(innerSource, autoGenerateColumns)
        {
        }



        ///<summary>
        /// Liefert die zugrundeliegende Basistabelle, wenn eine existiert
        ///</summary>
        private ProviderBasedDataSource InnerProviderBasedSrc
        {
            // Walks the chain of inner sources and returns the first ProviderBasedDataSource in
            // it. This instance itself is never checked. Each access walks the chain again.
            get
            {
                DataSource dsBase = this as DataSource;

                while (dsBase != null)
                {
                    // The search ends with null when the chain ends or when an inner source is not
                    // a DataSource.
                    dsBase = dsBase.InnerDataSource as DataSource;
                    if (dsBase == null)
                    {
                        break;
                    }

                    if (dsBase is ProviderBasedDataSource)
                    {
                        return dsBase as ProviderBasedDataSource;
                    }
                }
                return null;
            }
        }

        ///<summary>
        /// Liefert, ob PropQuelle angezeigt werden soll.
        ///</summary>
        bool ShowPropQuelle
        {
            get
            {
                // Used by the Condition of PropQuelle. The property is shown only if a base table
                // exists and DocumentHelper reports it as valid.
                return (InnerProviderBasedSrc != null) && DocumentHelper.IsValidDataSource(InnerProviderBasedSrc);
            }
        }

        /// <summary>
        /// Liefert den Namen der zugrundeliegenden Basistabelle, falls eine existiert.
        /// </summary>
        [CategoryRes("Allgemein", 1)]
        [LTPropertyRes("NameDerBasistabelle", Order = 10, Condition = "ShowPropQuelle")]
        public String PropQuelle
        {
            get
            {
                // Returns an empty string rather than null when there is no base table.
                return InnerProviderBasedSrc != null ? InnerProviderBasedSrc.Caption : String.Empty;
            }
        }
    }



    /// <summary>
    /// Datenquelle, zur Verbindung mit einer Aggregationsstruktur oder einem Raster mit festen 
    /// <see cref="AggregationStructure"/>-Derived.Struktur.
    /// </summary>
    [DefaultResourceClass(typeof(Data_Resources))]
    public class AggInvariantReferenceDataSource: AggDependentDataSource, IStructureBound
    {
        static AggInvariantReferenceDataSource()
        {
            // Registers this derived type on its own, separately from the base class registration.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggInvariantReferenceDataSource));
        }
        #region Constructors
        /// <summary>
        /// Erzeugt ein <see cref="AggInvariantReferenceDataSource"/>
        /// </summary>
        public AggInvariantReferenceDataSource()
        {
        }
        /// <summary>
        /// Erzeugt ein <see cref="AggInvariantReferenceDataSource"/>
        /// </summary>
        /// <param name="innerSource">Quelle der Referenzdaten.</param>
        /// <param name="autoGenerateColumns">Ob Spalten erzeugt werden oder aus <paramref name="innerSource"/> übertragen werden.</param>
        /// <param name="struktur">Zu Grunde liegende <see cref="AggregationStructure"/>.</param> 
        public AggInvariantReferenceDataSource(Object innerSource, Boolean autoGenerateColumns, AggregationStructure struktur)
            : base(innerSource, autoGenerateColumns)
        {
            // The parameterless constructor leaves Struktur null until the setter assigns it.
            Struktur = struktur;
        }
        #endregion

        /// <summary>
        /// Erzeugt eine EMFilterRow.
        /// </summary>
        /// <returns>EMFilterRow.</returns>
        public override FilterRow CreateFilterRow()
        {
            // The filter row needs the document from DataManager, so DataManager must be set
            // before this is called.
            return new BriveVik.Easymap.App.CalculatedData.EMFilterRow(
                this.DataManager.Document, this);
        }

        /// <summary>
        /// Liefert true. 
        /// </summary>
        public override bool IsRootIdentity
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Ob bel. Datenzeilen gelöscht werden können.
        /// Liefert ((IAllowDelete)Struktur).CanDelete, falls Struktur IAllowDelete ist.
        /// </summary>
        public override bool CanDelete
        {
            get
            {
                // When the structure implements IAllowDelete, its answer replaces the base rule
                // completely, even where the base would allow deletion.
                if (Struktur is IAllowDelete)
                    return ((IAllowDelete)Struktur).CanDelete;
                else
                    return base.CanDelete;
            }
        }

        #region IStructureBound Members

        /// <summary>
        /// Bestimmt oder liefert den Struktur-Bezug.
        /// </summary>
        public AggregationStructure Struktur
        {
            get;
            set;
        }
        #endregion


        /// <summary>
        /// <see cref="LTComponent.ReadXml"/>.
        /// </summary>
        /// <remarks>Liest Agg_SyncInnerProperties, OvrAllowNew, OvrAllowRemove.</remarks>
        public override void ReadXml(XmlReader reader)
        {
            // Attributes are read first, while the reader is still on the start element. The
            // current values serve as defaults, so a document without these attributes keeps them
            // (both flags are true on a new instance).
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);

            this.SyncInnerProperties = r.GetAttribute("Agg_SyncInnerProperties", SyncInnerProperties);
            this.SetAllowNew(r.GetAttribute("OvrAllowNew", m_bAllowNew));
            this.SetAllowRemove(r.GetAttribute("OvrAllowRemove", m_bAllowRemove));

            // Base content is read only after this element's own attributes.
            r.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <summary>
        /// <see cref="LTComponent.WriteXml"/>.
        /// </summary>
        /// <remarks>
        /// Schreibt Agg_SyncInnerProperties, OvrAllowNew, OvrAllowRemove.
        /// </remarks>
        public override void WriteXml(XmlWriter writer)
        {
            // Attribute names must match those in ReadXml. They are written before the base
            // content because XmlWriter accepts attributes only before child content.
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);

            w.WriteAttributeString("Agg_SyncInnerProperties", SyncInnerProperties);
            w.WriteAttributeString("OvrAllowNew", m_bAllowNew);
            w.WriteAttributeString("OvrAllowRemove", m_bAllowRemove);

            w.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        /// <summary>
        /// This flag is a local veto. AllowNew is true only if this flag and the base both allow
        /// it, and the default of true leaves the base rule unchanged.
        /// </summary>
        private Boolean m_bAllowNew = true;

        /// <summary>
        /// <see cref="ASimpleBindingList.AllowNew"/>.
        /// </summary>
        public override bool AllowNew
        {
            get
            {
                return m_bAllowNew && base.AllowNew;
            }
        }

        /// <summary>
        /// <see cref="AllowNew"/>
        /// </summary>
        public void SetAllowNew(bool value)
        {
            // Needs a method because AllowNew only has a getter here. Setting true cannot enable
            // new rows that the base forbids.
            m_bAllowNew = value;
        }

        /// <summary>
        /// Same veto rule as AllowNew, applied to removing rows.
        /// </summary>
        private Boolean m_bAllowRemove = true;

        /// <summary>
        /// <see cref="ASimpleBindingList.AllowRemove"/>.
        /// </summary>
        public override bool AllowRemove
        {
            get
            {
                return m_bAllowRemove && base.AllowRemove;
            }
        }

        /// <summary>
        /// <see cref="AllowRemove"/>
        /// </summary>
        public void SetAllowRemove(bool value)
        {
            // Setting true cannot allow removal that the base forbids.
            m_bAllowRemove = value;
        }



        /// <summary>
        /// Liefert zur Anzeige im EigenschaftenFenster den Namen der Bausteinebene.
        /// </summary>
        [CategoryRes("Allgemein")]
        [LTPropertyRes("Bausteinebene")]
        public string StrukturFrom
        {
            get
            {
                // Null when no structure is assigned.
                return Struktur == null ? null : Struktur.BaseLayer.GetDisplayCaption();
            }
        }

        /// <summary>
        /// Liefert zur Anzeige im EigenschaftenFenster den Namen der Distriktebene.
        /// </summary>
        [CategoryRes("Allgemein")]
        [LTPropertyRes("Distriktebene")]
        public string StrukturNach
        {
            get
            {
                return Struktur == null ? null : Struktur.GetDisplayCaption();
            }
        }
    }
}
