/*
 * Exposes read-only information about an aggregation structure's initial data to the property
 * grid. It shows the caption of the structure's data-source reference and two informational
 * initialization-data objects, one for the reference and one for the district property store, each
 * shown as a nested object. The static constructor registers the type with
 * LtPropertySpecTypeDescriptionProvider, so the category and property attributes apply when the
 * grid describes an instance.
 */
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
    public class EMAggregationStructureInitialDataSurrogate
    {
        protected EMAggregationStructureComponent m_struktur; // Validity no worse than received by constructor.

        static EMAggregationStructureInitialDataSurrogate()
        {
            // Runs once, before the first instance or static member is used, so every instance is
            // described through the provider.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMAggregationStructureInitialDataSurrogate));
        }


        /// <summary>
        /// The structure is stored as given, without a null check; the members below read it on
        /// every access instead of copying its values.
        /// </summary>
        public EMAggregationStructureInitialDataSurrogate(EMAggregationStructureComponent struktur) { m_struktur = struktur; }

        #region Zuordnungsdaten

        [CategoryRes(typeof(PropertyPages_Resources), "Zuordnungsdaten", Order = 2)]
        [LTPropertyRes("Strukturdatentabelle", Order = 10)]
        [ReadOnly(true)]
        public string InvariantReferenceTable
        {
            // Each missing link gives null, so the grid cell stays empty rather than failing: no
            // structure, a reference that is not an EMDataSourceReference, or a reference without
            // an invariant data source.
            get { if (m_struktur == null) return null;
                EMDataSourceReference referenceData = m_struktur.Reference as EMDataSourceReference;
                if (referenceData == null) return null;
                if (referenceData.InvariantDataSource == null) return null;
                return referenceData.InvariantDataSource.Caption;
            }
        }

        /// <summary>
        /// The object is fetched from the structure on each read, and there is no setter, so the
        /// grid can only show the nested object's own properties and never replace it.
        /// </summary>
        [CategoryRes(typeof(PropertyPages_Resources), "Zuordnungsdaten", Order = 2)]
        [LtNestedObject]
        public IXmlSerializable ReferenceInitializationData
        {
            get
            {
                return m_struktur.InformationalReferenceInitializationData;
            }
        }

        #endregion

        #region DistrictPropertyStore

        /// <summary>
        /// The structure is read on each access, with no null check here. The nested object's own
        /// attributes decide which of its fields appear under this category.
        /// </summary>
        [CategoryRes(typeof(PropertyPages_Resources), "Basisdaten", Order = 2)]
        [LtNestedObject]
        public IXmlSerializable DistrictPropertyStoreInitializationData
        {
            get
            {
                return m_struktur.InformationalDistrictPropertyStoreInitializationData;
            }
        }

        #endregion // DistrictPropertyStore
    }
}
