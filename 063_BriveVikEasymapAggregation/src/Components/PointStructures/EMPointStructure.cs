/*
 * A point structure that adds a document link, a command collection, an optional key schema and
 * extra initialization data, and stores them in XML around the base class data. ReadXml reads the
 * layer ID attribute, then the base elements, then the key schema and the initialization data. At
 * the end it renames an already created data source to match the structure name. WriteXml writes
 * in the same order and skips parts that are absent. The data source created here is an
 * EMPointStructureDataSource that takes its document from this structure.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Aggregation.Physical.PointStructures;


namespace BriveVik.Easymap.Aggregation.Components.PointStructures
{
	///<summary>
	/// Strukturelement für Einzelpunkte.
	///</summary>
	[Editor(typeof(Easymap.Aggregation.Components.Editors.EMPointStructureEditor),typeof(WinformsPropertyPageEditor))]
	public class EMPointStructure:PointStructure, ICommandSupport, IKeySchema, IEMDocumentProperty
	{
		
		
		
		/// <summary>
		/// Konstruktor
		/// </summary>
		public EMPointStructure()
		{
		}


		/// <summary>
		/// Standardfunktion: Siehe IDisposable
		/// </summary>
		public override void Dispose()
		{
			// After Dispose, Commands returns null and the document link is dropped before the
			// base class is disposed.
			if (m_commands!=null) m_commands.Dispose();
			m_commands=null;
			Document=null;

			base.Dispose ();
		}

		/// <summary>
		/// Ggf. das Dokument, das diese Struktur enthält.
		/// </summary>
		public EMDocument Document { get; set; }


		#region FIELD m_keySchema


		/// <summary>
		/// While this is null, AdaptToSchema returns keys unchanged.
		/// </summary>
		private IKeySchema m_keySchema= null;


		#endregion FIELD m_keySchema


		#region FIELD m_commands


		/// <summary>
		/// Created right away, so Commands is non-null until Dispose.
		/// </summary>
		private CommandCollection m_commands = new CommandCollection();


		#endregion FIELD m_commands


		#region PROP Commands


		/// <summary>
		/// Die Commandcollection
		/// </summary>
		public CommandCollection Commands
		{
			get
			{
				return m_commands;
			}
		}
		#endregion PROP Commands


		/// <summary>
		/// Liefert die aktuelle Instanz der <see cref="PointStructureDataSource"/>.
		/// </summary>
		protected override PointStructureDataSource CreatePointStructureDataSource()
		{
			// The name is copied only when the data source is created; later renames are aligned
			// by CorrectWrongNamedDataSource after reading XML.
			EMPointStructureDataSource ds = new EMPointStructureDataSource(this);
			ds.Name = this.Name;
			ds.AutoGenerateColumns();


			return ds;
		}

		/// <summary>
		/// Ggf. der <see cref="IKeySchema"/>
		/// </summary>
		public IKeySchema KeySchema
		{
			get
			{
				return m_keySchema;
			}
			set
			{
				m_keySchema = value;
			}
		}

		/// <summary>
		/// Null and DBNull are returned as they are, without asking the schema; without a schema
		/// every key passes through unchanged.
		/// </summary>
		object IKeySchema.AdaptToSchema(object obj)
		{
			if (obj == null || obj is System.DBNull)
				return obj;

			if (this.KeySchema != null)
				return this.KeySchema.AdaptToSchema(obj);

			return obj;
		}


		#region PROP InternalInvariantPhysicalLayerID
		internal string InternalInvariantPhysicalLayerID { get; set; }
		#endregion
		

		#region PROP InformationalPointStructureInitializationData
		/// <summary>
		/// Zusätzliche, informative Initialisierungsdaten der Struktur, die mit abgespeichert werden.
		/// </summary>
		public IXmlSerializable InformationalPointStructureInitializationData { get; set; }		
		#endregion


		/// <summary>
		/// Gleicht den Namen einer bereits erzeugten Datenquelle an den Namen der Struktur an.
		/// </summary>
		private void CorrectWrongNamedDataSource()
		{
			// Returns early when no data source has been created yet, so there is nothing to
			// rename.
			if (IsDataSourceCreated()==false)
				return;

			EMPointStructureDataSource ds = (((IListSource)this).GetList() as EMPointStructureDataSource);
			if (ds == null)
				return;

			if (ds.Name!=this.Name)
			{
				ds.Name=this.Name;
			}
		}

		#region ISERIALIZABLE METHODS
		/// <summary>
		/// Siehe IXmlSerializable
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			// When the attribute is missing, the current Name is used as the ID.
			InternalInvariantPhysicalLayerID=h.GetAttribute("InternalInvariantPhysicalLayerID",this.Name);

			h.ReadElements(base.ReadXml);

			// A stored object that is not an IKeySchema ends up as a null KeySchema.
			KeySchema = h.Read("KeySchema",(IXmlSerializable)null) as IKeySchema;

			// The current value is passed as the default, so it stays when the element is missing.
			InformationalPointStructureInitializationData=
				h.Read("InformationalPointStructureInitializationData",
				InformationalPointStructureInitializationData);

			// Runs after the base data has been read, because that can change Name.
			CorrectWrongNamedDataSource();
		}

		/// <summary>
		/// Siehe IXmlSerializable
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			h.WriteAttributeString("InternalInvariantPhysicalLayerID",this.InternalInvariantPhysicalLayerID);

			h.WriteBaseClass(base.WriteXml);

			// A schema that is not IXmlSerializable is not written, so after reading the document
			// again KeySchema is null.
			if (KeySchema is IXmlSerializable)  
				h.Write("KeySchema",(IXmlSerializable)KeySchema);

			if (InformationalPointStructureInitializationData!=null)
				h.Write("InformationalPointStructureInitializationData", InformationalPointStructureInitializationData);
		}

		#endregion


	}
}
