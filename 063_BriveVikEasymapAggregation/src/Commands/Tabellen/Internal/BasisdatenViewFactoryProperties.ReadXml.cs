using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	/// <summary>
	/// Reading counterparts of the WriteXml methods: the same attribute and element names.
	/// </summary>
	public partial class BasisdatenViewFactoryProperties
	{
		public partial class BerechneteSpalteColumnProperty
		{
			/// <summary>
			/// Missing attributes keep the current values. A converter is restored either from
			/// its type name (TypeConverterName) or, when it is XML-serializable, from the
			/// TypeConverter element with its state.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				LTXmlReaderHelper lTXmlReaderHelper = new LTXmlReaderHelper(reader);
				Name = lTXmlReaderHelper.GetAttribute("Name", Name);
				Caption = lTXmlReaderHelper.GetAttribute("Caption", Caption);
				Expression = lTXmlReaderHelper.GetAttribute("Expression", Expression);
				DataType = lTXmlReaderHelper.GetAttribute("DataType", DataType);
				Version = lTXmlReaderHelper.GetAttribute("Version", Version);
				ReadTypeConverter(lTXmlReaderHelper);
				ReadTypeEditor(lTXmlReaderHelper);
				if (ExtendedProperties == null)
				{
					ExtendedProperties = new BriveVik.Common.Collections.PropertyBag();
				}
				lTXmlReaderHelper.AddCustomHandler("ExtendedProperties", ExtendedProperties);
				lTXmlReaderHelper.ReadElements(null);
				TypeConverter = lTXmlReaderHelper.Read<TypeConverter>("TypeConverter", TypeConverter);
			}
		}

		/// <summary>
		/// Missing attributes keep the current values; the collections are read into the existing
		/// instances.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper lTXmlReaderHelper = new LTXmlReaderHelper(reader);
			CreatedForStructureName = lTXmlReaderHelper.GetAttribute("CreatedForStructureName", CreatedForStructureName);
			CreateGridView = lTXmlReaderHelper.GetAttribute("CreateGridView", CreateGridView);
			InsertZuordnungen = lTXmlReaderHelper.GetAttribute("InsertZuordnungen", InsertZuordnungen);
			InsertZuordnungenRecursive = lTXmlReaderHelper.GetAttribute("InsertZuordnungenRecursive", InsertZuordnungenRecursive);
			InsertUntereZuordnungen = lTXmlReaderHelper.GetAttribute("InsertUntereZuordnungen", InsertUntereZuordnungen);
			InsertDistriktZusatzdaten = lTXmlReaderHelper.GetAttribute("InsertDistriktZusatzdaten", InsertDistriktZusatzdaten);
			InsertNameFarbe = lTXmlReaderHelper.GetAttribute("InsertNameFarbe", InsertNameFarbe);
			GetReferenceOnly = lTXmlReaderHelper.GetAttribute("GetReferenceOnly", GetReferenceOnly);
			TableCaption = lTXmlReaderHelper.GetAttribute("TableCaption", TableCaption);
			KoppelnMitName = lTXmlReaderHelper.GetAttribute("KoppelnMitName", KoppelnMitName);
			InsertLoeschweitergabe = lTXmlReaderHelper.GetAttribute("InsertLoeschweitergabe", InsertLoeschweitergabe);
			lTXmlReaderHelper.AddCustomHandler("DataSourceInformation", InsertZuordnungenZuNames);
			lTXmlReaderHelper.AddCustomHandler("SachdatenProperties", Sachdaten);
			lTXmlReaderHelper.AddCustomHandler("Ergebnisspalten", Ergebnisspalten);
			lTXmlReaderHelper.AddCustomHandler("BerechneteSpalten", BerechneteSpalten);
			lTXmlReaderHelper.ReadElements(null);
		}
	}
}
