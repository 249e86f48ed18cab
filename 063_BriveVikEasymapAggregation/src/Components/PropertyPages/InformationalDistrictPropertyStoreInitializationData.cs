/*
 * Holds a display snapshot of an external property-store definition. The full constructor copies
 * the access mode, turns each column name into its column caption through Hlp.GetColumnCaption,
 * and describes the position geocoder. Every grid property is read-only, and the weight and
 * position rows appear only for location structures. ReadXml and WriteXml store the same strings
 * as attributes plus a DataSourceInformation element, so a saved snapshot can be shown again
 * without the definition. Document is needed only to build DataSourceCaption.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms;
using BriveVik.Data.Common;
using BriveVik.Data.FormatSettings;
using BriveVik.Data.FormatSettings.TypeConverter;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.UI;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services;
using BriveVik.Services;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    internal class InformationalDistrictPropertyStoreInitializationData : IXmlSerializable, IEMDocumentProperty
    {
        static InformationalDistrictPropertyStoreInitializationData()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(InformationalDistrictPropertyStoreInitializationData));
        }

        /// <summary>
        /// Used when the object is created before ReadXml fills it. DataSourceInformation starts
        /// non-null, and that instance is what ReadXml passes to helper.Read.
        /// </summary>
        public InformationalDistrictPropertyStoreInitializationData()
        {
            DataSourceInformation = new DataSourceInformation();
        }

        public InformationalDistrictPropertyStoreInitializationData(EMDocument doc,
                                                                    ExternalPropertyStoreDef def,
                                                                    AggregationStructure.AggregationStructureTypes structureType)
        {
            Document = doc;
            StructureType = structureType;

            // Set before the null check so that a null def still leaves a non-null
            // DataSourceInformation; with a def it is replaced on the next line.
            DataSourceInformation = new DataSourceInformation();
            if (def != null)
            {
                DataSourceInformation = new DataSourceInformation(def.ExternalDataSource);

                ExternalPropertyStoreAccessMode = def.ExternalPropertyStoreAccessMode;
                // Captions are resolved here, once. A column named KEY with caption District
                // number is stored as District number; an unknown column or a null data source
                // keeps the raw name.
                ExternalKeyColumn = Hlp.GetColumnCaption(def.ExternalDataSource, def.ExternalKeyColumn);
                ExternalNameColumn = Hlp.GetColumnCaption(def.ExternalDataSource, def.ExternalNameColumn);
                ExternalFillColumn = Hlp.GetColumnCaption(def.ExternalDataSource, def.ExternalFillColumn);
                ExternalWeightColumn = Hlp.GetColumnCaption(def.ExternalDataSource, def.ExternalWeightColumn);
                // Only LatLonGeocoder and MapObjectGeocoder produce a description. Any other
                // geocoder, or null, leaves it null.
                CreateGeocoderDescription(def.LocationPositionGeocoder);
            }
        }

        public EMDocument Document { get; set; }
        public AggregationStructure.AggregationStructureTypes StructureType { get; set; }

        /// <summary>
        /// The given DataSourceInformation. From it, GetDisplayString may be called.
        /// </summary>
        public DataSourceInformation DataSourceInformation { get; internal set; }

        /// <summary>
        /// Used as the Condition for the weight-column and position rows.
        /// </summary>
        private bool ConditionOnlyStandorte => StructureType == AggregationStructure.AggregationStructureTypes.Locations;

        [LTPropertyRes("Datenzugriff", Order = 0), ReadOnly(true), TypeConverter(typeof(InformationalCreateSelectedPropertyStoreCopyOpsConverter))]
        public CreateSelectedPropertyStoreCopyOps ExternalPropertyStoreAccessMode { get; internal set; }

        [LTPropertyRes("Datenquelle", Order = 3), ReadOnly(true)]
        public string DataSourceCaption => DataSourceInformation.GetDisplayString(Document);

        [LTPropertyRes("SpalteMitNummern", Order = 6), ReadOnly(true)]
        public string ExternalKeyColumn { get; internal set; }

        [LTPropertyRes("SpalteMitNamen", Order = 9), ReadOnly(true)]
        public string ExternalNameColumn { get; internal set; }

        [LTPropertyRes("SpalteMitFarben", Order = 12), ReadOnly(true)]
        public string ExternalFillColumn { get; internal set; }

        [LTPropertyRes("SpalteMitGewichtungen", Order = 15, Condition = nameof(ConditionOnlyStandorte)), ReadOnly(true)]
        public string ExternalWeightColumn { get; internal set; }

        [LTPropertyRes("Positionsdefinition", Order = 18, Condition = nameof(ConditionOnlyStandorte)), ReadOnly(true)]
        public string LocationPositionGeocoderDescription { get; internal set; }

        /// <summary>
        /// Returning null from GetSchema is the usual IXmlSerializable practice.
        /// </summary>
        public XmlSchema GetSchema() { return null; }

        /// <summary>
        /// Attributes are read before ReadElements moves on to child content. The attribute names
        /// come from nameof, so renaming a property also renames what is read from stored XML.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Common.Xml.LTXmlReaderHelper helper = new(reader);
            ExternalPropertyStoreAccessMode = helper.GetEnumValue<CreateSelectedPropertyStoreCopyOps>(nameof(ExternalPropertyStoreAccessMode));
            ExternalKeyColumn = helper.GetAttribute(nameof(ExternalKeyColumn), ExternalKeyColumn);
            ExternalNameColumn = helper.GetAttribute(nameof(ExternalNameColumn), ExternalNameColumn);
            ExternalFillColumn = helper.GetAttribute(nameof(ExternalFillColumn), ExternalFillColumn);
            ExternalWeightColumn = helper.GetAttribute(nameof(ExternalWeightColumn), ExternalWeightColumn);
            LocationPositionGeocoderDescription = helper.GetAttribute(nameof(LocationPositionGeocoderDescription), LocationPositionGeocoderDescription);

            // Pairs with WriteBaseClass(null) in WriteXml; the order of enum, attributes,
            // base-class step and DataSourceInformation must stay the same in both methods.
            helper.ReadElements(null);
            DataSourceInformation = (DataSourceInformation)helper.Read(nameof(DataSourceInformation), DataSourceInformation);
        }

        public void WriteXml(XmlWriter writer)
        {
            Common.Xml.LTXmlWriterHelper helper = new(writer);
            helper.WriteEnumValue<CreateSelectedPropertyStoreCopyOps>(nameof(ExternalPropertyStoreAccessMode), ExternalPropertyStoreAccessMode);
            helper.WriteAttributeString(nameof(ExternalKeyColumn), ExternalKeyColumn);
            helper.WriteAttributeString(nameof(ExternalNameColumn), ExternalNameColumn);
            helper.WriteAttributeString(nameof(ExternalFillColumn), ExternalFillColumn);
            helper.WriteAttributeString(nameof(ExternalWeightColumn), ExternalWeightColumn);
            helper.WriteAttributeString(nameof(LocationPositionGeocoderDescription), LocationPositionGeocoderDescription);

            // Mirrors ReadElements(null) in ReadXml and must stay in the same position for the
            // stored XML to read back.
            helper.WriteBaseClass(null);
            helper.Write(nameof(DataSourceInformation), DataSourceInformation);
        }

        /// <summary>
        /// Formats the latitude and longitude field names, or the layer caption and key field, into
        /// a resource template for the position row.
        /// </summary>
        void CreateGeocoderDescription(IGeocoderComponent geocoder)
        {
            if (geocoder is LatLonGeocoder latlon)
                LocationPositionGeocoderDescription = string.Format(PropertyPages_Resources.KoordinateInSpalte, latlon.m_FieldLat, latlon.m_FieldLon);
            if (geocoder is MapObjectGeocoder mapObject)
                LocationPositionGeocoderDescription = string.Format(PropertyPages_Resources.PositionInSpalte, mapObject.Layer.Caption, mapObject.m_FieldKey);
        }
    }
}
