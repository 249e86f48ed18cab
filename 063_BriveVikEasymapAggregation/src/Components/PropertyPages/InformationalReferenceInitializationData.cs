/*
 * Holds read-only display details of an external reference definition for a property grid, and
 * round-trips them through XML. The three-argument constructor copies the definition's access
 * mode, its data source details and the two reference columns, which it passes through
 * Hlp.GetColumnCaption. The parameterless constructor leaves only an empty DataSourceInformation,
 * which ReadXml can then fill. DataSourceCaption is computed from DataSourceInformation and
 * Document on each read and is not written to XML.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;

using BriveVik.Data.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Factories;
using static BriveVik.Maps.Aggregation.Physical.AggregationStructure;
using BriveVik.Easymap.App.Factories;
using System.Xml;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Easymap.App.DataManager;
using AggregationStructureTypes = BriveVik.Maps.Aggregation.Physical.AggregationStructure.AggregationStructureTypes;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class InformationalReferenceInitializationData : IXmlSerializable, IEMDocumentProperty
	{
		//************************************************************************
		// internal state
		IXmlSerializable DataProvider = null;

		//************************************************************************
		// public interface
		static InformationalReferenceInitializationData()
		{
			// A static constructor runs once before the type is first used, so registration
			// happens before any instance exists.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(InformationalReferenceInitializationData));
		}
		public InformationalReferenceInitializationData()
		{
			DataSourceInformation = new DataSourceInformation();
		}
		public InformationalReferenceInitializationData(EMDocument doc,
			ExternalReferenceDef def, AggregationStructureTypes structureType)
		{
			Document = doc;
			StructureType = structureType;

			// Set first so the property is not null when def is null; it is replaced below when a
			// definition is given.
			DataSourceInformation = new DataSourceInformation();
			if (def != null)
			{
				DataSourceInformation = new DataSourceInformation(def.ExternalDataSource);
				// Stays null unless the definition's data source is an EMDataSource.
				DataProvider = InformationalDataHelper.ExtractProvider(def.ExternalDataSource);
				ExternalReferenceAccessMode = def.ExternalReferenceAccessMode;
				ExternalRefFromColumn = Hlp.GetColumnCaption(
					def.ExternalDataSource, def.ExternalRefFromColumn
					);
				ExternalRefToColumn = Hlp.GetColumnCaption(
					def.ExternalDataSource, def.ExternalRefToColumn
					);
			}
		}

		//************************************************************************
		// properties
		public EMDocument Document { get; set; }
		public AggregationStructureTypes StructureType { get; set; }

		public DataSourceInformation DataSourceInformation { get; internal set; }


		/// <summary>
		/// ReadOnly(true) keeps the property grid from editing the value; the Order values 0, 3, 6
		/// and 9 rank these rows.
		/// </summary>
		[LTPropertyRes("Datenzugriff", Order = 0)]
		[TypeConverter(typeof(InformationalCreateSelectedRefTableCopyOpsConverter))]
		[ReadOnly(true)]
		public CreateSelectedRefTableCopyOps ExternalReferenceAccessMode { get; internal set; }

		[LTPropertyRes("Datenquelle", Order = 3)]
		[ReadOnly(true)]
		public string DataSourceCaption
		{
			get
			{
				// After the parameterless constructor, Document stays null unless set later, and
				// is then passed on as null.
				return DataSourceInformation.GetDisplayString(Document);
			}
		}

		[LTPropertyRes("SpalteMitZuordnungsquelle", Order = 6)]
		[ReadOnly(true)]
		public string ExternalRefFromColumn { get; internal set; }

		[LTPropertyRes("SpalteMitZuordnungsziel", Order = 9)]
		[ReadOnly(true)]
		public string ExternalRefToColumn { get; internal set; }


		//************************************************************************
		// XmlSerializable interface
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Attributes are read while the reader is still on the element that carries them;
			// ReadElements is called only afterwards, before the DataSourceInformation child is
			// read.
			LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
			ExternalReferenceAccessMode = r.GetEnumValue<CreateSelectedRefTableCopyOps>("ExternalReferenceAccessMode");
			ExternalRefFromColumn = r.GetAttribute("ExternalRefFromColumn", ExternalRefFromColumn);
			ExternalRefToColumn = r.GetAttribute("ExternalRefToColumn", ExternalRefToColumn);
			r.ReadElements();
			DataSourceInformation = (DataSourceInformation)r.Read(
				"DataSourceInformation", DataSourceInformation
				);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper r = new LTXmlWriterHelper(writer);
			// Attributes are written before WriteBaseClass and the child element, since an
			// XmlWriter accepts attributes only before element content; the order mirrors ReadXml.
			r.WriteEnumValue<CreateSelectedRefTableCopyOps>("ExternalReferenceAccessMode", ExternalReferenceAccessMode);
			r.WriteAttributeString("ExternalRefFromColumn", ExternalRefFromColumn);
			r.WriteAttributeString("ExternalRefToColumn", ExternalRefToColumn);
			r.WriteBaseClass();
			r.Write("DataSourceInformation", DataSourceInformation);
		}
	}
}
