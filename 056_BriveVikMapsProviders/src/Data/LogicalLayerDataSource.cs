/*
 * Presents the elements of a geographic structure as the rows of a data source. Its columns come
 * from the property descriptors of the first element, or of the layer's declared element type when
 * the layer is empty. Assigning LogicalLayer subscribes to the layer's child-property and
 * physical-map events. Child property changes become ItemChanged notifications unless this
 * object's own batch update is running, and a physical map change resets the source. Each column
 * is built by CreateColumn, which can swap the type converter, and then adjusted by
 * OnAutoGeneratedColumn for visibility, hiding and width. Rows can be edited but not added or
 * removed, and CreateFor can hand out one cached instance per structure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.PropertyGrid.Diagnostics;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.FormatSettings;
using BriveVik.Maps.Providers.Data.Indices;
using BriveVik.Maps.Providers.SpecialSupports;


namespace BriveVik.Maps.Providers.Data
{
	/// <summary>
	/// A List of a Logical Layer
	/// </summary>
	public class LogicalLayerDataSource : DataSourceBase, IBatchUpdate, IServiceProvider, BriveVik.Common.ComponentModel.IServiceProviderSite
	{
		#region static fields
		/// <summary>
		/// Cache used by CreateFor when bSingleton is true, keyed by structure; the shown code only
		/// ever adds entries to it.
		/// </summary>
		private static Dictionary<IGeographicStructure, IList> s_createdLists = new Dictionary<IGeographicStructure, IList>();
		#endregion static fields

		#region private fields
		protected IGeographicStructure m_LogicalLayer;
		/// <summary>
		/// Reentrancy guards: each is nonzero only while a begin or end call is being forwarded to
		/// the layer, so a nested call back into InternalBegin/EndDataBatchUpdate returns at once.
		/// </summary>
		private int _inBeginDataBatchUpdate = 0;
		private int _inEndDataBatchUpdate = 0;
		/// <summary>
		/// While nonzero, pmb_PhysicalMapChanged skips OnPhysicalMapChanged, so no reset happens.
		/// </summary>
		protected int m_nIgnorePhysicalMapChanged = 0;
		private const float NoScaling = 1.0f;
		/// <summary>
		/// Counter for this object's own IBatchUpdate; while above zero child property changes are
		/// dropped, and dropping back to zero fires one list reset.
		/// </summary>
		private int m_BatchUpdate;
		#endregion private fields

		#region ctors
		public LogicalLayerDataSource()
			: this((IGeographicStructure)null)
		{
		}

		public LogicalLayerDataSource(IGeographicStructure layer, bool appendToStringColumn) : base()
		{
			// Must be set before LogicalLayer, because assigning the layer runs PatchColumns,
			// which reads this flag.
			this.ConvertObjectColumnsToString = true;
			this.LogicalLayer = layer;
			this.ReadOnly = false;
			this.AppendToStringColumn = appendToStringColumn;
		}

		public LogicalLayerDataSource(IGeographicStructure layer)
			: this(layer, false)
		{
		}
		#endregion ctors

		#region properties
		public IGeographicStructure LogicalLayer  // for example K5Layer like PackOutlines
		{
			get
			{
				return m_LogicalLayer;
			}
			// A layer can be assigned only once; a second assignment throws. A swap during a batch
			// update throws only when debug features are on; otherwise it is reported and the
			// assignment goes ahead.
			set
			{
				if (m_LogicalLayer != null)
				{
					throw new InvalidOperationException("060620131752: m_LogicalLayer!=null");  // abschießen des alten layers nie gemacht
				}

				if (value == null)
				{
					this.UseLogicalLayer(null); // klassisch, um einen C# compiler verwirrung zu durchbrechen.
					return;
				}

				if (this.BatchUpdateRunning)
				{
					var ex = new InvalidOperationException("060620131753: LogicalLayer wird ausgetauscht, während Batch-Update läuft.");
					if (GlobalConfig.DebugFeatures)
					{
						throw ex;
					}
					TraceHelper.TraceAndReportError(ex, true, true);
				}

				// The field is set before UseLogicalLayer runs, so its first detach step removes
				// handlers that were never added, which has no effect, and it then subscribes to
				// this same layer.
				m_LogicalLayer = value;
				{
					UseLogicalLayer(m_LogicalLayer);// revisit: wirklich?
				}
				Caption = m_LogicalLayer.ToString();
			}
		}

		/// <summary>
		/// Removes columns that no longer have a matching descriptor, except calculated and
		/// infrastructure columns, then adds a column for each descriptor that has none; matching
		/// columns are kept as they are.
		/// </summary>
		public virtual void SyncColumns()
		{
			if (LogicalLayer == null) { return; }
			// entfernt?
			PropertyDescriptorCollection ipds = InternalPropertyDescriptors;
			// ToArray takes a snapshot because Remove changes the collection being enumerated.
			foreach (Column c in this.Columns.ToArray())
			{
				PropertyDescriptor pd = ipds[c.Name];
				// nicht erkannte Spalten entfernen, wenn es keine virtuellen oder fehlerbehafteten Spalten sind.
				if (!c.IsCalculated && !c.IsInfrastructureColumn && pd == null)
				{
					this.Columns.Remove(c);
				}
			}

			// hinzugekommen?
			foreach (PropertyDescriptor pd in this.InternalPropertyDescriptors)
			{
				if (!this.Columns.Contains(pd.Name))
				{
					Column newCol = this.CreateColumn(pd);
					this.OnAutoGeneratedColumn(newCol, pd);
					this.Columns.Add(newCol);
				}
			}
		}
		#endregion properties

		#region base class overrides
		public override IEnumerable<object> InnerDataSources
		{
			get
			{
				// No inner sources; rows are read directly from the layer through InternalRow.
				yield break;
			}
		}

		protected internal override Boolean HasIdentity
		{
			get
			{
				return true;
			}
		}

		public override Boolean IsRootIdentity
		{
			get
			{
				return true;
			}
		}

		public override FilterRow CreateFilterRow()
		{
            // A FilterRow supplied as a service takes precedence over the base implementation.
            FilterRow r = this.GetService<FilterRow>();
			if (r != null)
			{
				return r;
			}
			return base.CreateFilterRow();
		}
		#endregion base class overrides

		#region property overrides
		// eine Dummy-Spalte
		public String KeyColumnName
		{
			// Fixed name used by PrimaryKey and Find; OnAutoGeneratedColumn also converts a column
			// with this name to a string column.
			get
			{
				return "Key";
			}
		}
		#endregion property overrides

		#region Changed Handler
		/// <summary>
		/// A geometry property fires ItemChanged without a descriptor, and any property that has a
		/// column fires ItemChanged with that column's descriptor. A geometry property that also
		/// has a column therefore raises both events.
		/// </summary>
		void m_ll_ChildComponentPropertyChanged(object child, string property, object oldVal, object newVal)
		{
			if (this.m_BatchUpdate > 0) { return; }
			if (!(child is ILayerElement)) { return; }
			Int32 idx = this.IndexOf(child);
			if (this.IsGeometryChange(property))
			{
				this.FireListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, idx));
			}

			PropertyDescriptor pd = GetPropertyDescriptor(property);

			if (pd != null)
			{
				this.FireListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, idx, pd));
			}
		}

		protected virtual PropertyDescriptor GetPropertyDescriptor(String property)
		{
			Column c;

			// Looks the property up by column name, so a property without a column gives null and
			// raises no descriptor-specific event.
			c = this.Columns[property];

			if (c == null) { return null; }
			return c.PropertyDescriptor;
		}

		protected virtual Boolean IsGeometryChange(String property)
		{
			// Only these two property names count as geometry changes.
			return (property == "RepresentativePoint" || property == "ParentPlacement");
		}
		#endregion Changed Handler

		#region DataSource-Events
		protected override void OnInnerListChanged(object sender, ListChangedEventArgs e)
		{
			if (this.EventsDisabled) { return; }

			// Begin and End are paired in try/finally so the End call always runs.
			this.BeginListChanged(e);
			try
			{
				// wenig Sinn im Moment ...
			}
			finally
			{
				this.EndListChanged(e);
			}
		}

		protected override void OnInnerListExtendedChanged(object sender, ExtendedListChangedEventArgs e)
		{
			if (this.EventsDisabled) { return; }

			this.BeginExtendedListChanged(e);
			try
			{
				// nix im Moment ...
			}
			finally
			{
				this.EndExtendedListChanged(e);
			}
		}

		protected override void OnInnerListRowAdded(Object sender, Int32 innerIndex, Int32 outerIndex)
		{
			// Any inner row addition invalidates everything rather than updating incrementally.
			this.InvalidateAll();
		}

		protected override void RequeryInnerList() { }   // no use
		#endregion DataSource-Events

		#region IBatchUpdateInterface
		protected override void InternalBeginDataBatchUpdate()
		{
			if (this._inBeginDataBatchUpdate > 0) { return; }
			// The BeginDataTransfer event is raised before the layer's batch begins, and
			// InternalEndDataBatchUpdate raises EndDataTransfer after the layer's batch ends, so
			// the notifications bracket the layer's batch.
			this.OnBeginDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.BeginDataTransfer));
			IBatchUpdate b = this.LogicalLayer as IBatchUpdate;
			if (b != null)
			{
				this._inBeginDataBatchUpdate++;
				try
				{
					b.BeginBatchUpdate();
				}
				finally
				{
					this._inBeginDataBatchUpdate--;
				}
			}
		}

		protected override void InternalEndDataBatchUpdate()
		{
			if (this._inEndDataBatchUpdate > 0) { return; }
			IBatchUpdate b = this.LogicalLayer as IBatchUpdate;
			if (b != null)
			{
				this._inEndDataBatchUpdate++;
				try
				{
					b.EndBatchUpdate();
				}
				finally
				{
					this._inEndDataBatchUpdate--;
				}
			}
			this.OnEndDataBatchUpdate(this, new ExtendedListChangedEventArgs(ExtendedListChangedType.EndDataTransfer));
		}
        #endregion IBatchUpdateInterface

        #region Spezial-Index-Interface
        public override void AddIndex(PropertyDescriptor property, Type indexType)
        {
            // The helper handles spatial index requests using the factory, which builds an index
            // over this source for the property; when it returns false, the base index handling is
            // used.
            if (!SpatialIndexHelper.HandleAddSpatialIndex(this.Index, property, indexType, 
                () => new SpatialIndex(new LogicalLayerSpatialIndex(property.Name, this))))
            {
                base.AddIndex(property, indexType);
            }
        }

        public override Boolean SupportsIndex(PropertyDescriptor property, Type indexType)
        {
            // Spatial indices are reported as supported for every property.
            if (indexType == typeof(SpatialIndex)) { return true; }
            return base.SupportsIndex(property, indexType);
        }

		#endregion Spezial-Index-Interface

		#region events

		/// <summary>
		/// Detaches both handlers from the current layer, then attaches to ll and patches columns.
		/// Passing null only detaches, which is how Dispose releases the layer.
		/// </summary>
		protected void UseLogicalLayer(IGeographicStructure ll)
		{
            IPhysicalMapBound pmb = m_LogicalLayer as IPhysicalMapBound;
			if (pmb != null)
			{
				pmb.PhysicalMapChanged -= this.pmb_PhysicalMapChanged;
			}

			if (m_LogicalLayer != null)
			{
                ILogicalLayer iLogicalLayer = m_LogicalLayer as ILogicalLayer;
				if (iLogicalLayer != null) { iLogicalLayer.ChildComponentPropertyChanged -= this.m_ll_ChildComponentPropertyChanged; }
				m_LogicalLayer = null;
			}

			m_LogicalLayer = ll;
			if (m_LogicalLayer == null) { return; }
			{

                ILogicalLayer iLogicalLayer = m_LogicalLayer as ILogicalLayer;
				if (iLogicalLayer != null)
				{
					iLogicalLayer.ChildComponentPropertyChanged += this.m_ll_ChildComponentPropertyChanged;
				}

				// Runs after subscribing to child changes and before subscribing to map changes;
				// it only sets ConvertToDataType flags on columns that already exist.
				this.PatchColumns();

				pmb = m_LogicalLayer as IPhysicalMapBound;
				if (pmb != null)
				{
					pmb.PhysicalMapChanged += this.pmb_PhysicalMapChanged;
				}
			}
		}

		protected virtual void OnPhysicalMapChanged()
		{
			// By default a physical map change resets the whole source.
			this.Reset();
		}

		private void pmb_PhysicalMapChanged(object sender, EventArgs e)
		{
			if (this.m_nIgnorePhysicalMapChanged == 0)
			{
				this.OnPhysicalMapChanged();
			}
		}
		#endregion events

        public override Type RowType
        {
            get { return typeof(ILayerElement); }
        }

        public bool AppendToStringColumn { get; set; }
		public bool ConvertObjectColumnsToString { get; set; }  // revisit: es wäre hübscher, wenn dies nicht hier stehen würde, sondern irgendwo im Designer ...

        /// <summary>
        /// Turns a non-string column into a string column that converts to the data type. The
        /// original converter is captured before DataType changes and is put back only when the
        /// column HasSettings and that converter can convert from string.
        /// </summary>
        protected void AdaptObjectColumn(Column ckey)
        {
            if (!this.ConvertObjectColumnsToString) { return; }
            if (ckey.DataType == typeof(string)) { return; }
            TypeConverter innerTypeConverter = ckey.TypeConverter;
            ckey.DataType = typeof(string);
            ckey.ConvertToDataType = true;
            if (ckey.HasSettings && innerTypeConverter.CanConvertFrom(typeof(string)))
            {
                ckey.TypeConverter = innerTypeConverter;
            }
        }

		private void PatchColumns()
		{
			if (m_LogicalLayer == null) { return; }
			foreach (Column c in Columns)
			{
				// True only for a string column whose base property is not a string. For example,
				// an int property shown as a string column gets true, while a string property gets
				// false. A column with no descriptor also gets true, since the null type differs
				// from string.
				c.ConvertToDataType = ConvertObjectColumnsToString && c.DataType == typeof(string)
					&& c.PropertyDescriptor?.GetBasePropertyDescriptor(null)?.PropertyType != typeof(string);
			}
		}

		private static bool IsSystemTypeConverter(TypeConverter c)
		{
			// Counts a converter from a global-assembly-cache assembly as a system converter; a
			// null converter gives false.
			return c?.GetType()?.Assembly?.GlobalAssemblyCache ?? false;
		}

		/// <summary>
		/// Returns null unchanged. Kilometre converters are mapped by TypeConverterReplacement, and
		/// a remaining system converter is replaced by the default format setting for dataType; for
		/// example, an int property's system converter becomes the format setting for int, which is
		/// asserted non-null.
		/// </summary>
		protected virtual TypeConverter ReplaceTypeConverter(TypeConverter innerTypeConverter, Type dataType)
		{
			if (innerTypeConverter == null) { return innerTypeConverter; }

			innerTypeConverter = TypeConverterReplacement.ElementConverterToDataColumnConverter(innerTypeConverter);

			if (IsSystemTypeConverter(innerTypeConverter))
			{
				// Der Standardfall - falls kein innerTypeConverter angegeben ist:
				// holen wir uns den eine Format Settings Instance/Verdrahtung für den konkreten Typ.
				innerTypeConverter = FormatSettingsProvider.Current.GetDefaultFormatSetting(dataType) as TypeConverter;
				TraceHelper.Assert(innerTypeConverter != null);
			}
			return innerTypeConverter;
		}

		public static bool HideColumn(PropertyDescriptor pd)
		{
			// Hidden as soon as any BrowsableAttribute says false.
			foreach (object a in pd.Attributes)
			{
				if (a is BrowsableAttribute ba && !ba.Browsable)
				{
					return true;
				}
			}
			return false;
		}

		protected virtual Column CreateColumn(PropertyDescriptor propertyDescriptor)
		{
			TypeConverter innerTypeConverter = this.ReplaceTypeConverter(propertyDescriptor.Converter, propertyDescriptor.PropertyType);

			// The descriptor is wrapped only when the converter changed, so the column reads the
			// replacement through its descriptor.
			if (innerTypeConverter != propertyDescriptor.Converter)
			{
				propertyDescriptor = ModifiedPropertyDescriptor.Create(propertyDescriptor, new PropertyDescriptorModifications()
				{
					Converter = innerTypeConverter,
				});
			}
            Column c = new Column(propertyDescriptor);
			return c;
		}

		protected virtual void OnAutoGeneratedColumn(Column c, PropertyDescriptor pd)
		{

            // The key column is adapted here so a subclass override of CreateColumn cannot skip
            // it.
            if (c.Name == this.KeyColumnName)
            {  // dies machen wir unabhängig vom Overload
                this.AdaptObjectColumn(c);
            }
			// Not initially visible means Visible is false; non-browsable means Hidden, which is a
			// separate flag.
			if (!InitialTableVisibilityAttribute.IsInitialVisibleInTable(pd)) { c.Visible = false; }
			if (HideColumn(pd)) { c.Hidden = true; }
            // CreateColumn is expected to have replaced every system converter by this point.
            TraceHelper.Assert(!IsSystemTypeConverter(c.TypeConverter));
            var prefWidth = PreferredTableColumnDisplayWidth.GetPreferredTableColumnDisplayWidth(pd);
            // The preferred width applies at scale 1.0 and only when no width has been set yet.
            if (prefWidth > 0 && c.GetDisplayWidth(NoScaling, -1) <= 0) // respektiert bereits gesetzte Breiten
            {
                c.SetDisplayWidth(NoScaling, prefWidth);
            }
        }

		/// <summary>
		/// Adds one column per descriptor passing condition, where null means all. It does not
		/// check for existing columns: AutoGenerateColumns clears them first, and
		/// AutoGenerateAdditionalColumn checks before calling.
		/// </summary>
		private void AddColumnsFromPropertyDescriptors(Predicate<PropertyDescriptor> condition)
		{
			// revisit: aus meiner Sicht sollten bestehende Columns erhalten bleiben, bloß neue/verschwundene hinzugefügt werden
			// es ist aber auch kein Problem, solange das den Designer gerettet hat und die Columns im Designer erzeugt werden.

			foreach (PropertyDescriptor pd in this.InternalPropertyDescriptors)
			{
				if (condition == null || condition(pd))
				{
					Column newCol = this.CreateColumn(pd);
					this.OnAutoGeneratedColumn(newCol, pd);
					this.Columns.Add(newCol);
                    TraceHelper.Assert(pd.IsReadOnly == newCol.PropertyDescriptor.IsReadOnly);
				}
			}
		}

		#region save/load ExtendedProperties. Daten waren bis 20180802 flüchtig. Nun versuchen wir einen modus, der das kann.
		private Dictionary<string, PropertyBag> SaveExtendedProperties()
		{
			// Clones each column's non-empty ExtendedProperties keyed by column name, so they
			// survive columns being regenerated.
			Dictionary<string, PropertyBag> savedProps = new Dictionary<string, PropertyBag>();
			foreach (Column c in this.Columns)
			{
				if (c.ExtendedProperties != null && c.ExtendedProperties.Count > 0)
				{
					savedProps[c.Name] = (PropertyBag)c.ExtendedProperties.Clone();
				}
			}
			return savedProps;
		}

		private void RestoreExtendedProperties(Dictionary<string, PropertyBag> savedProps)
		{
			// Saved properties are matched by name; columns without a saved entry, and saved names
			// with no column, are skipped.
			foreach (Column newColumn in this.Columns)
			{
				PropertyBag ep;
				if (savedProps.TryGetValue(newColumn.Name, out ep))
				{
					newColumn.ExtendedProperties.AddRange(ep);
				}
			}
		}
		#endregion

		public override void AutoGenerateColumns(object innerDataSource)
		{
			// Order matters: save, cut inner column names, clear, regenerate, then restore the
			// extended properties onto the new columns.
			var savedProps = this.SaveExtendedProperties();

            // Verbindung zwischen Column+innerColumnName in der alten Columnliste kappen - ansonsten kommt ein ArgumentException im InvalidateAllDescriptors ...
			this.Columns.Foreach(c => { c.InnerColumnName = null; });

			this.Columns.Clear();
			this.AddColumnsFromPropertyDescriptors(null);

			this.RestoreExtendedProperties(savedProps);
		}

		/// <summary>
		/// Generate columns from the inner list properties
		/// </summary>
		public override void AutoGenerateColumns()
		{
			this.AutoGenerateColumns(this);
		}

		public void AutoGenerateAdditionalColumn(string innerPropertyName)
		{
			// Nothing is added if a column already maps this inner property, or if no descriptor
			// has the name.
			foreach (Column c in this.Columns)
			{
				// vermeide das doppelte Anlegen.
				if (c.InnerColumnName == innerPropertyName) { return; }
			}
			this.AddColumnsFromPropertyDescriptors(delegate (PropertyDescriptor pd)
			{
				return pd.Name == innerPropertyName;
			});
		}

		protected override void SyncInnerDataSourceSettings()
		{
			// nothing to do
		}

		protected override Boolean IsInvalidInnerList
		{
			get
			{
				// The inner list counts as invalid only while no layer is assigned.
				return (m_LogicalLayer == null);
			}
		}

		protected override Object CreateRow(Int32 innerRowIndex)
		{
			return this.InternalRow(innerRowIndex);
		}

		protected internal override Int32 InternalCount
		{
			get
			{
				{
					// Returns 0 when there is no layer or it is disposed, asserting since this is
					// not expected.
					if (this.LogicalLayer == null || (this.LogicalLayer is ILTComponent lc && lc.IsDisposed))
					{
						TraceHelper.Assert(false, "Sollte nicht vorkommen");
						return 0;
					}
					return (Int32)this.LogicalLayer.Elements.Count;
				}
			}
		}

		protected internal override Object InternalRow(Int32 index)
		{
			// Bounds are checked against InternalCount; the layer's elements are indexed by
			// UInt32.
			if (index < 0 || index >= this.InternalCount) { throw new IndexOutOfRangeException(); }
			TraceHelper.Assert(this.LogicalLayer != null, "Kann nicht null sein, sonst wäre InternalCount==0");
			return this.LogicalLayer.Elements[(UInt32)index];
		}

		/// <summary>
		/// Sample element used to read the row properties; null when there is no layer or it is
		/// empty.
		/// </summary>
		protected virtual ILayerElement GetSomeObject()
		{
			if (this.LogicalLayer == null || this.LogicalLayer.Elements.Count == 0)
			{
				return null;
			}
			return this.LogicalLayer.Elements[0u] as ILayerElement;
		}

		/// <summary>
		/// Runs the type's static constructor, ignoring any exception it throws.
		/// </summary>
		private static void ForceRunStaticConstructor(System.Type t)
		{
			try
			{
				if (t != null) { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle); }
			}
			catch
			{
				// nix; 
			}
		}

		protected bool m_InternalPropertyDescriptorsValid { get; private set; } = false;
		protected List<PropertyDescriptor> m_InternalPropertyDescriptors { get; private set; } = null;

		/// <summary>
		/// The descriptor list is marked valid only at the end. If the layer is empty and has no
		/// element type, the list stays empty and invalid.
		/// </summary>
		protected virtual void CreateInternalPropertyDescriptors()
		{
			this.m_InternalPropertyDescriptors = new List<PropertyDescriptor>();
			this.m_InternalPropertyDescriptorsValid = false;
			ILayerElement o = GetSomeObject();
			if (o == null)
			{
				var iLogicalLayer = this.LogicalLayer as ILogicalLayer;
				if (iLogicalLayer == null || iLogicalLayer.ElementType == null)
				{
					return;
				}
				// For an unregistered element type, its static constructor is run before
				// TypeDescriptor is asked for the type's properties.
				if (!LtPropertySpecTypeDescriptionProvider.IsRegistered(iLogicalLayer.ElementType))
				{
					ForceRunStaticConstructor(iLogicalLayer.ElementType);
				}
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(iLogicalLayer.ElementType))
				{
					PropertyCheckFunctions.AssertCanUseForUI(pd);
					this.m_InternalPropertyDescriptors.Add(pd);
				}
			}
			else
			{
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(o))
				{
					this.m_InternalPropertyDescriptors.Add(pd);
				}
			}
			// The ToString column descriptor is appended after the element properties.
			if (this.AppendToStringColumn)
			{
				m_InternalPropertyDescriptors.Add(new ElementToStringPropertyDescriptor());
			}
			this.m_InternalPropertyDescriptorsValid = true;
		}

		public bool ColumnsValid
		{
			get
			{
				return this.m_InternalPropertyDescriptorsValid;
			}
		}

		public void InvalidateColumns()
		{
			this.m_InternalPropertyDescriptorsValid = false;
		}

		protected internal override PropertyDescriptorCollection InternalPropertyDescriptors
		{
			get
			{
				// The list is rebuilt when missing, empty or invalidated, so a layer that yields
				// no descriptors is queried again on every read. Each read returns a new
				// collection.
				if (this.m_InternalPropertyDescriptors == null || this.m_InternalPropertyDescriptors.Count == 0
					|| !this.m_InternalPropertyDescriptorsValid)
				{
					this.CreateInternalPropertyDescriptors();
				}
				return new PropertyDescriptorCollection(this.m_InternalPropertyDescriptors.ToArray());
			}
		}

		// needed for filtering etc.
		protected internal override Int32 RowIndexFromRow(Object outerRow)
		{
			if (outerRow == null) { return -1; }

			// Maps the element's layer index to its outer position through CalcReverseIndex; a
			// null row or missing index gives -1.
			Int32 ret = this.InternalRowIndexFromRow(outerRow);
			if (ret == -1) { return -1; }
			return this.CalcReverseIndex(this.LogicalLayer, ret, -1);
		}

		protected internal override Object InternalRowFromRow(Object outerRow)
		{
            return outerRow;
		}

		// nothing else to override for basic functionality (for filtering), revisit: AddNew, AddRemove ?
		protected internal override Int32 InternalRowIndexFromRow(Object outerRow)
		{
			if (outerRow == null) { return -1; }
			// The layer index of the element is its inner row index; a row that is not an
			// ILayerElement fails the cast.
			return (int)((ILayerElement)outerRow).Index;
		}
		#region IList Interface Implementation
		protected internal override void InternalBeginInit()
		{
            ISupportInitialize isi = m_LogicalLayer as ISupportInitialize;
			if (isi != null)
			{
				isi.BeginInit();
			}
		}

		protected internal override void InternalEndInit()
		{
            ISupportInitialize isi = m_LogicalLayer as ISupportInitialize;
			if (isi != null)
			{
				isi.EndInit();
			}
		}

		protected internal override Boolean ContainsRow(object elem)
		{
            // An element belongs here only if its Layer is this source's layer.
            return elem is ILayerElement ? ((ILayerElement)elem).Layer == this.LogicalLayer : false;
		}

		public override Boolean AllowNew
		{
			get
			{
				return false;
			}
		}

		protected override void InternalEndNew() { }

		protected override void InternalCancelNew() { }

		public override Boolean AllowEdit
		{
			get
			{
				return true;
			}
		}

		public override Boolean AllowRemove
		{
			get
			{
				return false;
			}
		}

		protected override void InternalRemoveAt(Int32 index)
		{
			// Removal is not allowed, matching AllowRemove being false.
			throw new NotSupportedException("170730112011");
		}

		protected override void InternalCommitRemove() { }

		protected override Object InternalAddNewInnerRow()
		{
			throw new NotSupportedException("170630112011");
		}
		public override String[] PrimaryKey
		{
			get
			{
				// The key is reported only while a Key column exists; otherwise the primary key is
				// an empty array.
				return !String.IsNullOrEmpty(this.KeyColumnName) && this.Columns[this.KeyColumnName] != null ? new String[] { this.KeyColumnName } : new String[] { };
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		// erste Implementierung: aus meiner Sicht nicht schäbig
		public override Int32 Find(PropertyDescriptor property, Type indexType, Object key)
		{
			// The key column is looked up through the layer's Elements indexer and then mapped to
			// an outer position with IndexOf, giving -1 when no element is found; any other
			// property uses the base search.
			this.ThrowOnInvalidInnerList();
			if (property == null) { return -1; }
			if (property.Name == this.KeyColumnName)
			{
				if (LogicalLayer == null) { return -1; }
				ILayerElement t = this.LogicalLayer.Elements[key];
				return t == null ? -1 : this.IndexOf(t);
			}
			else
			{
				return base.Find(property, indexType, key); // maybe non-optimal
			}
		}

		protected virtual String InternalGetKeyColumnName()
		{
			return "Key";
		}
		#endregion IList Interface Implementation

		#region Disposable
		public override void Dispose()
		{
			// Unsubscribes from the layer before the base disposes.
			this.UseLogicalLayer(null);
			base.Dispose();
		}
		#endregion Disposable

		#region IBatchUpdate
		void IBatchUpdate.BeginBatchUpdate()
		{
			System.Threading.Interlocked.Increment(ref this.m_BatchUpdate);
		}

		bool IBatchUpdate.BatchUpdateInProgress
		{
			get { return this.m_BatchUpdate > 0; }
		}

		void IBatchUpdate.EndBatchUpdate()
		{
			// Begin, Begin, End, End fires one reset, on the second End. An extra End throws after
			// the counter has already gone negative.
			int ret = System.Threading.Interlocked.Decrement(ref this.m_BatchUpdate);
			if (ret == 0)
			{
				FireResetList();
			}
			if (ret < 0)
			{
				throw new InvalidOperationException();
			}
		}
		#endregion IBatchUpdate

		#region statics
		/// <summary>
		/// Without bSingleton, each call builds a new source with generated columns. With it, the
		/// source is cached per structure, so a null structure fails in the dictionary lookup.
		/// </summary>
		public static IList CreateFor(IGeographicStructure gs, bool bSingleton)
		{
			if (!bSingleton)
			{
				var res = new LogicalLayerDataSource(gs);
				res.AutoGenerateColumns();
				return res;
			}
			IList ret;
			if (!s_createdLists.TryGetValue(gs, out ret))
			{
				var res = new LogicalLayerDataSource(gs);
				res.AutoGenerateColumns();
				ret = res;
				s_createdLists[gs] = ret;
			}
			return ret;
		}
		#endregion statics

		#region erstmal nurv olatille
		#region Implementation of IServiceProvider
		
		public IServiceProvider ServiceProvider { get; set; }

		object System.IServiceProvider.GetService(Type serviceType)
		{
			// Returns null when no ServiceProvider is set.
			return ServiceProvider?.GetService(serviceType);
		}
		#endregion
		#endregion

		#region Implementation of IXmlSerializable
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xmlRd = new LTXmlReaderHelper(reader);
			// The helper reads the elements and hands them to the base class reader.
			xmlRd.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xmlWr = new LTXmlWriterHelper(writer);
			xmlWr.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}
		#endregion
	}
}
