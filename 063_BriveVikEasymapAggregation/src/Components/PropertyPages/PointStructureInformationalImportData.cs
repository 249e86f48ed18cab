/*
 * Records how a point structure was imported, for read-only display and XML storage: the access
 * mode, the data source, the key and name columns, and a text describing how positions are found.
 * The constructor maps the factory's init properties onto these values. It derives the position
 * text and the IsLatLonGeocoded flag from the geocoder's runtime type. ReadXml and WriteXml handle
 * the same attributes in the same order, followed by the DataSourceInformation element, so a
 * written object reads back with equal values. DataSourceCaption is not stored and is recomputed
 * from Document.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using System.Xml;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Aggregation.Factories;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class PointStructureInformationalImportData : IXmlSerializable, IEMDocumentProperty
	{
		//************************************************************************
		// public interface
		static PointStructureInformationalImportData()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(PointStructureInformationalImportData));
		}
		public PointStructureInformationalImportData()
		{
			DataSourceInformation = new DataSourceInformation();
		}
		public PointStructureInformationalImportData(EMDocument doc, EMPointStructureFactory.InitProperties props)
		{
			Document = doc;
			// Covers the case where props is null; otherwise it is replaced right away. With null
			// props the access mode keeps its enum default and every string stays null.
			DataSourceInformation = new DataSourceInformation();
			if (props != null)
			{
				DataSourceInformation = new DataSourceInformation(props.DataSource);
				// Only CopyTable maps to CreateCopy; every other access mode of the factory
				// becomes DirectUse.
				ExternalPropertyStoreAccessMode = (props.DataAccessMode ==
					EMPointStructureFactory.InitProperties.DataAccessModes.CopyTable ? 
					CreateSelectedPropertyStoreCopyOps.CreateCopy : CreateSelectedPropertyStoreCopyOps.DirectUse
					);
				ExternalKeyColumn = props.KeyColumnName;
				ExternalNameColumn = props.NameColumnName;
				CreateGeocoderDescription(props.Geocoder);

				// False when the geocoder is null or of any other type, because the is test fails
				// on null.
				IsLatLonGeocoded = props.Geocoder is LatLonGeocoder;
			}
		}

		//************************************************************************
		// properties
		public EMDocument Document { get; set; }
		public DataSourceInformation DataSourceInformation { get; internal set; }

		[LTPropertyRes("Datenzugriff", Order = 0)]
		[ReadOnly(true)]
		[TypeConverter(typeof(InformationalCreateSelectedPropertyStoreCopyOpsConverter))]
		public CreateSelectedPropertyStoreCopyOps ExternalPropertyStoreAccessMode { get; internal set; }

		[LTPropertyRes("Datenquelle", Order = 3)]
		[ReadOnly(true)]
		public string DataSourceCaption
		{
			get
			{
				return DataSourceInformation.GetDisplayString(Document);
			}
		}

		[LTPropertyRes("SpalteMitNummern", Order = 6)]
		[ReadOnly(true)]
		public string ExternalKeyColumn { get; internal set; }

		[LTPropertyRes("SpalteMitNamen", Order = 9)]
		[ReadOnly(true)]
		public string ExternalNameColumn { get; internal set; }

		[LTPropertyRes("Positionsdefinition", Order = 18)]
		[ReadOnly(true)]
		public string LocationPositionGeocoderDescription { get; internal set; }

		public bool IsLatLonGeocoded { get; internal set; }

		//************************************************************************
		// XmlSerializable interface
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
			ExternalPropertyStoreAccessMode = r.GetEnumValue<CreateSelectedPropertyStoreCopyOps>("ExternalPropertyStoreAccessMode");
			ExternalKeyColumn = r.GetAttribute("ExternalKeyColumn", ExternalKeyColumn);
			ExternalNameColumn = r.GetAttribute("ExternalNameColumn", ExternalNameColumn);
			LocationPositionGeocoderDescription = r.GetAttribute("LocationPositionGeocoderDescription", LocationPositionGeocoderDescription);
			// The bool argument selects a bool reading of the attribute, matching the bool that
			// WriteXml writes under the same name.
			IsLatLonGeocoded = r.GetAttribute("IsLatLonGeocoded", IsLatLonGeocoded);
			r.ReadElements();

			DataSourceInformation = (DataSourceInformation)r.Read(
				"DataSourceInformation", DataSourceInformation
				);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper r = new LTXmlWriterHelper(writer);
			r.WriteEnumValue<CreateSelectedPropertyStoreCopyOps>("ExternalPropertyStoreAccessMode", ExternalPropertyStoreAccessMode);
			r.WriteAttributeString("ExternalKeyColumn", ExternalKeyColumn);
			r.WriteAttributeString("ExternalNameColumn", ExternalNameColumn);
			r.WriteAttributeString("LocationPositionGeocoderDescription", LocationPositionGeocoderDescription);
			r.WriteAttributeString("IsLatLonGeocoded", IsLatLonGeocoded);
			r.WriteBaseClass();
			r.Write("DataSourceInformation", DataSourceInformation);
		}

		//******************************************************************
		private void CreateGeocoderDescription(BriveVik.Maps.Services.Geocoding.IGeocoderBase geocoder)
		{
			// Sets the description only for the two known geocoder types; for a null or any other
			// geocoder it keeps its previous value. A LatLonGeocoder yields the KoordinateInSpalte
			// text filled with its m_FieldLat and m_FieldLon values. A MapObjectGeocoder yields
			// the PositionInSpalte text filled with its layer caption and m_FieldKey.
			LatLonGeocoder llg = geocoder as LatLonGeocoder;
			if (llg != null)
			{
				LocationPositionGeocoderDescription = string.Format(
					PropertyPages_Resources.KoordinateInSpalte,
					llg.m_FieldLat,
					llg.m_FieldLon
					);
			}

			MapObjectGeocoder mog = geocoder as MapObjectGeocoder;
			if (mog != null)
			{
				LocationPositionGeocoderDescription = string.Format(
					PropertyPages_Resources.PositionInSpalte,
					mog.Layer.Caption,
					mog.m_FieldKey
					);
			}
		}
	} // PointStructureInformationalImportData
}
