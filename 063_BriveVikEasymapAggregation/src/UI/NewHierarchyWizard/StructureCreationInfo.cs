/*
 * Holds what the hierarchy wizard collects. StructureCommonCreationInfo keeps the settings shared
 * by the whole structure: root layer, key type, target maps and joined attribute data. It also
 * keeps a list of per-level StructureCreationInfo records, with index 0 as the root level. Each
 * record holds names, reference and district data sources and the update mode. GetStructureInfo
 * grows that list on demand and raises StructureCreationInfoCreated for each entry it adds.
 * GetBaseHierarchyLevel gives the wizard its starting level. The last chosen root layer is stored
 * in and read back from the document properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;

using BriveVik.Data.Common;

using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard
{
	/// <summary>
	/// Carries the list position of a StructureCreationInfo that GetStructureInfo has just
	/// appended.
	/// </summary>
	public class StructureCreationInfoCreatedEventArgs: EventArgs
	{
		public int Index;
	}

    internal class StructureCommonCreationInfo
    {
        /// <summary>
        /// Informations for the wizard.
        /// Remember: Index=0 is always the root-level.
        /// </summary>
        public List<StructureCreationInfo> StructureCreationInfos = new List<StructureCreationInfo>();

        /// <summary>
        /// Appends fresh entries until index n exists, then returns that entry. Example: on an
        /// empty list, n = 3 adds four entries and raises the event four times, with Index 0, 1, 2
        /// and 3. An existing index returns the stored entry unchanged. A negative n skips the loop
        /// and fails in the list indexer.
        /// </summary>
        public StructureCreationInfo GetStructureInfo(int n)
        {
            while (StructureCreationInfos.Count <= n)
            {
                StructureCreationInfo info = new StructureCreationInfo();
                StructureCreationInfos.Add(info);

                // Meldung raus für jede neu angelegte Info
                if (StructureCreationInfoCreated != null)
                {
                    StructureCreationInfoCreatedEventArgs ea = new StructureCreationInfoCreatedEventArgs();
                    // Index is read after Add, so it equals the position of the entry just added.
                    ea.Index = StructureCreationInfos.Count - 1;
                    StructureCreationInfoCreated(this, ea);
                }
            }

            return StructureCreationInfos[n];
        }

        public event EventHandler<StructureCreationInfoCreatedEventArgs> StructureCreationInfoCreated;

        /// <summary>
        /// Type of the root layer
        /// </summary>
        public RootLayerTypes RootLayerType;
        
        public KeyTypes KeyType = KeyTypes.NonHierarchical;
        
        /// <summary>
		/// The structure type to be created.
		/// </summary>
        public AggregationStructure.AggregationStructureTypes StructureType;

        public bool RootKeysAreHierarchical;
        /// <summary>
        /// Stores the root-layer to copy/join records from Database.
        /// </summary>
        public IGeographicStructure RootStructure;
 
        /// <summary>
        /// In der Default evtl. vorselektiert und nachher in der DocProp abgelegt
        /// </summary>
		public const string LastRootLayerProperty = "LastRootStructure";

        public List<string> InsertIntoMaps = new List<string>();

		public bool InsertMissingRootLayers = true;

		public ILTComponent JoinSachdaten;
        public string JoinSachdatenKeyColumn;
		public bool JoinOnlyNumericSachdaten;

		/// <summary>
		/// Views were not created any longer => this field may be obsolete
		/// </summary>
		public bool CreateViews = true;

		public bool AllowMergeViews = true;
        /// <summary>
        /// JoinOnlyNumericSachdaten starts as true only when the default auto-generate column mode
        /// is NumericOnly.
        /// </summary>
        public StructureCommonCreationInfo()
        {
            BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes tmp =
            BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.DefaultAutoGenerateColumnPropertiesModes;
            JoinOnlyNumericSachdaten = tmp == BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.BasisdatenViewFactoryProperties.SachdatenProperties.AutoGenerateColumnPropertiesModes.NumericOnly;
        }

        #region Laden/Sichern
		/// <summary>
		/// Counts how many AggregationStructure links lead down from RootStructure through
		/// BaseLayer. Example: a root aggregation whose base is another aggregation built on a
		/// plain structure gives 2. A null or non-aggregation root gives 0.
		/// </summary>
		public int GetBaseHierarchyLevel()
		{
			IGeographicStructure c = RootStructure;
			int nHierLevel = 0;
			while (c is AggregationStructure)
			{
				nHierLevel++;
				c = ((AggregationStructure)c).BaseLayer;
			}
			return nHierLevel;
		}

		/// <summary>
		///  Store for next use
		/// </summary>
		public void SaveLastChoose(EMDocument document)
		{
			/// Folgende werden gesplichert
			if (RootStructure != null && document!=null)
				document.DocumentProperties[LastRootLayerProperty, string.Empty] = RootStructure.Key();
		}

		/// <summary>
		/// Returns null without a document. Otherwise it reads the same document property that
		/// SaveLastChoose writes with the root structure's key.
		/// </summary>
		public static string GetLastRootLayerName(EMDocument document)
		{
			if (document == null)
				return null;
            return document.DocumentProperties[LastRootLayerProperty, string.Empty];
		}
		#endregion
		
	}

	/// <summary>
	/// Settings for one hierarchy level. The wizard pages address it by its list index (EbenenID).
	/// </summary>
	internal class StructureCreationInfo
	{
		public string PluralEntityName;
		public string SingularEntityName;
		public string StructureName;

		public DataSource ReferenceDataSource;
		public string ReferenceFromColumn;
		public string ReferenceToColumn;
		public bool UseMehrfachzuordnung;
		public CreateSelectedRefTableCopyOps ExternalReferenceAccessMode;

		public DataSource DistrictDataDataSource;
		public string DistrictDataKeyColumn;
		public string DistrictDataNameColumn;
		public string DistrictDataFillColumn;
		public string DistrictDataWeightColumn;

		public IGeocoderComponent LocationPositionGeocoder;

		public bool DeleteEmptyDistricts;
		public bool ResetExistingDistricts;

		/// <summary>
		/// The wizard reads this in AskReference mode. It shows the extra settings for NewTable and
		/// MergeReplaceOld.
		/// </summary>
		public UpdateModes UpdateMode;
		public string UpdatedStructureName;

		public bool UseInternalReference = true;
		public int HierarchicalKeyLen = -1;
		public bool UseInternalDistrictData = true;
		public CreateSelectedPropertyStoreCopyOps ExternalPropertyStoreAccessMode = CreateSelectedPropertyStoreCopyOps.DirectUse;

		/// <summary>
		/// Sets the default names for the given hierarchy level.
		/// </summary>
		public void InitNames(int nLevel)
		{
			// The level's structure name comes from the registry-backed caption service, or from
			// its fallback.
			StructureName = StructureCaptionService.GetEntityName(EntityNameArgs.Plural, nLevel);
			// The plural entity name is the kernel that DistrictNaming extracts from the structure
			// name.
			PluralEntityName = DistrictNaming.Instance.GetKernel(StructureName);
			SingularEntityName = DistrictNaming.Instance.GetSingular(PluralEntityName);
			// When DistrictNaming finds no singular, the plural is reused so the singular name is
			// never left null.
			if (SingularEntityName == null)
				SingularEntityName = PluralEntityName;
		}
	}
}
