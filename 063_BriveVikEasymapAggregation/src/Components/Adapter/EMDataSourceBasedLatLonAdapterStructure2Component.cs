/*
 * Connects a datasource-based LatLon adapter structure to an Easymap document. The factory
 * prepares a district property store for a component by way of a temporary district aggregation
 * structure. It also sets up the binding manager and registers a control UI, which later locates
 * its component by name among the document's aggregation structures. The layer factory wraps a
 * structural layer in one physical map that it creates once and then reuses.
 */
using BriveVik.Maps.Aggregation.Physical;
using System;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Common.Graphics;
using BriveVik;
using BriveVik.Common;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Properties;

namespace BriveVik.Easymap.Aggregation.Components.Adapter
{
    /// <summary>
    /// Datenquellenbasierter LatLon-Adapter
    /// </summary>
    public class EMDataSourceBasedLatLonAdapterStructure2Component : DataSourceBasedLatLonAdapterStructure2Component
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public EMDataSourceBasedLatLonAdapterStructure2Component()
            : base()
        {
          
        }
    }

    [BoundProperty("ControlName", BindingType.Unidirectional)]
    public class EMDataSourceBasedLatLonAdapterStructure2ComponentControlUI : BaseControlUI
    {
        /// <summary>
        /// Typed reference set by Bind; it stays null when the bound object is some other component
        /// type.
        /// </summary>
        private EMDataSourceBasedLatLonAdapterStructure2Component m_structuralLayer;

        public EMDataSourceBasedLatLonAdapterStructure2Component StructuralLayer
        {
            get
            {
                return m_structuralLayer;
            }
        }

        /// <summary>
        /// Walks every item of the document's aggregation structure manager and returns the first
        /// one that has this exact component type and a Name equal to ControlName. Returns null
        /// when nothing matches.
        /// </summary>
        protected override ILTComponent FindComponent()
        {
            foreach (var obj in Document.GetAggregationStructureManager().Items)
            {
                var cast = obj as EMDataSourceBasedLatLonAdapterStructure2Component;
                if (cast != null && cast.Name.Equals(ControlName))
                {
                    return cast;
                }
            }
            return null;
        }

        public override void Bind(ILTComponent o)
        {
            base.Bind(o);
            // The 'as' cast means a component of a different type still reaches base.Bind but
            // leaves StructuralLayer null.
            m_structuralLayer = o as EMDataSourceBasedLatLonAdapterStructure2Component;
        }

    }

    public class EMDataSourceBasedLatLonAdapterStructure2ComponentFactory
    {
        /// <summary>
        /// The document that InitBindings requires and that CreateControlUI registers the UI with;
        /// InitPropertyStore passes it on to the aggregation structure factory.
        /// </summary>
        protected EMDocument m_Document;
        /// <summary>
        /// Siehe ExternalPropertyStoreDef für Details
        /// </summary>
        public ExternalPropertyStoreDef ExternalPropertyStoreDefinition;

        public EMDataSourceBasedLatLonAdapterStructure2ComponentFactory()
        {
        }

        public EMDocument Document
        {
            get
            {
                return m_Document;
            }
            set
            {
                m_Document = value;
            }
        }

        /// <summary>
        /// Creates no store of its own: a throwaway district-type aggregation component is
        /// initialised by the aggregation structure factory, and its district store is handed to
        /// the given component.
        /// </summary>
        public void InitPropertyStore(EMDataSourceBasedLatLonAdapterStructure2Component lls)
        {
            EMAggregationStructureFactory psf = new EMAggregationStructureFactory();
            psf.Document = Document;
            // Hierarchy use is switched off, so the temporary structure is set up flat.
            psf.UseHierarchie = false;

            psf.ExternalPropertyStoreDefinition = ExternalPropertyStoreDefinition;
            EMAggregationStructureComponent aggregationStructureComponent = new EMAggregationStructureComponent();
            // The District type has to be set before InitPropertyStore, because the store read
            // afterwards is the DistrictPropertyStore.
            aggregationStructureComponent.StructureType = AggregationStructure.AggregationStructureTypes.District;

            // HINWEIS: Hauptaufgabe
            psf.InitPropertyStore(aggregationStructureComponent);

            // The store is cast to a district location data provider. A missing store and a store
            // of another type both give null and end in the exception below.
            lls.DistrictPropertyStore = aggregationStructureComponent.DistrictPropertyStore as BriveVik.Maps.Aggregation.AggregateData.IDistrictLocationDataProvider;
            if (lls.DistrictPropertyStore == null)
            {
                throw new System.Exception("Erzeugen des PropertyStores fehlgeschlagen");
            }
        }

        public void InitBindings(EMDataSourceBasedLatLonAdapterStructure2Component lls)
        {
            if (Document == null)
            {
                throw new InvalidOperationException("Document == null");
            }

            var psbm = new EMDataSourceBasedLatLonAdapterStructure2ComponentBindingManager();
            psbm.Document = Document;
            // The manager owns the property store definition unless an external definition exists
            // and is used directly. Examples: no definition gives true; a definition in DirectUse
            // mode gives false.
            psbm.OwnsPropertyStoreDefinition = ExternalPropertyStoreDefinition == null ||
                ExternalPropertyStoreDefinition.ExternalPropertyStoreAccessMode != CreateSelectedPropertyStoreCopyOps.DirectUse;

            psbm.InsertBindings(lls);
        }

        /// <summary>
        /// Needs Document to be set, because the UI is added to its ControlUIManager here.
        /// </summary>
        public void CreateControlUI(EMDataSourceBasedLatLonAdapterStructure2Component lls)
        {
            var ui = new EMDataSourceBasedLatLonAdapterStructure2ComponentControlUI();
            ui.Document = Document;
            // FindComponent looks the component up by this name, so the name must match the
            // component's Name.
            ui.ControlName = lls.Name;
            Document.ControlUIManager.ControlUIs.Add(ui);
            ui.Bind();
        }
    }

    internal class EMDataSourceBasedLatLonAdapterStructure2ComponentBindingManager
    {
        protected EMDocument m_Document;

        public EMDocument Document
        {
            get
            {
                return m_Document;
            }
            set
            {
                m_Document = value;
            }
        }

        public bool OwnsPropertyStoreDefinition { get; set; }

        /// <summary>
        /// An - Standardoption
        /// </summary>
        /// <param name="db"></param>
        private void AddBinding(IDataBinding db, bool allowFromOrToNull)
        {
            // When either end of the binding is null, it is dropped unless allowFromOrToNull is
            // true; with both ends present it is always created.
            if (db.BindFrom == null || db.BindTo == null)
            {
                if (!allowFromOrToNull)
                {
                    return;
                }
            }
            DocumentHelper.CreateBinding(Document, db, db.BindFrom, db.BindTo);
        }

        public void InsertBindings(EMDataSourceBasedLatLonAdapterStructure2Component lls)
        {
            if (Document == null)
            {
                throw new InvalidOperationException("Document == null");
            }
        }

        /// <summary>
        /// Returns the binding only when exactly one binding of type T runs from 'from' to 'to'.
        /// Zero matches, two or more matches, or a null result give default(T).
        /// </summary>
        private T GetOnlyBinding<T>(string from, string to) where T : IDataBinding
        {
            var e = Document.DataBindingManager.FindFromTo(from, to, typeof(T));
            if (e == null || e.Length != 1)
            {
                return default(T);
            }
            return (T)e[0];
        }

        /// <summary>
        /// Marks the binder as deleted instead of taking it out of the binding manager; a null
        /// binder is ignored.
        /// </summary>
        void RemoveBinding(BaseDataBinder db)
        {
            if (db == null)
            {
                return;
            }
            db.Deleted = true;
        }

        public bool CheckOwnsPropertyStoreDefinition(EMDataSourceBasedLatLonAdapterStructure2Component ast)
        {
            return false;
        }

        public void RemoveBindings(EMDataSourceBasedLatLonAdapterStructure2Component ast)
        {
            if (Document == null)
            {
                throw new InvalidOperationException("Document == null");
            }
        }
    }

    /// <summary>
    /// Layer factory whose physical map is built from the structural layer passed to the
    /// constructor or set through StructuralLayer.
    /// </summary>
    public class EMDataSourceBasedLatLonAdapterStructure2LayerFactory : EMGeographicLayerFactory
    {
        /// <summary>
        /// Built on the first CreatePhysicalMaps call and kept from then on, so a StructuralLayer
        /// assigned later does not reach the existing map.
        /// </summary>
        private DataSourceBasedLatLonAdapterStructure2PhysicalMap m_createdMap;
        
        public DataSourceBasedLatLonAdapterStructure2 StructuralLayer { get; set; }

        /// <summary>
        /// Ctor mit benötigter Dimensionsschicht
        /// </summary>
        public EMDataSourceBasedLatLonAdapterStructure2LayerFactory(DataSourceBasedLatLonAdapterStructure2 structuralLayer)
            : this()
        {
            this.StructuralLayer = structuralLayer;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public EMDataSourceBasedLatLonAdapterStructure2LayerFactory()
            : base() {
            // A fixed identifier string is placed in ConnectionString, and the physical map later
            // takes it over.
            base.ConnectionString = "EMDataSourceBasedLatLonAdapterStructure2LayerFactory";
        }

        /// <summary>
        /// Erzeugt die physikalischen Geokarten für den Layer
        /// </summary>
        public override GeographicLayerFactory._PhysicalMaps CreatePhysicalMaps(IServiceProvider factory)
        {
            // Lazy single creation: every later call gets the same map instance.
            if (m_createdMap == null)
            {
                m_createdMap = new DataSourceBasedLatLonAdapterStructure2PhysicalMap(this.StructuralLayer)
                {
                    ConnectionString = this.ConnectionString
                };
            }
            // Each call returns a fresh result object, but it always holds that one cached map,
            // and the map's name is the default provider.
            _PhysicalMaps result = new _PhysicalMaps();
            result.DefaultProviderName = m_createdMap.Name;
            result.Maps.Add(m_createdMap);
            return result;
        }
    }
}
