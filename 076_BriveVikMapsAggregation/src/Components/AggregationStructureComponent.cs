#region Using-Direktiven

using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using AggregationStructureEvents = BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents;
#endregion

namespace BriveVik.Maps.Aggregation.Components
{
	/// <summary>
	/// Komponente Astruktur
	/// </summary>
	public class AggregationStructureComponent : AggregationStructure, ILTComponent, IGeographicStructureBased,
        IEditingMetaDescription, IDataSourceSource, IListSource, IPhysicalKey
	{
		#region Locals (1) 

        private readonly LTComponent m_implComponent = new LTComponent();

		#endregion Locals 

		#region Constructors (1) 

		/// <summary>
		/// Erzeugt eine neue Instanz der <see cref="AggregationStructureComponent"/>-Klasse.
		/// </summary>
		public AggregationStructureComponent()
		{
			Name = Guid.NewGuid().ToString();
		    Deleted = false;

			m_implComponent.Changed += RelayImplComponentChanged;
            PropertyChanged += AggregationStructureComponent_PropertyChanged;
            PhysicalMapChanged += AggregationStructureComponent_PhysicalMapChanged;
            AfterAggregatesChanged += AggregationStructureComponent_AggregatesChanged;
		}

		#endregion Constructors 

		#region Properties (3) 

        /// <summary>
        /// <see langword="true"/>, wenn das Objekt gerade disposed wird
        /// </summary>
        public bool IsDisposed { get; private set; }

		#endregion Properties 

		#region Methods (4) 

		// Public Methods (3) 

        /// <summary>
		/// Gibt alle von dieser Instanz verwendeten Ressourcen frei.
		/// </summary>
		public override void Dispose()
		{
            IsDisposed = true;
            Changed = null;
		    if (Disposed != null)
		        Disposed(this, EventArgs.Empty);
		    Disposed = null;
		    base.Dispose();
		}

        // Private Methods (1) 

        private void AggregationStructureComponent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Changed != null)
            {
                var a = e as LTPropertyChangedArgs;
                if (a != null)
                {
                    Changed(this, new LTComponentPropertyChangedEventArgs(e.PropertyName, a.OldValue, a.NewValue));
                }
                else
                {
                    TraceHelper.Assert(false, "Sollte hier nicht hinkommen");
                    Changed(this, new LTComponentPropertyChangedEventArgs(e.PropertyName, null, null));
                }
            }
        }

        private void AggregationStructureComponent_PhysicalMapChanged(object sender, EventArgs e)
        {
        }

		// Private Methods (2) 

		private void RelayImplComponentChanged(object sender, LTComponentChangedEventArgs e)
		{
			if (Changed != null)
			{
				Changed(this, e);
			}
		}

		#endregion Methods 

        #region ILTComponent-Implementierung

        /// <summary>
        /// Name der Instanz
        /// </summary>
        public override string Name
        {
            get { return m_implComponent.Name; }
            set
            {
                string oldValue = Name;
                m_implComponent.Name = value;
                if(m_createdDataSource != null)
                    m_createdDataSource.Name = value;
                RaisePropertyChanged("Name", oldValue, value);
            }
        }

        /// <summary>
        /// Text, der im Baum für diese Source angezeigt wird
        /// </summary>
        public override string Caption
        {
            get { return m_implComponent.Caption; }
            set
            {
                string oldValue = Caption;
                m_implComponent.Caption = value;
                RaisePropertyChanged("Caption", oldValue, value);
            }
        }

        /// <summary>
        /// Ereignis bei Änderungen
        /// </summary>
        public event LTComponentChangedEventHandler Changed;

        /// <summary>
        /// Objekt gelöscht
        /// </summary>
        public virtual bool Deleted
        {
            get { return m_implComponent.Deleted; }
            set
            {
                bool oldValue = Deleted;
                m_implComponent.Deleted = value;
                RaisePropertyChanged("Deleted", oldValue, value);
            }
        }

        /// <summary>
        /// Ereignis bei Änderungen
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// If the return value is null, Empty, or a string, where IsNullOrWhiteSpace(string) is true, 
        /// then this object will not appear in the layers-tree at all. 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Caption;
        }

        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return base.GetHashCode();
            }

            // invariant
            return Name.GetInvariantHashCode();
        }

        #endregion ILTComponent-Implementierung

        #region Datenquellen

	    private AggregationStructureDataSource m_createdDataSource = null;

        /// <summary>
        /// Erzeuge ein Klon der Datenquelle
        /// </summary>
        /// <returns></returns>
        protected virtual AggregationStructureDataSource CreateAggreationStructureDataSource()
        {
            var createdDataSource = new AggregationStructureDataSource(this);
            createdDataSource.AutoGenerateColumns();
            return createdDataSource;
        }

        private void ReadXml_DataSource(XmlReader reader)
	    {
	        var ds = CreateAggreationStructureDataSource();
            ds.ReadXml(reader);
	        if (m_createdDataSource != null)
                return;

            if (ds.Struktur != this)
                return;
	        m_createdDataSource = ds;
	        OnCreatedList(m_createdDataSource);
	    }

	    #endregion

        #region Xml

        /// <summary>
        /// Liest das Objekt aus dem Xml-Reader
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(XmlReader reader)
        {
            var xmlH = new LTXmlReaderHelper(reader);
            Name = xmlH.GetAttribute("Name");
            Caption = xmlH.GetAttribute("Caption");
		    xmlH.AddCustomHandler("DataSource", ReadXml_DataSource);
            xmlH.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Schreibt das Objekt in den Xml-Writer
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xmlH = new LTXmlWriterHelper(writer);
            xmlH.WriteAttributeString("Name", Name);
            xmlH.WriteAttributeString("Caption", Caption);
            xmlH.WriteBaseClass(base.WriteXml);

            if (m_createdDataSource != null)
                xmlH.Write("DataSource", m_createdDataSource, new LTXmlWriterHelper.WriteOptions {OmitTypeAttribute = true});
        }

        #endregion Xml

        #region Behandlung von Änderungen an der Struktur

        private void AggregationStructureComponent_AggregatesChanged(object sender, AggregationStructureEvents.AggregatesChangedEventArgs e)
	    {
            if (Changed != null)
                Changed(this, new LTComponentStructureChangedEventArgs(e));
	    }

		/// <summary>
		/// Ereignis-Nutzlast zur Änderung der Struktur bzw. der Aggregatsgebiete
		/// </summary>
		public class LTComponentStructureChangedEventArgs : LTComponentChangedEventArgs
		{
			#region Public properties and indexers

			/// <summary>
			/// Innere Ereignis-Nutzlast
			/// </summary>
			public AggregationStructureEvents.AggregatesChangedEventArgs InnerArgs { get; protected set; }

			#endregion

			#region Constructors and destructors

			/// <summary>
			/// Erzeuge eine neue Instanz von <see cref="AggregationStructureComponent"/>.<see cref="LTComponentStructureChangedEventArgs"/>
			/// </summary>
			/// <param name="e"></param>
			public LTComponentStructureChangedEventArgs(AggregationStructureEvents.AggregatesChangedEventArgs e)
                : base(ChangeCategory.Data)
			{
				InnerArgs = e;
			}

			#endregion Constructors and destructors
		}

		#endregion

        #region Implementation of IGeographicStructureBased

	    IGeographicStructure IGeographicStructureBased.GetGeographicStructure()
        {
            return this;
        }
        #endregion Implementation of IGeographicStructureBased

        #region IEditingMetaDescription

        /// <summary>
        /// Erzeugt eine Beschreibung dieses Layer-Objekts für den Editor
        /// </summary>
        /// <returns></returns>
        protected virtual string GetObjectDescription()
        {
            return Caption;
        }

        string IEditingMetaDescription.ObjectDescription
        {
            get { return GetObjectDescription(); }
        }

        /// <summary>
        /// Erzeugt eine Hinweis-Zeichenfolge für den Editor
        /// </summary>
        /// <returns></returns>
        protected virtual string GetObjectEditHints()
        {
            if (BaseLayer == null)
                return Components_Resources.Distriktebene;

            var baseLayerName = BaseLayer.GetEntityName(EntityNameArgs.Plural);
            var selfName = GetEntityName(EntityNameArgs.Plural);
            return string.Format(Components_Resources.AstComp_EditHint, baseLayerName, selfName, selfName);
        }

        string IEditingMetaDescription.EditHints
        {
            get { return GetObjectEditHints(); }
        }
        #endregion


        bool IListSource.ContainsListCollection { get { return false; } }

        IDataSource IDataSourceSource.GetList()
        {
            if (m_createdDataSource == null)
            {
                m_createdDataSource = CreateAggreationStructureDataSource();
                m_createdDataSource.Name = ((ILTComponent)this).Name;
                OnCreatedList(m_createdDataSource);
            }

            return m_createdDataSource;
        }

        protected virtual void OnCreatedList(AggregationStructureDataSource list) { }

        IList IListSource.GetList()
        {
            return ((IDataSourceSource)this).GetList();
        }

        string IPhysicalKey.GetPhysicalKey()
        {
            if (Name == null)
                return null;

            var key = Name.GetInvariantHashCode().ToString("X");
            return key;
        }
    }
}
namespace BriveVik.Maps.Aggregation.Components
{
    using System.Reflection;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Components_Resources
    {
        /// <summary>{0}: plural of the base areas; {1}, {2}: plural of this level.</summary>
        internal static string AstComp_EditHint => "{0}. Sie können in allen Diagrammen über {0} {1} auswählen; {2} werden darin aggregiert.";
        internal static string Distriktebene => "Distriktebene";
    }
}
