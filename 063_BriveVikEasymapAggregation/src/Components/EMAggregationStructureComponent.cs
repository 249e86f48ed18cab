/*
 * Extends the aggregation structure component with document-level behaviour: hierarchical key
 * formatting and generation, tracking of recently modified keys, persistence of extra settings in
 * XML, and zoom bounds widened by related areas. The DependentStructuresRequested,
 * NextFreeKeyRequested and ShouldInitializeNewDistrict events let outside handlers supply or
 * override results. With no handler attached, the component falls back to null or to the
 * base-class value. Overrides that receive key, reference and metadata changes feed the
 * modified-key collections while the static collection switch is on. KeyGenerator yields candidate
 * suffixes that GetNextFreeHierarchicalKey joins to an assignment prefix, and
 * StructureCreationManager records an undo entry when an item is added to its document's structure
 * manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Components.Helper;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Aggregation.Physical.SpecialSupports;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Components
{
	/// <summary>
	/// Aggregation structure component that the property-page editor and help system bind to. The
	/// help topic it reports depends on whether StructureType is Aggregate.
	/// </summary>
	[System.ComponentModel.Editor(typeof(Editors.EMAggregationStructureComponentEditor), typeof(Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	[BriveVik.Common.Help.LTHelp("Aggregatstruktur")]
	public class EMAggregationStructureComponent :
		AggregationStructureComponent,
		Common.CommandSupport.ICommandSupport,
		Common.Graphics.IIconProvider,
		IHierarchySupport,
		ILastModifiedKeysProvider,
		ILastModifiedBaseKeysProvider,
		Common.ComponentModel.IAllowDelete,
		Common.Help.ILTHelpAttributeProvider,
		Easymap.App.Factories.IEMDocumentProperty
	{
        /// <summary>
        /// The public constructor always creates the reference integrity, property store integrity
        /// and Sperrung manager helpers; the internal overload can skip them.
        /// </summary>
        public EMAggregationStructureComponent()
            : this(true) { }

		/// <summary>
		/// Command collection exposed through Commands and disposed together with the component.
		/// </summary>
		Common.CommandSupport.CommandCollection m_commands = new Common.CommandSupport.CommandCollection();

		#region Attribute


		public Easymap.App.Doc.EMDocument Document { get; set; }

		public bool CanDelete
		{
			get
			{
				// Deletion is allowed when the component is read-only or when the plugin state
				// allows district mode for a null argument.
				return ReadOnly || AggregationPluginState.AllowDistrictMode(null);
			}
		}


		#endregion


		#region dependencies

		/// <summary>
		/// Raised each time DependentStructures is read, so that a handler can fill in the
		/// structures that depend on this one.
		/// </summary>
		public event EventHandler<DependentStructuresRequestedEventArgs> DependentStructuresRequested;

		public class DependentStructuresRequestedEventArgs : EventArgs
		{
			public IEnumerable<EMAggregationStructureComponent> DependentStructures { get; set; }
		}

		/// <summary>
		/// Returns null when no handler is attached, otherwise whatever the handlers left in the
		/// event args. If several handlers are attached, the last one to assign the value wins.
		/// </summary>
		public IEnumerable<EMAggregationStructureComponent> DependentStructures
		{
			get
			{
				if (DependentStructuresRequested == null)
				{
					return null;
				}

				DependentStructuresRequestedEventArgs e = new DependentStructuresRequestedEventArgs();
				DependentStructuresRequested(this, e);
				return e.DependentStructures;
			}
		}


		#endregion

        #region Last Zuordnung Key

        /// <summary>
        /// Kept across saves: ReadXml restores it and WriteXml writes it only when it holds an
        /// IConvertible value.
        /// </summary>
        public object LastZuordnungKey
        {
            get; set;
        }

        #endregion

		#region Informationale hierarchische Gliederung

		/// <summary>
		/// Sentinel for InformationalHierarchicalKeyLen meaning the keys are not hierarchical;
		/// IsKeyHierarchisch treats any value of 0 or more as hierarchical.
		/// </summary>
		public const int NonHierarchicalKeyLen = -1;
		public const string InformationalHierarchicalKeyLenProperty = "InformationalHierarchicalKeyLen";

		/// <summary>
		/// With initBasicProperties false the three integrity and Sperrung helpers stay null, and
		/// Dispose tolerates that. ExtendedProperties is created in both cases so that WriteXml can
		/// read its Count.
		/// </summary>
		internal EMAggregationStructureComponent(bool initBasicProperties)
		{
			if (initBasicProperties)
			{
				ReferenceIntegrity = new Easymap.Aggregation.References.Integrity.EMDataSourceReferenceIntegrity(this);
				PropertyStoreIntegrity = new Easymap.Aggregation.AggregateData.Integrity.EMDataSourceBasedDistrictDataProviderIntegrity(this);
				SperrungManager = new Easymap.Aggregation.Sperrung.EMSperrungManager();
			}

			ExtendedProperties = new Common.Collections.PropertyBag();
		}

		/// <summary>
		/// Starts as non-hierarchical (-1) until it is set or read from XML.
		/// </summary>
		int m_nInformationalHierarchicalKey = NonHierarchicalKeyLen;
		bool m_bDisplayHierarchFormattedKeys = true;
		/// <summary>
		/// Keys already handed out as conflict replacements; GetNextFreeHierarchicalKey skips them
		/// in addition to the stored keys.
		/// </summary>
		List<object> m_usedKeyConflictReplacements = new List<object>();

		/// <summary>
		/// Releases the helpers the constructor may have created and clears all three events and
		/// the document, so that subscribers and the document are no longer referenced from here.
		/// The null and IDisposable checks cover components built without the basic helpers.
		/// </summary>
		public override void Dispose()
		{
			if (ReferenceIntegrity != null)
			{
				ReferenceIntegrity.Dispose();
			}

			if (PropertyStoreIntegrity is IDisposable)
			{
				((IDisposable)PropertyStoreIntegrity).Dispose();
			}

			if (SperrungManager is IDisposable)
			{
				((IDisposable)SperrungManager).Dispose();
			}

			DependentStructuresRequested = null;
			NextFreeKeyRequested = null;
			ShouldInitializeNewDistrict = null;

			this.Document = null;

			m_commands.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Passes the release request on to both modified-key collections after the base class has
		/// released its own objects.
		/// </summary>
		protected override void OnReleaseTemporaryObjects()
		{
			base.OnReleaseTemporaryObjects();

			m_lastModified.CheckReleaseTemporaryObjects();
			m_lastModifiedBaseKeys.CheckReleaseTemporaryObjects();
		}


		#endregion

		#region ReferenceSupports

		public Easymap.Aggregation.References.Integrity.EMDataSourceReferenceIntegrity ReferenceIntegrity { get; set; }

		#endregion

		#region AttributeSupports

		public Easymap.Aggregation.AggregateData.Integrity.EMDataSourceBasedDistrictDataProviderIntegrity PropertyStoreIntegrity { get; set; }

		internal EMSperrungManager SperrungManager { get; private set; }

		#endregion

		#region IIconProvider Members

		public BriveVik.Drawing.IImage GetIcon(Common.Graphics.IconProviderArgs args)
		{
			// The icon is chosen by StructureType alone.
			return IconHelper.GetIcon(args, this.StructureType);
		}

		#endregion

		#region IHelpAttributeProvider Members

		/// <summary>
		/// Without a base layer the base-class hint text is used; otherwise the resource text for
		/// the layer as a whole is returned.
		/// </summary>
		protected override string GetObjectEditHints()
		{
			if (BaseLayer == null)
			{
				return base.GetObjectEditHints();
			}

			string strDativPluralBaseLayer = DistrictNaming.Instance.GetDativPlural(BaseLayer.GetEntityName(EntityNameArgs.Plural));
			string strDativPlural = DistrictNaming.Instance.GetDativPlural(this.GetEntityName(EntityNameArgs.Plural));
			string strGenitivPlural = DistrictNaming.Instance.GetGenitivPlural(this.GetEntityName(EntityNameArgs.Plural));

			return Components_Resources.EigenschaftenDerEbeneInsgesamt;
		}

		Common.Help.LTHelpAttribute Common.Help.ILTHelpAttributeProvider.GetHelpAttribute()
		{
			if (this.StructureType == AggregationStructureTypes.Aggregate)
			{
				return new Common.Help.LTHelpAttribute("Aggregatstruktur");
			}

			return new Common.Help.LTHelpAttribute("Standortstruktur");
		}

		#endregion


		#region ExtendedProperties

		/// <summary>
		/// Die erweiterten Properties.
		/// </summary>
		public Common.Collections.PropertyBag ExtendedProperties { get; private set; }

		#endregion


		#region hierarchische Gliederung

		/// <summary>
		/// Length of the hierarchical part of the key, or NonHierarchicalKeyLen.
		/// </summary>
		public int InformationalHierarchicalKeyLen
		{
			get { return m_nInformationalHierarchicalKey; }
			set
			{
				// Assigning the current value returns early, so the key-to-index mapper is not
				// rebuilt and no change is raised.
				if (InformationalHierarchicalKeyLen == value)
				{
					return;
				}

				int nOldValue = m_nInformationalHierarchicalKey;
				m_nInformationalHierarchicalKey = value;

				// The mapper is refreshed before the change is raised, so listeners already see
				// keys mapped under the new length.
				RefreshKeyToIndexMapper();
				RaisePropertyChanged(InformationalHierarchicalKeyLenProperty, nOldValue, m_nInformationalHierarchicalKey);
			}
		}

		static int GetMinValidKeyLen(BriveVik.Data.Common.DataSource ds)
		{
			int nKeyLen = 0;

			return nKeyLen;
		}

		/// <summary>
		/// Returns 0 when the district property store is not data-source based; otherwise the value
		/// comes from GetMinValidKeyLen for the store's data source.
		/// </summary>
		public int InformationalHierarchicalMinKeyLen
		{
			get
			{
				BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider ds = DistrictPropertyStore as BriveVik.Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider;
				if (ds == null)
				{
					return 0;
				}

				return GetMinValidKeyLen(ds.DataSource);
			}
		}

		public bool IsKeyHierarchisch
		{
			get { return InformationalHierarchicalKeyLen >= 0; }
		}

		/// <summary>
		/// True as soon as one dependent structure uses hierarchical keys.
		/// </summary>
		public bool HasHierarchicalKeyDependencies
		{
			get
			{
				// When no handler is attached to DependentStructuresRequested, DependentStructures
				// returns null and no dependency is reported.
				foreach (EMAggregationStructureComponent aggStruct in this.DependentStructures ?? Enumerable.Empty<EMAggregationStructureComponent>())
				{
					if (aggStruct.IsKeyHierarchisch)
					{
						return true;
					}
				}

				return false;
			}
		}

		public bool DisplayHierarchFormattedKeys
		{
			get { return m_bDisplayHierarchFormattedKeys; }
			// Unlike InformationalHierarchicalKeyLen, this setter raises the change even when the
			// value is unchanged.
			set
			{
				bool nOldValue = m_bDisplayHierarchFormattedKeys;
				m_bDisplayHierarchFormattedKeys = value;

				RaisePropertyChanged("DisplayHierarchFormattedKeys", nOldValue, m_bDisplayHierarchFormattedKeys);
			}
		}

		public List<object> UsedKeyConflictReplacements
		{
			get { return m_usedKeyConflictReplacements; }
			set { m_usedKeyConflictReplacements = value; }
		}

		/// <summary>
		/// Left-pads the base key with zeros to nEigeneStellen characters and prefixes the
		/// assignment. Example: baseKey "7", zuordnung "12", nEigeneStellen 3 gives "12" + "00" +
		/// "7" = "12007". A base key already as long as nEigeneStellen or longer gets no padding.
		/// </summary>
		public object GetFreeHierarchicalKey(object baseKey, object zuordnung, int nEigeneStellen)
		{
			string strBaseKey = baseKey.ToString();
			int nCount = Math.Max(0, nEigeneStellen - strBaseKey.Length);

			return string.Format("{0}{1}{2}", zuordnung, new string('0', nCount), strBaseKey);
		}

		/// <summary>
		/// Tries KeyGenerator candidates in order and returns the first full key that is found
		/// neither among the stored keys nor among the conflict replacements, comparing with the
		/// general key comparer. Example with prefix "05" and two own digits: "0501" to "0599",
		/// then "0500", then "05A0" onward. Returns null when every candidate is taken.
		/// </summary>
		public object GetNextFreeHierarchicalKey(object zuordnung, int nEigeneStellen)
		{
			KeyGenerator gen = new KeyGenerator(nEigeneStellen);

			// The stored keys are copied into a list once, so that each candidate is checked
			// against the same snapshot.
			var usedKeys = DistrictPropertyStore.StoredKeys.Cast<object>().ToList();
			LTGeneralKeyComparer comparer = LTGeneralKeyComparer.Instance;

			foreach (object baseKey in gen)
			{
				object fullKey = GetFreeHierarchicalKey(baseKey, zuordnung, nEigeneStellen);

				if (!usedKeys.Contains(fullKey, comparer) && !UsedKeyConflictReplacements.Contains(fullKey, comparer))
				{
					return fullKey;
				}
			}

			return null;
		}

		#endregion


		#region NewKey

		/// <summary>
		/// Same as NextFreeKey, but NoUI is set so that handlers know they must not show any
		/// dialog. The base-class key is the default, and a handler may replace it.
		/// </summary>
		public object NextKeyProposal
		{
			get
			{
				NextFreeKeyRequestedEventArgs e = new NextFreeKeyRequestedEventArgs
				{
					IsHierarchical = this.IsKeyHierarchisch,
					NoUI = true,
					NextFreeKey = base.NextFreeKey
				};

				if (NextFreeKeyRequested != null)
				{
					NextFreeKeyRequested(this, e);
				}

				return e.NextFreeKey;
			}
		}

		/// <summary>
		/// Carried through NextFreeKeyRequested. Handlers read IsHierarchical and may overwrite
		/// NextFreeKey, which starts with the base-class proposal.
		/// </summary>
		public class NextFreeKeyRequestedEventArgs : EventArgs
		{
			public bool IsHierarchical;
			public object NextFreeKey;
			/// <summary>
			/// Falls nicht nach und nach die nächsten Schlüssel ermittelt werden, sondern alle gleich verfügbaren geordnet geliefert werden, sollte keine UI angezeigt werden
			/// </summary>
			public bool NoUI;
		}
		public event EventHandler<NextFreeKeyRequestedEventArgs> NextFreeKeyRequested;

		/// <summary>
		/// Starts with the base-class key and returns whatever the NextFreeKeyRequested handlers
		/// leave in the args. NoUI stays false here, so handlers may interact with the user.
		/// </summary>
		public override object NextFreeKey
		{
			get
			{
				NextFreeKeyRequestedEventArgs e = new NextFreeKeyRequestedEventArgs
				{
					IsHierarchical = this.IsKeyHierarchisch,
					NextFreeKey = base.NextFreeKey
				};

				if (NextFreeKeyRequested != null)
				{
					NextFreeKeyRequested(this, e);
				}

				return e.NextFreeKey;
			}
		}

		#endregion

		#region Neue Bereiche

		/// <remarks>
		/// Zweck -> Durch das löschen des Cancel-Parameters das Generieren der neuen Georeferenz unterdrücken.
		/// zb userfucus.geom (neue Teilungsebene mit Eingabe des neuen Key)
		/// => Die Georeferenz wird schon beim neuen District angelegt
		/// </remarks>
		public event System.ComponentModel.CancelEventHandler ShouldInitializeNewDistrict;

		/// <summary>
		/// Handlers of ShouldInitializeNewDistrict can set Cancel, and base initialization is then
		/// skipped for the new district; with no handler it always runs.
		/// </summary>
		protected override void InitializeNewDistrict(DistrictAddedEventArgs e)
		{
			if (ShouldInitializeNewDistrict != null)
			{
				System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
				ShouldInitializeNewDistrict(this, args);

				if (args.Cancel)
				{
					return;
				}
			}

			base.InitializeNewDistrict(e);
		}

		#endregion


		#region XML

		/// <summary>
		/// Persisted layer identifier. ReadXml falls back to the component's Name when the
		/// attribute is missing.
		/// </summary>
		internal string InternalInvariantPhysicalLayerID { get; set; }

		/// <summary>
		/// 
        /// Initialisierungsdaten, welche in einer oft nichtssagenden Form serialisiert sind
        /// um sie auf einfache Art und Weise zwischenspeichern zu können
        /// 
        /// für DataSourceBasedDistrictDataProviders wird das zb. im UI nicht ausgewertet, sondern direkt an den PropertyStore zurückgegeben
		/// </summary>
		public System.Xml.Serialization.IXmlSerializable InformationalDistrictPropertyStoreInitializationData { get; set; }
		public System.Xml.Serialization.IXmlSerializable InformationalReferenceInitializationData { get; set; }

		/// <summary>
		/// Attributes are read first, then the base-class content through ReadElements, and then
		/// the optional child elements. WriteXml writes in the same order. Each missing value falls
		/// back to the default given in the call.
		/// </summary>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			Common.Xml.LTXmlReaderHelper helper = new Common.Xml.LTXmlReaderHelper(reader);

			if (helper.PerformanceMonitor != null)
			{
				helper.PerformanceMonitor.BeginAction("ReadXml");
			}

			// The field is assigned directly, so loading neither refreshes the key mapper nor
			// raises a change.
			m_nInformationalHierarchicalKey = helper.GetAttribute("InformationalHierarchicalKey", NonHierarchicalKeyLen);

			this.InternalInvariantPhysicalLayerID = helper.GetAttribute("InternalInvariantPhysicalLayerID", this.Name);

			this.DisplayHierarchFormattedKeys = helper.GetAttribute("DisplayHierarchFormattedKeys", this.DisplayHierarchFormattedKeys);

            // Reset first so that a document without the element leaves the key null rather than
            // keeping an earlier value; the callback assigns it once the value is read.
            LastZuordnungKey = null;            
            Common.Xml.LTXmlReaderHelperDefaults.ReadDelayed<IConvertible>(helper, "LastZuordnungKey", _c => { this.LastZuordnungKey = _c; }, null);

			helper.ReadElements(base.ReadXml);

			this.InformationalDistrictPropertyStoreInitializationData = helper.Read("InformationalDistrictPropertyStoreInitializationData", this.InformationalDistrictPropertyStoreInitializationData);
			this.InformationalReferenceInitializationData = helper.Read("InformationalReferenceInitializationData", this.InformationalReferenceInitializationData);

			this.ExtendedProperties = helper.Read("ExtendedProperties", this.ExtendedProperties) as Common.Collections.PropertyBag;

			if (helper.PerformanceMonitor != null)
			{
				helper.PerformanceMonitor.EndAction("ReadXml", "Distriktebene" + (helper.PerformanceMonitor.UseAnonymousCaptions ? "" : " " + this.Caption));
			}
		}

		/// <summary>
		/// Writes the same attributes ReadXml reads, plus CurrentEntityCount taken from the base
		/// element count. The last-assignment key and the optional blocks are written only when
		/// they are set or, for ExtendedProperties, not empty.
		/// </summary>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			Common.Xml.LTXmlWriterHelper helper = new Common.Xml.LTXmlWriterHelper(writer);

			helper.WriteAttributeString("InformationalHierarchicalKey", m_nInformationalHierarchicalKey);
			helper.WriteAttributeString("CurrentEntityCount", base.Elements.Count);
			helper.WriteAttributeString("InternalInvariantPhysicalLayerID", this.InternalInvariantPhysicalLayerID);
			helper.WriteAttributeString("DisplayHierarchFormattedKeys", this.DisplayHierarchFormattedKeys);

			helper.WriteBaseClass(base.WriteXml);

			if (LastZuordnungKey is IConvertible)
			{
				helper.WriteConvertible("LastZuordnungKey", (IConvertible)LastZuordnungKey);
			}

			if (this.InformationalDistrictPropertyStoreInitializationData != null)
			{
				helper.Write("InformationalDistrictPropertyStoreInitializationData", this.InformationalDistrictPropertyStoreInitializationData);
			}
			if (this.InformationalReferenceInitializationData != null)
			{
				helper.Write("InformationalReferenceInitializationData", this.InformationalReferenceInitializationData);
			}
			if (this.ExtendedProperties.Count > 0)
			{
				helper.Write("ExtendedProperties", this.ExtendedProperties);
			}
		}
		#endregion


		public Common.CommandSupport.CommandCollection Commands
		{
			get { return m_commands; }
		}

		/// <summary>
		/// Each layer element of this structure is created as an EMAggregationStructureElement
		/// bound to this component.
		/// </summary>
		protected internal override ILayerElement CreateElement(object key)
		{
			return new Easymap.Aggregation.Components.Elements.EMAggregationStructureElement(this, key);
		}

		protected override AggregationStructureDataSource CreateAggreationStructureDataSource()
		{
			// Columns are generated right after creation, so the list is usable without further
			// setup.
			EMAggregationStructureDataSource list = new EMAggregationStructureDataSource(this);
			list.AutoGenerateColumns();

			return list;
		}

		protected override void OnCreatedList(AggregationStructureDataSource list)
		{
			base.OnCreatedList(list);
		}

		#region IHierarchySupport

		/// <summary>
		/// Hierarchisches Glied
		/// </summary>
		public IHierarchySupport HierarchieSupport { get; set; }

		/// <remarks>
		/// Das hierarchische Glied liefert auch die Wurzelknoten der vorherigen Struktur
		/// </remarks>
		public HierarchicalRootNodeCollection GetRoots()
		{
			// Without a hierarchy link an empty root collection is returned instead of null.
			if (this.HierarchieSupport != null)
			{
				return HierarchieSupport.GetRoots();
			}

			return new HierarchicalRootNodeCollection();
		}

		#endregion

		#region protected internal override void OnAfterSetReference(EventArgs e)


		/// <summary>
		/// Records both the new and the old key, since both districts change when a reference
		/// moves. Base keys are recorded only when the base layer is not itself an aggregation
		/// structure.
		/// </summary>
		protected override void OnAfterSetReference(ChangeReferenceEventArgs e)
		{
			base.OnAfterSetReference(e);

			if (!CollectLastModifiedKeys)
			{
				return;
			}

			m_lastModified.Add(e.NewKey);
			m_lastModified.Add(e.OldKey);

			if (LastModifiedBaseKeysAvailable)
			{
				m_lastModifiedBaseKeys.Add(e.OldBaseKey);
				m_lastModifiedBaseKeys.Add(e.NewBaseKey);
			}
		}


		#endregion


		#region protected internal override void OnRelayedInnerStructureChange(Collections.Generic.IEnumerable<object> changedAggregates)

		/// <summary>
		/// A null list is ignored; otherwise every changed aggregate is added while collection is
		/// on.
		/// </summary>
		protected override void OnRelayedInnerStructureChange(IEnumerable<object> changedAggregates)
		{
			if (changedAggregates != null && CollectLastModifiedKeys)
			{
				m_lastModified.AddRange(changedAggregates);
			}
		}
		#endregion


		protected override void OnDistrictKeyChanged(DistrictKeyChangeEventArgs e)
		{
			base.OnDistrictKeyChanged(e);

			if (CollectLastModifiedKeys)
			{
				m_lastModified.Add(e.NewKey);		// auch den neuen Schlüssel hinzufügen
			}
		}

		/// <summary>
		/// Metadata changes mark the affected key as modified while collection is on.
		/// </summary>
		protected override void OnMetadataChanged(MetadataChangedEventArgs e)
		{
			base.OnMetadataChanged(e);

			if (CollectLastModifiedKeys)
			{
				m_lastModified.Add(e.Key);
			}
		}

		/// <summary>
		/// The context is used only when it is a GeographicArea. If the extended bounds come out
		/// empty, the base-class bounds are used instead.
		/// </summary>
		protected override RectangleF GetAreaZoomToBounds(object key, object context)
		{
			GeographicArea ga = context as GeographicArea;
			RectangleF ret = GetExtendedAreaBounds(key, ga);

			if (!ret.IsEmpty)
			{
				return ret;
			}

			return base.GetAreaZoomToBounds(key, context);
		}


		#region ILastModifiedKeysProvider

		/// <summary>
		/// Keys touched since the last clear; filled by the overrides above and emptied by
		/// ClearLastModifiedKeys.
		/// </summary>
		ModifiedKeysCollection m_lastModified = new ModifiedKeysCollection();

		public ModifiedKeysCollection LastModifiedKeys
		{
			get { return m_lastModified; }
		}

		public void ClearLastModifiedKeys()
		{
			m_lastModified.Clear();
		}

		/// <summary>
		/// Static nesting counter shared by all instances. Collection is on while the counter is 0
		/// or below, so every StopCollectLastModifiedKeys call needs a matching
		/// StartCollectLastModifiedKeys call. Example: two stops and one start leave it at 1, and
		/// collection stays off.
		/// </summary>
		static int s_collectLastModifiedKeysStopped;

		public static bool CollectLastModifiedKeys
		{
			get { return s_collectLastModifiedKeysStopped <= 0; }
		}

		public static void StopCollectLastModifiedKeys()
		{
			s_collectLastModifiedKeysStopped += 1;
		}

		public static void StartCollectLastModifiedKeys()
		{
			s_collectLastModifiedKeysStopped -= 1;
		}

		#endregion


		#region ILastModifiedBaseKeysProvider

		ModifiedKeysCollection m_lastModifiedBaseKeys = new ModifiedKeysCollection();

		public ModifiedKeysCollection LastModifiedBaseKeys
		{
			get { return m_lastModifiedBaseKeys; }
		}

		/// <summary>
		/// Base keys are tracked only when the base layer is not an AggregationStructure.
		/// </summary>
		public bool LastModifiedBaseKeysAvailable
		{
			get
			{
				return !(BaseLayer is AggregationStructure);
			}
		}

		public void ClearLastModifiedBaseKeys()
		{
			m_lastModifiedBaseKeys.Clear();
		}

		#endregion

		/// <remarks>
		/// Bounds eines Bereiches <paramref name="key"/> mit Erweiterung um alle Bereiche, die sich zu diesem in Beziehung (Backreference) befinden 
		/// 
		/// Unbedingt erforderlich, z.B. für Wahlkreise
		/// </remarks>
		RectangleF GetExtendedAreaBounds(object key, GeographicArea ga)
		{
			// Starts from the area's own bounds; an empty result or a missing geographic area ends
			// the search there.
			RectangleF rectangleStrukturDist = GetAreaBounds(key);

			if (rectangleStrukturDist.IsEmpty || ga == null)
			{
				return rectangleStrukturDist;
			}

			// Selects layers in the area whose structure is of Normal type and is built on this
			// component as its base layer, that is, structures whose areas refer back to these
			// keys.
			IEnumerable<GeographicLayer> geographicLayer = GeographicLayerHelper.GetGeographicLayers(ga, _ast => _ast.StructureType == AggregationStructureTypes.Normal && _ast.BaseLayer == this);

			foreach (GeographicLayer gl in geographicLayer)
			{
				if (gl.EffectiveVisible == false)
				{
					continue;
				}

				AggregationStructure ast = (gl.LogicalLayer as AggregationBaseLayer)?.Structure;
				if (ast == null)
				{
					continue;
				}

				// Keys of the child structure that belong to the given area; each visible, placed
				// child element adds its bounds.
				IEnumerable backRefObjects = ast.Reference.BelongsTo(key);

				foreach (object item in backRefObjects)
				{
					BriveVik.WindowlessComponents.WindowlessComponent childElement = gl.GetChildByKey(item);
					if (childElement == null || childElement.Location.IsEmpty() || childElement.Visible == false)
					{
						continue;
					}

					RectangleF rect = childElement.Location.Bounds;
					// Child bounds are first brought into the area's coordinates through the layer
					// transform, then reprojected when the two projections differ, and then
					// inserted into the result rectangle.
					if (gl.Transform.IsIdentity == false)
					{
						rect = rect.TransformRect(gl.Transform);
					}

					if (ga.ProjectionSettings != null && ast.ProjectionSettings != null && ProjectionComparer.Instance.Equals(ga.ProjectionSettings, ast.ProjectionSettings) == false)
					{
						BriveVik.Projection.Projection projection = ProjectionCache.Instance.Get(ga.ProjectionSettings, ast.ProjectionSettings);
						rect = projection.TransformBounds(rect);
					}

					rectangleStrukturDist.Insert(rect);
				}
			}

			return rectangleStrukturDist;
		}
	}

	#region EMAggregatStructureDataSource

	/// <summary>
	/// List view of an EMAggregationStructureComponent whose Document is always taken from the
	/// owning structure.
	/// </summary>
	public class EMAggregationStructureDataSource : AggregationStructureDataSource, Easymap.App.Factories.IEMDocumentProperty
	{
		public EMAggregationStructureDataSource(EMAggregationStructureComponent ast)
			: base(ast)
		{ }

		public Easymap.App.Doc.EMDocument Document
		{
			get
			{
				return ((EMAggregationStructureComponent)base.Struktur).Document;
			}
			set
			{
				// The document belongs to the structure, so assigning it through the list throws
				// NotSupportedException.
				throw new NotSupportedException("150814062012: Darf nicht aufgerufen werden");
			}
		}
	}

	#endregion

	#region KeyGenerator

	/// <summary>
	/// Enumerates fixed-width key suffixes of nStellen characters: first the decimal values, then
	/// base-36 values whose first character is a letter.
	/// </summary>
	internal class KeyGenerator : IEnumerable
	{
		int m_nStellen;

		public KeyGenerator(int nStellen)
		{
			m_nStellen = nStellen;
		}

		public IEnumerator GetEnumerator()
		{
			KeyGeneratorEnumerator gen = new KeyGeneratorEnumerator();
			gen.nStellen = m_nStellen;

			return gen;
		}

		class KeyGeneratorEnumerator : IEnumerator
		{
			/// <summary>
			/// Maps 0 to 9 to the digits and 10 and above to letters from 'A' on; values above
			/// MaxChar throw ArgumentException.
			/// </summary>
			static char GetChar(int n)
			{
				if (n > MaxChar)
				{
					throw new ArgumentException();
				}

				if (n < 10)
				{
					return Encoding.ASCII.GetChars(new byte[] { (byte)('0' + n) })[0];
				}
				else
				{
					return Encoding.ASCII.GetChars(new byte[] { (byte)('A' + (n - 10)) })[0];
				}
			}

			/// <summary>
			/// Writes n as exactly nStellen base-36 characters, most significant first. Example: n
			/// 360 with nStellen 2 gives multiplier 36, so 360/36 = 10 gives 'A', the remainder 0
			/// gives '0', and the result is "A0".
			/// </summary>
			static string ToBase36(int n, int nStellen)
			{
				int multiplier = (int)Math.Pow(36, nStellen - 1);
				StringBuilder result = new StringBuilder();

				while (multiplier > 0)
				{
					int idx = n / multiplier;
					result.Append(GetChar(idx));
					n -= idx * multiplier;
					multiplier /= 36;
				}

				return result.ToString();
			}

			static int MaxChar = 36;		// Codiert von A-Z sowie '0' bis '9'

			#region  IEnumerator Members

			public int nStellen = 1;

			/// <summary>
			/// Example with nStellen 2: counts 0 to 98 give "01" to "99", count 99 gives "00", and
			/// from count 100 on the offset starts at 10*36 = 360, giving "A0". The last count,
			/// 1035, gives offset 1295 and "ZZ".
			/// </summary>
			public object Current
			{
				get
				{
					int nMaxValue = (int)Math.Pow(10, nStellen);

					if (nCnt < nMaxValue - 1)
					{
						return Fill(nCnt + 1);
					}

					if (nCnt == nMaxValue - 1)
					{
						return Fill(0);
					}

					int offset = (nCnt - nMaxValue) + (10 * (int)Math.Pow(36, nStellen - 1));

					return ToBase36(offset, nStellen);
				}
			}

			/// <summary>
			/// Starts at -1 so that the first MoveNext moves to count 0.
			/// </summary>
			int nCnt = -1;

			/// <summary>
			/// Pads to nStellen with leading zeros; longer values come back unchanged.
			/// </summary>
			private string Fill(int n)
			{
				string strValue = n.ToString();

				if (strValue.Length >= nStellen)
				{
					return strValue;
				}

				return strValue.PadLeft(nStellen, '0');
			}

			public bool MoveNext()
			{
				nCnt++;

				// The enumerator yields the 10^nStellen decimal keys followed by the base-36 keys
				// whose leading digit is 'A' to 'Z'.
				return nCnt < Math.Pow(10, nStellen) + (MaxChar - 10) * Math.Pow(MaxChar, nStellen - 1);
			}

			/// <summary>
			/// Sets the counter to 0, not to its starting value of -1.
			/// </summary>
			public void Reset()
			{
				nCnt = 0;
			}

			#endregion
		}
	}

	#endregion

	internal static class GeographicLayerHelper
	{
		/// <summary>
		/// Returns the first geographic layer in the document whose logical layer is the given
		/// aggregation layer, or null when there is none.
		/// </summary>
		public static BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer GetGeographicLayer(Easymap.App.Doc.EMDocument doc, AggregationBaseLayer abl)
		{
			BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer ret = doc.NodeManager.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(false).Where(_gl => _gl.LogicalLayer == abl).FirstOrDefault();

			return ret;
		}

		/// <summary>
		/// Lazily yields the area's geographic layers that are backed by an aggregation layer whose
		/// structure passes the selector; a null selector accepts every such layer.
		/// </summary>
		public static IEnumerable<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer> GetGeographicLayers(BriveVik.WindowlessComponents.Special.Predefined.GeographicArea ga, Predicate<AggregationStructure> selector)
		{
			foreach (BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer gl in ga.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer>(false))
			{
				AggregationBaseLayer aggLayer = gl.LogicalLayer as AggregationBaseLayer;
				if (aggLayer == null)
				{
					continue;
				}
				
				if (selector == null || selector(aggLayer.Structure))
				{
					yield return gl;
				}
			}
		}
	}


	#region class StructureCreationManager

	/// <summary>
	/// Links to one document at a time and adds a create-undo entry each time an item is added to
	/// that document's aggregation structure manager.
	/// </summary>
	public class StructureCreationManager : IDisposable
	{
		Easymap.App.Doc.EMDocument m_doc;

		public Easymap.App.Doc.EMDocument Document
		{
			get { return m_doc; }
			// Detaching from the old document before attaching to the new one keeps exactly one
			// subscription, even when the same document is assigned again.
			set
			{ 
				DetachDoc();
				m_doc = value;
				AttachDoc();
			}
		}

		void AttachDoc()
		{
			if (Document == null)
			{
				return;
			}

			Document.AggregationStructureManager.Items.ItemAdded += Items_ItemAdded;
		}

		void DetachDoc()
		{
			if (Document == null)
			{
				return;
			}

			Document.AggregationStructureManager.Items.ItemAdded -= Items_ItemAdded;
		}

		/// <summary>
		/// Senders that are not ILTComponent are ignored; for the others an undo entry for their
		/// creation is recorded against the document's structure manager.
		/// </summary>
		void Items_ItemAdded(object sender, ItemAddedEventArgs e)
		{
			Common.ComponentModel.ILTComponent lt = sender as Common.ComponentModel.ILTComponent;
			if (lt == null) return;

			Easymap.App.Doc.DocumentHelper.AddCreateUndo(Document, lt, Document.GetAggregationStructureManager());
		}

		#region IDisposable Members

		/// <summary>
		/// Clearing Document goes through the setter, which unsubscribes from the current document.
		/// </summary>
		public void Dispose()
		{
			Document = null;
		}

		#endregion
	}

	#endregion
}
