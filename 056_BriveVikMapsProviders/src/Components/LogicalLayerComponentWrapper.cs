/*
 * Wraps an ILogicalLayer as a component so it can be shown in property grids, serialized to XML
 * and bound as a data source. Most interface members delegate to the wrapped layer. The caption is
 * the layer's plural entity name and is refreshed whenever the layer or its physical map changes.
 * Setting LogicalLayer unhooks the old layer's PhysicalMapChanged event before hooking the new
 * one, and the wrapper re-raises that event as its own. A LogicalLayerDataSource is created lazily
 * on the first GetList call or restored from XML, and its name is kept equal to the wrapper's
 * name.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;


namespace BriveVik.Maps.Providers.Components
{
    /// <summary>
    /// Klasse zum Zugriff auf Ebenen-Informationen
    /// </summary>
    [DefaultResourceClass(typeof(Components_Resources))]
    public class LogicalLayerComponentWrapper : LTComponent,
      IGeographicStructure,
      IRectBound, IIconProvider,
      IGeographicStructureBased,
      IPhysicalMapBound,
      IDataSourceSource,
      IGeoProjectionSupport,
      IPhysicalKey
    {

        ILogicalLayer m_logLayer;
        LogicalLayerDataSource m_DataSource;

        #region** Initialization **

        /// <summary>
        /// The static constructor runs once, before the type is first used, so registration with
        /// LtPropertySpecTypeDescriptionProvider precedes every instance.
        /// </summary>
        static LogicalLayerComponentWrapper()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LogicalLayerComponentWrapper));
        }

        /// <summary>
        /// Konstruktor für den XmlSerializer
        /// </summary>
		public LogicalLayerComponentWrapper()
        {
        }

        public override void Dispose()
        {
            // Clearing the layer through the setter removes the PhysicalMapChanged handler from it
            // and raises a property-changed notification.
            this.LogicalLayer = null;
            base.Dispose();
        }

        void GenerateCaption()
        {
            if (this.LogicalLayer == null)
            {
                this.Caption = null;
                return;
            }
            this.Caption = LogicalLayer.GetEntityName(EntityNameArgs.Plural);
        }

        /// <summary>
        /// Konstruktor, der den Bereich einer Ebene setzt
        /// </summary>
        /// <param name="logicalLayer">Die Ebene</param>
        public LogicalLayerComponentWrapper(ILogicalLayer logicalLayer)
        {
            this.LogicalLayer = logicalLayer;
            // When null is passed, the setter returns early because the field is already null, so
            // this call is what sets the caption to null; for a non-null layer it repeats work
            // already done in AttachLogicalLayer.
            GenerateCaption();
        }
        #endregion

        protected override void OnNameChanged()
        {
            base.OnNameChanged();
            // Copies a rename onto an existing data source; a null name is never copied, and
            // matching names are left alone.
            if (m_DataSource != null && this.Name != null && this.Name != m_DataSource.Name)
            {
                m_DataSource.Name = Name;
            }
        }

        #region** Properties **

        [LtNestedObject]
        public ILogicalLayer LogicalLayer
        {
            get { return m_logLayer; }
            set
            {
                // Assigning the same layer does nothing: no handler is added twice and no change
                // event is raised.
                if (m_logLayer == value) { return; }

                var layerOld = m_logLayer;
                // Detaching must happen before the field is overwritten, because
                // DetachLogicalLayer reads m_logLayer; otherwise the old layer would keep this
                // wrapper's handler.
                DetachLogicalLayer();
                m_logLayer = value;

                AttachLogicalLayer();
                this.RaisePropertyChanged(nameof(LogicalLayer), layerOld, m_logLayer);
            }
        }

        void AttachLogicalLayer()
        {
            if (m_logLayer == null) return;
            GenerateCaption();
            // Only layers that implement IPhysicalMapBound report map changes; for any other layer
            // the caption is set only here.
            if (m_logLayer is IPhysicalMapBound pmc)
            {
                pmc.PhysicalMapChanged += pmc_PhysicalMapChanged;
            }
        }

        void DetachLogicalLayer()
        {
            if (m_logLayer == null) return;
            if (m_logLayer is IPhysicalMapBound pmc)
            {
                pmc.PhysicalMapChanged -= pmc_PhysicalMapChanged;
            }
        }

        void pmc_PhysicalMapChanged(object sender, EventArgs e)
        {
            // The caption is regenerated before the event is forwarded to this wrapper's
            // listeners, with the wrapper as sender.
            this.GenerateCaption();
            this.RaisePhysicalMapChanged();
        }

        #endregion

        #region ** Xml (De-)Serialization **

        /// <summary>
        /// Schreibt das Object im XML-Format
        /// </summary>
        /// <param name="writer">Der XmlWriter, der das XML schreibt</param>
        public override void WriteXml(XmlWriter writer)
        {
            var whlp = new LTXmlWriterHelper(writer);

            // Writes base-class data first, then the layer and the data source; ReadXml reads them
            // back under the same names.
            whlp.WriteBaseClass(base.WriteXml);

            whlp.Write(nameof(LogicalLayer), LogicalLayer);

            whlp.Write("DataSource", m_DataSource);
        }

        /// <summary>
        /// Liest die Werte in diesem Objekt aus dem XML-Objekt
        /// </summary>
        /// <param name="reader">Der Reader, der das XML liest</param>
        public override void ReadXml(XmlReader reader)
        {
            var rhlp = new LTXmlReaderHelper(reader);
            rhlp.ReadElements(base.ReadXml);

            // Assigning through the property attaches the restored layer and regenerates the
            // caption.
            this.LogicalLayer = rhlp.Read(nameof(LogicalLayer), this.LogicalLayer) as ILogicalLayer;

            // The restored data source is renamed to match the wrapper; if it has no layer link,
            // the next GetList call sets one.
            this.m_DataSource = (LogicalLayerDataSource)rhlp.Read("DataSource", this.m_DataSource);
            if (m_DataSource != null && m_DataSource.Name != Name)
            {
                m_DataSource.Name = Name;
            }
        }
        #endregion

        #region ** IXGeographicStructure Support **

        /// <summary>
        /// These delegating members need a layer to be set; with none, accessing them throws
        /// NullReferenceException.
        /// </summary>
        ILayerElements IGeographicStructure.Elements
        {
            get { return LogicalLayer.Elements; }
        }

		IPhysicalLayer IGeographicStructure.PhysicalLayer
        {
            get { return LogicalLayer.PhysicalLayer; }
        }
        Type IGeographicStructure.KeyType
        {
            get { return LogicalLayer.KeyType; }
        }

        string IGeographicStructure.GetEntityName(EntityNameArgs args)
        {
            return LogicalLayer.GetEntityName(args);
        }
        #endregion

        #region ** IRectBound Members **

        RectangleF IRectBound.ParentPlacement
        {
            get { return this.LogicalLayer.ParentPlacement; }
        }
        #endregion

        #region IGeographicStructureBased Members

        IGeographicStructure IGeographicStructureBased.GetGeographicStructure()
        {
            return LogicalLayer;
        }
        #endregion

        #region IIconProvider Members

        /// <summary>
        /// Subclasses can override this to supply their own icon; the base version returns an icon
        /// only when the layer implements IIconProvider, and null otherwise.
        /// </summary>
        protected virtual IImage InternalGetIcon(IconProviderArgs args)
        {
            if (LogicalLayer is IIconProvider ip)
            {
                return ip.GetIcon(args);
            }

            return null;
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            return InternalGetIcon(args);
        }

        #endregion

        #region IListSource Members

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        protected virtual LogicalLayerDataSource CreateLogicalLayerDataSource()
        {
            // Called only when no data source exists yet; the new source is bound to this wrapper
            // and generates its own columns.
            var dsrc = new LogicalLayerDataSource(this);
            dsrc.AutoGenerateColumns();
            return dsrc;
        }

        protected virtual bool InitializeLogicalLayerDataSource(LogicalLayerDataSource ds)
        {
            if (ds == null) return false;
            // Links the source only when it has no layer yet, then syncs its columns and copies
            // the name. It returns true only in that case, so repeated GetList calls leave an
            // already linked source untouched.
            if (ds.LogicalLayer == null)
            {
                ds.LogicalLayer = this;
                ds.SyncColumns();
                ds.Name = this.Name;
                return true;
            }

            return false;
        }

        public bool IsDataSourceCreated()
        {
            return m_DataSource != null;
        }

        IDataSource IDataSourceSource.GetList()
        {
            if (m_DataSource == null)
            {
                m_DataSource = CreateLogicalLayerDataSource();
            }
            // Runs on every call, not just after creation, so a data source restored by ReadXml
            // without a layer link still gets one.
            InitializeLogicalLayerDataSource(m_DataSource);
            

            return m_DataSource;
        }
        public virtual IList GetList()
        {
            return ((IDataSourceSource)this).GetList();
        }
        #endregion



        #region properties

        [CategoryResAttribute("Allgemein")]
        [LTPropertyResAttribute("Quelle")]
        public string Prop_Quelle
        {
            get
            {
                if (LogicalLayer == null)
                    return null;
                // A failure anywhere along the layer, physical layer and map chain gives null
                // instead of an exception; maps that are not file based also give null.
                try
                {
                    IPhysicalMap map = LogicalLayer.PhysicalLayer.PhysicalMap;
                    if (map.IsFileBased())
                        return map.Filename;
                    else
                        return null;
                }
                catch
                {
                    return null;
                }
            }

        }

        [CategoryResAttribute("Allgemein")]
        [LTPropertyResAttribute("AnzahlGebiete")]
        public int Prop_AnzahlGebiete
        {
            get
            {
                // Counts the wrapped layer's elements, or returns 0 when no layer is set.
                if (LogicalLayer != null)
                {
                    return (int)LogicalLayer.Elements.Count;
                }
                return 0;
            }
        }

        #endregion


        public SpatialReference ProjectionSettings
        {
            get
            {
                // Unlike most members, this reads the field directly and requires a layer to be
                // set.
                return m_logLayer.ProjectionSettings;
            }
        }

        IGeoProjectionSupport InnerProjectionSupport
        {
            get { return LogicalLayer as IGeoProjectionSupport; }
        }

        bool IGeoProjectionSupport.SupportsProjecting
        {
            get
            {
                // A missing layer, or one without projection support, cannot be projected;
                // ProjectTo would do nothing for it.
                return InnerProjectionSupport?.SupportsProjecting ?? false;
            }
        }

        void IGeoProjectionSupport.ProjectTo(GeoProjectionArgs e)
        {
            // Projection requests are ignored when the layer does not implement
            // IGeoProjectionSupport.
            if (InnerProjectionSupport == null) return;
            InnerProjectionSupport.ProjectTo(e);
        }

        #region IPhysicalMapBound Members

        public IPhysicalMap PhysicalMap
        {
            // Reads and writes pass through only when the layer implements IPhysicalMapBound;
            // otherwise the getter returns null and the setter does nothing.
            get { return (this.LogicalLayer as IPhysicalMapBound)?.PhysicalMap; }
            set
            {
                var ipmc = this.LogicalLayer as IPhysicalMapBound;
                if (ipmc != null)
                {
                    ipmc.PhysicalMap = value;
                }
            }
        }

		void RaisePhysicalMapChanged()
		{
			if (PhysicalMapChanged == null) {return;}
            PhysicalMapChanged(this, EventArgs.Empty);
		}

		public event EventHandler PhysicalMapChanged;
		#endregion

		#region IPhysicalKey Members

		string IPhysicalKey.GetPhysicalKey()
		{
			// Gives null when no layer is set or the layer provides no physical key.
			var pk = LogicalLayer as IPhysicalKey;
			if (pk == null){return null;}
			
			return pk.GetPhysicalKey();
		}

		#endregion
	}
}
