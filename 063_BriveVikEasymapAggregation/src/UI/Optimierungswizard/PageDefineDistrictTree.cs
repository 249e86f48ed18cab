/*
 * Wizard page on which the user shapes a hierarchy of predefined districts in a tree and has
 * sub-districts added or removed automatically, either so each district meets a target data value
 * or so a target total count results. OnEnterPage fills the level combo and the tree from the
 * wizard's predefined hierarchy, and OnExitPage writes the tree back and stores per-level district
 * counts. District values come from the wizard's data table and are memoized in dictionaries keyed
 * by structure and key. The tree asks for values, locks and move permission through events
 * answered here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;
using BriveVik.Common.Properties;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Common.Comparison;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.WinApi;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.UI.Optimierungswizard;
using BriveVik.Easymap.Aggregation.Commands.Optimierung;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Components;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard {
	public partial class PageDefineDistrictTree : BasicPage {
		/// <summary>
		/// Selects how an automatic run works. AutoGenOption derives it from the Art combo, where
		/// index 1 means a target district count and every other index means a target value per
		/// district.
		/// </summary>
		private enum AutoGenOptions
		{
			NachDatenwert,
			AnzahlDistrikte,
		}

		/// <summary>
		/// Rounding rule used when a target value per district is applied. The numeric order must
		/// match the item order of the operator combo, because EnsureCapacityMode casts the
		/// selected index straight to this enum.
		/// </summary>
		private enum EnsureCapacityModes
		{
			Minimum,
			Average,
			Maximum,
		}

		/// <summary>
		/// Value asks GetAggregatedVal for a sum over the matching rows; MedianGranularity asks for
		/// their median, or a constant 1 in Count mode.
		/// </summary>
		private enum GetAggregatedValModes {
			Value,
			MedianGranularity,
		}

		/// <summary>
		/// Full district values per (structure, key). Null results are cached as well, so a
		/// district without data is not recomputed; UpdateEbeneFuerAnzahlBausteine clears this
		/// dictionary in Count mode.
		/// </summary>
		private Dictionary<Tuple<AggregationStructure, object>, double?> m_cache = new Dictionary<Tuple<AggregationStructure, object>, double?>();
		/// <summary>
		/// Same as m_cache but computed with RespectFixedFlag, so only the locked part of a
		/// district counts; feeds the reduction of available value in EnsureCapacity.
		/// </summary>
		private Dictionary<Tuple<AggregationStructure, object>, double?> m_fixedCache = new Dictionary<Tuple<AggregationStructure, object>, double?>();
		/// <summary>
		/// Median value per data row of a district, used as the granularity step in
		/// AufschlagFuerGranularitaet.
		/// </summary>
		private Dictionary<Tuple<AggregationStructure, object>, double?> m_cacheGran = new Dictionary<Tuple<AggregationStructure, object>, double?>();
		/// <summary>
		/// Largest district value per structure, built from m_cache by GetMaxVal; the tree receives
		/// it as the maximum for the top structure.
		/// </summary>
		private Dictionary<AggregationStructure, double?> m_maxValCache = new Dictionary<AggregationStructure, double?>();
		/// <summary>
		/// Tooltip template of the Art combo as loaded from resources; it is kept so
		/// comboEbene_SelectedIndexChanged can replace "_ANZ_" in it again on every level change.
		/// </summary>
		private string toolStripComboBoxArt_ToolTipText;
		/// <summary>
		/// Type converter of the value column, fetched lazily in treeView1_DataRequested and reset
		/// on each page entry.
		/// </summary>
		private TypeConverter m_lastTypeConverter;
		/// <summary>
		/// Estimates values of new districts; it pulls real district values back through its
		/// ValueRequested event and is invalidated whenever the tree structure or the base layer
		/// changes.
		/// </summary>
		private EstimatedDistrictValueCalculation m_estimatedValueCalculation;
		/// <summary>
		/// Base layer of the level chosen in comboEbene; in Count mode district values are the
		/// number of its areas inside a district.
		/// </summary>
		private IGeographicStructure EbeneFuerAnzahlBausteine;

		/// <summary>
		/// Tuning factors for AufschlagFuerGranularitaet, each multiplied by the median
		/// granularity: AufschlagBei sets how far from the target a district may end before the
		/// count is changed, AufschlagTrotzdemBei marks a distance that forces the change,
		/// KeinAufschlagBei sets how far the new value may overshoot before the change is undone.
		/// </summary>
		public static double AufschlagBei = 0.75;
		public static double KeinAufschlagBei = 1.5;
		public static double AufschlagTrotzdemBei = 0.25;


		public PageDefineDistrictTree() {
			InitializeComponent();
			// Sets the operator combo to index 1.
			EnsureCapacityMode = EnsureCapacityModes.Average;
			m_estimatedValueCalculation = new EstimatedDistrictValueCalculation();
			// The calculation gets its input values through this handler, so it shares the same
			// caches as the tree display.
			m_estimatedValueCalculation.ValueRequested += new EventHandler<EstimatedDistrictValueCalculation.ValueRequestedEventArgs>(EstimatedValueCalculation_ValueRequested);
			// Setting the index raises SelectedIndexChanged and thus OnAfterAutoGenOptionChanged,
			// which returns early while no wizard is attached.
			toolStripComboBoxArt.SelectedIndex = 0;
			toolStripComboBoxArt_ToolTipText = toolStripComboBoxArt.ToolTipText;
			if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en") {
				// For English UI the header panel is made a third taller, for example 30 pixels
				// become 40.
				labelUeberschrift.Height = labelUeberschrift.Height*4/3;
			}
		}

		private void label1_Click(object sender, EventArgs e) {

		}

		#region Optimierungsziel anzeigen
		/// <summary>
		/// Caption of the value column of the wizard's data table, or null when the table is not a
		/// DataSource, lacks the column or the lookup throws.
		/// </summary>
		private string OptColumnCaption
		{
			get
			{
				try {
					DataSource dt = Optimierungswizard.Optionen.Data.DataTable as DataSource;
					if (dt != null && dt.Columns.Contains(Optimierungswizard.Optionen.Data.ValueColumnName)) {
						return dt.Columns[Optimierungswizard.Optionen.Data.ValueColumnName].Caption;
					}
					return null;
				}
				catch {
					return null;
				}
			}
		}

		/// <summary>
		/// Aggregation mode of the value column when it is a ReferenceColumn; None in every other
		/// case, including any exception.
		/// </summary>
		private AggregationMode OptColumnAggregationMode
		{
			get
			{
				try {
					DataSource dt = Optimierungswizard.Optionen.Data.DataTable as DataSource;
					if (dt != null && dt.Columns.Contains(Optimierungswizard.Optionen.Data.ValueColumnName)) {
						var col = dt.Columns[Optimierungswizard.Optionen.Data.ValueColumnName] as ReferenceColumn;
						return col == null ? AggregationMode.None : col.AggregationMode;
					}
					return AggregationMode.None;
				}
				catch {
					return AggregationMode.None;
				}
			}
		}
		#endregion

		#region BasicPage implementation
		protected override void OnEnterPage() {
			m_lastTypeConverter = null;
			base.OnEnterPage();
			// Without a stored hierarchy the newest selected structure serves as the template.
			if (Optimierungswizard.Optionen.PredefinedStructureHierarchy == null) {
				// neueste Struktur predefinieren:
				Optimierungswizard.Optionen.PredefinedStructureHierarchy = PredefinedStructureHierarchyHelper.CreateFromCurrent(Optimierungswizard.SelectedStructures.Last());
			}

			comboEbene.Items.Clear();
			// Every structure except the last (topmost) is offered as level; OnExitPage marks that
			// last one as the fixed cut, so new districts are never inserted below it from here.
			for (int n = 0; n < Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen.Count - 1; n++) {
				AggregationStructure strukt = Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen[n].Struktur;
				int item = comboEbene.Items.Add(strukt);
				if (n == 0) {
					// Selecting the first item raises comboEbene_SelectedIndexChanged, which
					// updates highlight, tooltips and the base layer.
					comboEbene.SelectedIndex = item;
				}
			}
			// With a single level there is nothing to choose, so the combo is disabled.
			comboEbene.Enabled = comboEbene.Items.Count > 1;

			UpdateEbeneFuerAnzahlBausteine();
			// zuletzt ausgewählte zeigen:
			treeView1.FillTree(Optimierungswizard.Optionen.PredefinedStructureHierarchy);
			// Stored settings restore Art, target and operator; only when none apply is the target
			// recomputed from the current tree.
			if (!LoadSettings())
				OnAfterAutoGenOptionChanged();
			// Refreshes button states for the target text now in the box.
			tbZiel_TextChanged(tbZiel, EventArgs.Empty);
			// Shows the optimization criterion as bold label, column caption and aggregation mode;
			// the label converts these simple HTML tags.
			rtfLabelOptimierungsziel.Text = string.Format("<B>{0}</B>: {1} ({2})", locTxOptimierungskriterium.Value, OptColumnCaption, AggregationModeConverter.Instance.ConvertToString(OptColumnAggregationMode));
		}

		protected override void OnExitPage() {
			// Pushes the edited tree into the wizard's hierarchy before the counts below are read
			// from it.
			treeView1.UpdateDefinition(Optimierungswizard.Optionen.PredefinedStructureHierarchy);
			for (int n = 0; n < Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen.Count;n++) {
				PredefinedAggregationStructure predefined = Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen[n];
				AggregationStructure strukt = predefined.Struktur;
				try {
					Optimierungsoptionen.EbenenOptimierungsoptionen opts = Optimierungswizard.Optionen.EbenenOptionen[strukt];
					opts.AnzahlGebiete = (uint)(predefined.UndeletedPredefinedDistricts.Count() - 1); // ohne Null-Key
					// Only the topmost structure keeps its cut fixed.
					opts.FixierterZuschnitt = n == Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen.Count - 1;
				}
				catch (Exception ex) {
					// A failure for one structure, such as a missing options entry, is logged and
					// the remaining structures are still written.
					TraceHelper.TraceError(ex, true);
				}
			}

			base.OnExitPage();
		}
		#endregion

		/// <summary>
		/// Restores the last settings stored on the newest selected structure. Returns false when
		/// that structure is not an EMAggregationStructureComponent, nothing was stored, or the
		/// stored data hash differs from the wizard's current one.
		/// </summary>
		private bool LoadSettings() {
			EMAggregationStructureComponent strukt = Optimierungswizard.SelectedStructures.Last() as EMAggregationStructureComponent;
			if (strukt == null) return false;
			if (!strukt.ExtendedProperties.ContainsKey("TDOpti_Daten")) return false;
			var AktDatenHash = Optimierungswizard.DataHash;
			if (strukt.ExtendedProperties["TDOpti_Daten", "_unknown_"] != AktDatenHash) // Die View hat sich geändert-> Letzte Einstellungen unbekannt
				return false;

			int val;
			// The Art combo is set before the target text because changing its index runs
			// OnAfterAutoGenOptionChanged, which overwrites tbZiel; in this order the stored
			// target wins. Each indexer call takes the current value as default.
			if (int.TryParse(strukt.ExtendedProperties["TDOpti_AutoGenOptions", toolStripComboBoxArt.SelectedIndex.ToString()], out val))
				toolStripComboBoxArt.SelectedIndex = val;
			tbZiel.Text = strukt.ExtendedProperties["TDOpti_Ziel", tbZiel.Text];
			if (int.TryParse(strukt.ExtendedProperties["TDOpti_MinMax", toolStripComboBoxOperator.SelectedIndex.ToString()], out val))
				toolStripComboBoxOperator.SelectedIndex = val;

			return true;
		}

		/// <summary>
		/// Counterpart of LoadSettings: stores the data hash with Art index, target text and
		/// operator index, so the values are reused only while the data stays the same.
		/// </summary>
		private void SaveSettings() {
			EMAggregationStructureComponent strukt = Optimierungswizard.SelectedStructures.Last() as EMAggregationStructureComponent;
			if (strukt == null) return;

			strukt.ExtendedProperties["TDOpti_Daten"] = Optimierungswizard.DataHash;
			strukt.ExtendedProperties["TDOpti_AutoGenOptions"] = toolStripComboBoxArt.SelectedIndex.ToString();
			strukt.ExtendedProperties["TDOpti_Ziel"] = tbZiel.Text;
			strukt.ExtendedProperties["TDOpti_MinMax"] = toolStripComboBoxOperator.SelectedIndex.ToString();
		}

		#region Zielwert
		private AutoGenOptions AutoGenOption
		{
			get {
				if (toolStripComboBoxArt.SelectedIndex == 1)
					return AutoGenOptions.AnzahlDistrikte;
				else
					return AutoGenOptions.NachDatenwert;
			}
		}

		/// <summary>
		/// Recomputes the suggested target after the Art changes. The operator combo is enabled
		/// only in value mode, because the rounding modes matter only there.
		/// </summary>
		private void OnAfterAutoGenOptionChanged() {
			toolStripComboBoxOperator.Enabled = AutoGenOption == AutoGenOptions.NachDatenwert;
			if (Optimierungswizard == null) return;
			// A fresh hierarchy is built and the tree's pending edits are written into it so the
			// suggestion reflects what is shown.
			var psh = PredefinedStructureHierarchyHelper.CreateFromCurrent(Optimierungswizard.SelectedStructures.Last());
			treeView1.UpdateDefinition(psh);
			if (comboEbene.SelectedIndex < 0 || comboEbene.SelectedIndex >= psh.Strukturen.Count) return;

			var defstrukt = psh.Strukturen[comboEbene.SelectedIndex];
			if (AutoGenOption == AutoGenOptions.AnzahlDistrikte) {
				// Count mode suggests the current number of undeleted districts below the selected
				// level minus one, for example 6 undeleted entries give 5.
				tbZiel.Text = (defstrukt.UndeletedPredefinedDistricts.Count() - 1).ToString();
				tbZiel.ToolTipText = string.Format("{0}: {1}", localizedTextSoll, BeschreibungZiel);
			}
			else { 
				// Value mode suggests the mean value of the undeleted districts; districts with no
				// value add 0 but still count in the divisor, and with no undeleted districts the
				// text is left unchanged.
				double val = 0;
				foreach (var PreDist in defstrukt.PredefinedDistricts) {
					if (PreDist.DistrictStates == DistrictStates.Deleted) continue;
					double? val2 = GetDistrictVal(defstrukt.Struktur, PreDist.Key, false);
					val += val2.HasValue ? val2.Value : 0;
				}
				if (defstrukt.UndeletedPredefinedDistricts.Count() > 0)
					tbZiel.Text = MathEx.Glaetten(val / defstrukt.UndeletedPredefinedDistricts.Count(), 2).ToString();
				tbZiel.ToolTipText = string.Format("{0}: {1}", localizedTextSoll, OptColumnCaption);
			}
		}

		/// <summary>
		/// Memoizing wrapper around GetDistrictVal with the full district; see m_cache.
		/// </summary>
		private double? GetCachedDistrictVal(AggregationStructure ast, object key) {
			Tuple<AggregationStructure, object> strkey = new Tuple<AggregationStructure, object>(ast, key);
			double? val;
			if (!m_cache.TryGetValue(strkey, out val)) {
				val = GetDistrictVal(ast, key, false);
				m_cache[strkey] = val;
			}

			return val;
		}

		/// <summary>
		/// Memoizing wrapper around GetDistrictVal restricted to the locked part; see m_fixedCache.
		/// </summary>
		private double? GetCachedFixedDistrictVal(AggregationStructure ast, object key) {
			Tuple<AggregationStructure, object> strkey = new Tuple<AggregationStructure, object>(ast, key);
			double? val;
			if (!m_fixedCache.TryGetValue(strkey, out val)) {
				val = GetDistrictVal(ast, key, true);
				m_fixedCache[strkey] = val;
			}

			return val;
		}

		private double? GetDistrictVal(AggregationStructure ast, object key, bool lockedPartOnly) {
			return GetAggregatedVal(ast, key, lockedPartOnly, GetAggregatedValModes.Value);
		}

		/// <summary>
		/// Aggregates the value column for one district. Returns null when the table is not a
		/// DataSource or lacks the key or value column. In Count mode the value is the number of
		/// EbeneFuerAnzahlBausteine areas in the district, and null when that layer is not a strict
		/// base of ast. Otherwise rows whose key is one of the district's root area keys are
		/// summed, or their median is taken.
		/// </summary>
		private double? GetAggregatedVal(AggregationStructure ast, object key, bool lockedPartOnly, GetAggregatedValModes mode) {
			DataSource dt = Optimierungswizard.Optionen.Data.DataTable as DataSource;
			if (dt == null) return null;
			if (!dt.Columns.Contains(Optimierungswizard.Optionen.Data.KeyColumnName)) return null;
			if (!dt.Columns.Contains(Optimierungswizard.Optionen.Data.ValueColumnName)) return null;
			AggregationStructure.CheckAreaInFlags flags = AggregationStructure.CheckAreaInFlags.ShapeArea | AggregationStructure.CheckAreaInFlags.AggregationValues;
			// Restricts the area search to the locked part of the district.
			if (lockedPartOnly) flags |= AggregationStructure.CheckAreaInFlags.RespectFixedFlag;
			if (Optimierungswizard.Optionen.Data.ValueColumnAggregationMode == DataSourceAdapterAggregationModes.Count) {
				if (mode == GetAggregatedValModes.MedianGranularity) {
					return 1;
				}
				else if (EbeneFuerAnzahlBausteine != null) { // Auswahl der einflussnehmenden Bausteine:
					if (StructuralTree.IsBaseOf(EbeneFuerAnzahlBausteine, ast) && EbeneFuerAnzahlBausteine != ast) {
						return AggregationStructure.GetBaseAreaKeysIn(ast, new[] { key }, EbeneFuerAnzahlBausteine, flags).Count();
					}
					return null;
				}
				else {
					TraceHelper.Assert(false, "EbeneFuerAnzahlBausteine nicht gesetzt!", false);
					// Without a chosen base layer the count falls back to the structure's own base
					// areas.
					return AggregationStructure.GetBaseAreaKeysIn(ast, key, flags).Count(); // Unzulässig aggregiert -> Vergleichsdatengranularität nach Basis aggregieren
				}
			}

			IEnumerable<object> rootKeys = AggregationStructure.GetRootAreaKeysIn(ast, key, flags); // Schlüssel der für den zu prüfenden Bereich maßgeblichen Wurzelbausteine
			// A set with the general key comparer makes the per-row lookup in GetValuesFromTable
			// fast and tolerant of key type differences.
			HashSet<object> rootKeys2 = new HashSet<object>(rootKeys, LTGeneralKeyComparer.Instance);

			ColumnPropertyDescriptor pdKey = dt[Optimierungswizard.Optionen.Data.KeyColumnName].PropertyDescriptor;
			ColumnPropertyDescriptor pdVal = dt[Optimierungswizard.Optionen.Data.ValueColumnName].PropertyDescriptor;
			double? val = null;
			var linqSelect = GetValuesFromTable(dt, pdKey, pdVal, rootKeys2);
			if (mode == GetAggregatedValModes.MedianGranularity) {
				val = (double?)Median.CalcMedian(linqSelect);
			}
			else {
				val = Sum.CalcSum(linqSelect);
			}

			return val;
		}

		/// <summary>
		/// Yields the value of every row whose key is in hsRootKeys; rows whose value does not
		/// convert to double are skipped, so they affect neither sum nor median. Evaluated lazily
		/// by the consumer.
		/// </summary>
		private static IEnumerable<double> GetValuesFromTable(DataSource dt, PropertyDescriptor pdKey, PropertyDescriptor pdData, HashSet<object> hsRootKeys)
		{
			foreach (object dr in dt.Rows) {
				object key = pdKey.GetValue(dr);
				double val;
				if (hsRootKeys.Contains(key) && LTConvert.TryToDouble(pdData.GetValue(dr), out val))
					yield return val;
			}
		}

		private double? GetCachedGranularityVal(AggregationStructure ast, object key) {
			Tuple<AggregationStructure, object> strkey = new Tuple<AggregationStructure, object>(ast, key);
			double? val;
			if (!m_cacheGran.TryGetValue(strkey, out val)) {
				val = GetAggregatedVal(ast, key, false, GetAggregatedValModes.MedianGranularity);
				m_cacheGran[strkey] = val;
			}

			return val;
		}

		/// <summary>
		/// Answers the estimator from the matching cache, so repeated estimates do not rescan the
		/// data table.
		/// </summary>
		private void EstimatedValueCalculation_ValueRequested(object sender, EstimatedDistrictValueCalculation.ValueRequestedEventArgs e) {
			if (e.LockedPartOnly) {
				e.Value = GetCachedFixedDistrictVal(e.StrukturKey.Struktur, e.StrukturKey.Key);
			}
			else {
				e.Value = GetCachedDistrictVal(e.StrukturKey.Struktur, e.StrukturKey.Key);
			}
		}

		/// <summary>
		/// Type converter of the value column, or null when there is no DataSource or no such
		/// column.
		/// </summary>
		private TypeConverter GetConverter() {
			DataSource src = Optimierungswizard.Optionen.Data.DataTable as DataSource;
			if (src == null) return null;
			if (!src.Columns.Contains(Optimierungswizard.Optionen.Data.ValueColumnName)) return null;
			return src[Optimierungswizard.Optionen.Data.ValueColumnName].TypeConverter;
		}

		/// <summary>
		/// Maximum over all elements of ast. Null values are skipped once a value is known; the
		/// result is null only when every element yields null or there are none.
		/// </summary>
		private double? GetMaxVal(AggregationStructure ast) {
			double? max = null;
			foreach (ILayerElement elem in ast.Elements) {
				double? val = GetCachedDistrictVal(ast, elem.Key);
				if (!max.HasValue)
					max = val;
				else if (val.HasValue)
					max = Math.Max(val.Value, max.Value);
			}
			return max;
		}

		/// <summary>
		/// Memoizes GetMaxVal per structure; a null maximum is cached too.
		/// </summary>
		private double? GetCachedMaxVal(AggregationStructure ast) {
			double? val;
			if (!m_maxValCache.TryGetValue(ast, out val)) {
				var val2 = GetMaxVal(ast);
				m_maxValCache[ast] = val2;
				return val2;
			}
			return val;
		}
		#endregion

		#region TreeView Accessor-Funktionen
		/// <summary>
		/// Supplies the tree with display data for one district. For districts not deleted it adds
		/// an estimated new value, computed once per invalidation on a fresh hierarchy, and the
		/// maximum of the top structure; for every district it adds the current value, the same
		/// maximum, the converter and the element's AnzahlBausteine (0 when the element is not an
		/// AggregationStructureElement).
		/// </summary>
		private void treeView1_DataRequested(object sender, DefineDistrictsTree.DataRequestedArgs e) {
			if (e.DistrictStates != DistrictStates.Deleted) {
				// Wert der neuen Distrikte ausrechnen
				if (!m_estimatedValueCalculation.IsCalculated) {
					var psh = PredefinedStructureHierarchyHelper.CreateFromCurrent(Optimierungswizard.SelectedStructures.Last());
					treeView1.UpdateDefinition(psh);
					m_estimatedValueCalculation.Calculate(psh);
				}
				e.NewValue = m_estimatedValueCalculation.GetEstimatedValue(new StrukturKey(e.Hierarchie.Strukturen[e.StrukturIndex].Struktur, e.DistrictKey));
			}
			// Konverter anmelden
			if (m_lastTypeConverter == null) {
				m_lastTypeConverter = GetConverter();
			}
			e.Converter = m_lastTypeConverter;
			if (e.DistrictStates != DistrictStates.Deleted) {
				e.NewMaxValue = GetCachedMaxVal(e.Hierarchie.Strukturen.Last().Struktur);
			}
			// Werte des bestehenden Distrikts
			e.CurrentValue = GetCachedDistrictVal(e.Hierarchie.Strukturen[e.StrukturIndex].Struktur, e.DistrictKey);
			e.CurrentMaxValue = GetCachedMaxVal(e.Hierarchie.Strukturen.Last().Struktur);

			var element = e.Hierarchie.Strukturen[e.StrukturIndex].Struktur.Elements[e.DistrictKey] as AggregationStructureElement;
			e.CurrentAnzBausteine = element == null ? 0 : element.AnzahlBausteine;
		}

		/// <summary>
		/// Reports lock states to the tree: the district's own lock from the property store, and
		/// the reference lock between the district and the first key it belongs to in the structure
		/// one index higher, when that structure's reference is writable.
		/// </summary>
		private void treeView1_LockRequested(object sender, DefineDistrictsTree.LockRequestedArgs e) {
			var strukt = e.Hierarchie.Strukturen[e.StrukturIndex].Struktur;
			IDistrictData dd = strukt.DistrictPropertyStore.GetDistrictData(e.DistrictKey);
			if (dd != null) {
				e.DistrictLock = dd.LockState;
			}

			var childStrukt = e.StrukturIndex + 1 >= e.Hierarchie.Strukturen.Count ? null : e.Hierarchie.Strukturen[e.StrukturIndex+1].Struktur;
			var writeableReference = childStrukt?.Reference as IWritableReference;
			if (writeableReference != null) {
				var childKey = childStrukt.Reference.BelongsTo(e.DistrictKey).Cast<object>().FirstOrDefault();
				if (childKey != null) {
					e.ReferenceLock = writeableReference.GetSpecificReferenceLock(e.DistrictKey, childKey);
				}
			}
		}
		#endregion

		#region Wertezuschnitt
		private void tbZiel_TextChanged(object sender, EventArgs e) {
			EnableControls();
		}

		private void tbZiel_CommitChange(object sender, EventArgs e) {
			// Committing the target (Return in the box) runs the automatic cut for the whole tree
			// at the selected level, like the run button but without saving settings.
			EnsureCapacity(comboEbene.SelectedIndex, null);
		}

		private void btnMehrereAnlegen_Click(object sender, EventArgs e) {
			EnsureCapacity(0, null);
		}

		private EnsureCapacityModes EnsureCapacityMode
		{
			// The combo index is cast directly, so index 0 means Minimum, 1 Average and 2 Maximum.
			get { return (EnsureCapacityModes)toolStripComboBoxOperator.SelectedIndex; }
			set { toolStripComboBoxOperator.SelectedIndex = (int)value; }
		}

		private double? Zielwert
		{
			get {
				double ziel;
				// Unparsable or empty text yields null, which the run methods answer with a beep.
				if (!LTConvert.TryToDouble(tbZiel.Text, out ziel)) return null;
				return ziel;
			}

			set { tbZiel.Text = (value == null) ? string.Empty : value.Value.ToString(); }
		}
		#endregion

		#region Distrikte anlegen ohne Autozuschnitt
		/// <summary>
		/// Runs the value-based cut for the whole tree or, with startAt, only below that node;
		/// count mode is routed to EnsureSubdistrictCount. Each enabled top district with a value
		/// is walked down to the insertion level; its median granularity defaults to one hundredth
		/// of its value, for example 5000 gives 50.
		/// </summary>
		private void EnsureCapacity(int nInserInStrukturIndex, DefineDistrictsTree.ParentInfo startAt) {
			if (AutoGenOption == AutoGenOptions.AnzahlDistrikte) {
				EnsureSubdistrictCount(nInserInStrukturIndex, startAt);
				return;
			}
			double? zielVal = Zielwert;
			if (zielVal == null) {
				Win32.MessageBeep(48 /*MB_ICONEXCLAMATION*/);
				return;
			}
			double zielvalue = zielVal.Value;
			var psh = PredefinedStructureHierarchyHelper.CreateFromCurrent(Optimierungswizard.SelectedStructures.Last());
			treeView1.UpdateDefinition(psh); // Klasse PredefinedStructureHierarchyHelper dupliziert Daten. Änderungen im TreeView jetzt sichern
			int lastStrukturIndex = psh.Strukturen.Count - 1;
			PredefinedAggregationStructure lastStrukt = psh.Strukturen[lastStrukturIndex];
			bool ok = true;
			// Pretest - können zielwerte erreicht werden?
			StringBuilder errors = new StringBuilder();
			foreach (PredefinedDistrict district in lastStrukt.PredefinedDistricts) {
				// The DBNull key stands for the null district and is not cut.
				if (district.Key is DBNull) continue;
				if (!district.Enabled) continue;
				double? val = GetCachedDistrictVal(lastStrukt.Struktur, district.Key);
				double? gran = GetCachedGranularityVal(lastStrukt.Struktur, district.Key);
				if (val == null) {
					continue;
				}
				double granval = gran.HasValue ? gran.Value : val.Value/100;
				ok &= EnsureCapacity(district, psh, lastStrukturIndex, nInserInStrukturIndex, val.Value, zielvalue, granval, startAt, errors);
				if (!ok) break;
			}
			if (!ok) {
				// A cancelled run refills the tree from psh.
				treeView1.FillTree(psh);
			}
			else if (errors.Length > 0) {
				string sFix = $"{localizedTextFolgendeProbleme}\n{localizedTextDennochUebernehmen}\n\n";
				errors.Insert(0, sFix);
				// Collected problems are listed with a Yes/No question; anything but Yes refills
				// the tree from psh.
				var dlgRes = MessageBox.Show(this, errors.ToString(), localizedTextWarnung.Value, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				if (dlgRes != DialogResult.Yes) {
					treeView1.FillTree(psh);
				}
			}
		}

		/// <summary>
		/// Recursive worker. Above the insertion level the available value is split evenly among
		/// the contained districts, for example 900 over 3 gives 300 each. At the insertion level
		/// the number of sub-districts is set from available and expected value in the chosen mode,
		/// and districts are added or removed via the tree. Returns false when the user cancels or
		/// the index is out of range, which stops the whole run.
		/// </summary>
		private bool EnsureCapacity(PredefinedDistrict pd, PredefinedStructureHierarchy psh, int strukturIndex, int nInserInStrukturIndex, double dVerfügbar, double dErwartet, double dMedianGranularity, DefineDistrictsTree.ParentInfo startAt, StringBuilder sbErrors) {
			if (AutoGenOption == AutoGenOptions.AnzahlDistrikte) {
				throw new InvalidOperationException();
			}

			if (strukturIndex < 1 || strukturIndex >= psh.Strukturen.Count) return false;
			// startAt is a local copy: once the selected node is reached it becomes null for this
			// call and its descendants only, so siblings elsewhere keep returning before they
			// insert anything.
			if (startAt != null) {if (startAt.Key == pd.Key && startAt.StrukturIndex == strukturIndex) startAt = null;} // start suchen
			PredefinedAggregationStructure childStrukt = psh.Strukturen[strukturIndex-1];
			int nKeysCount = pd.KeysIn.Count;
			double dVerfügbarGeteilt = dVerfügbar/nKeysCount;
			// Children of pd live at strukturIndex - 1, so insertion happens when that index
			// equals the selected level.
			bool bInsertHere = nInserInStrukturIndex == strukturIndex - 1;
			if (!bInsertHere) {
				// Fortfahren mit den enthaltenen Distrikten
				foreach (object key in pd.KeysIn) {
					PredefinedDistrict pdChild = childStrukt.Find(key);
					if (pdChild == null) continue;
					if (!EnsureCapacity(pdChild, psh, strukturIndex-1, nInserInStrukturIndex, dVerfügbarGeteilt, dErwartet, dMedianGranularity, startAt, sbErrors)) return false;
				}
				return true;
			}
			else {
				if (startAt != null) {
					// Neue Distrikte folgen erst unterhalb _startAt
					return true;
				}

				// Erwarteten Wert um feste Werte verringern:
				double grenze = dVerfügbar/dErwartet;
				foreach (object key in pd.KeysIn) {
					double? val = GetCachedFixedDistrictVal(childStrukt.Struktur, key);
					// Locked sub-district parts larger than the target are taken out of the
					// available value, since they cannot be shared with new districts.
					if (val != null && val > dErwartet) {
						dVerfügbar -= val.Value;
					}
				}
				// Jetzt neu zuschneiden
				int nInsert = 1;
				// More than 50 new districts for one parent asks for confirmation; cancelling
				// aborts the run.
				if (grenze > 50.0 && strukturIndex > 0) {
					var s = string.Format(localizedTextFmtHinweisSehrVieleNeueDistrikte.UnescapedValue, psh.Strukturen[strukturIndex].Struktur.GetEntityName(EntityNameArgs.Plural), (int)Math.Round(grenze), psh.Strukturen[strukturIndex - 1].Struktur.GetEntityName(EntityNameArgs.Singular), pd.Key);
					var dlgRes = MessageBox.Show(this,s , (string)localizedTextWarnung, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
					if (dlgRes != DialogResult.OK) {
						return false;
					}
				}
				switch (EnsureCapacityMode) {
					case EnsureCapacityModes.Average:
						// Average rounds, for example 950 / 100 gives 10, with at least one
						// district.
						nInsert = (int)Math.Max(1, Math.Round(dVerfügbar/dErwartet));
						break;
					case EnsureCapacityModes.Maximum:
						// Maximum rounds up so no district exceeds the target, then adjusts for
						// granularity.
						nInsert = (int)Math.Max(1, Math.Ceiling(dVerfügbar/dErwartet));
						nInsert = AufschlagFuerGranularitaet(dVerfügbar, dErwartet, dMedianGranularity, EnsureCapacityMode, nInsert);
						break;
					case EnsureCapacityModes.Minimum:
						// Minimum rounds down so each district reaches the target; a result below
						// 1 is reported but one district is still kept.
						double nMaxInsert = Math.Floor(dVerfügbar/dErwartet);
						if (nMaxInsert < 1) {
							sbErrors.AppendLine(string.Format("{0} {1}: {2}", psh.Strukturen[strukturIndex].Struktur.GetEntityName(EntityNameArgs.Singular), pd.Key, localizedTextZielwertKannNichtErreichtWerden.Value));
						}
						nInsert = (int)Math.Max(1, nMaxInsert);
						nInsert = AufschlagFuerGranularitaet(dVerfügbar, dErwartet, dMedianGranularity, EnsureCapacityMode, nInsert);
						break;
				}
				// The difference to the current number of sub-districts is added or removed one at
				// a time.
				if (nInsert > nKeysCount)
					for (int n=0;n<nInsert-nKeysCount;n++) {
						treeView1.AddDistrictBelow(pd.Key, psh, strukturIndex, true);
					}
				else if (nInsert < nKeysCount)
					for (int n=0;n<nKeysCount-nInsert;n++) {
						treeView1.RemoveDistrictBelow(pd.Key, psh, strukturIndex);
					}

				return true;
			}
		}

		private static int Cmp(IComparable a, IComparable b)
		{
			return Math.Sign(a.CompareTo(b));
		}

		/// <summary>
		/// Adjusts a district count so values land sensibly when data comes in steps of
		/// dMedianGranularity. Minimum (f = 1) removes districts while the value per district stays
		/// below target plus 0.75 steps, Maximum (f = -1) adds while it stays above target minus
		/// 0.75 steps. Example Minimum: 1040 / 10 gives 104 &lt; 107.5, so 9 follow with 115.6; 104
		/// is not below 102.5, and 115.6 exceeds 115, so one is given back and 10 remain. With
		/// 1000, 9 remain.
		/// </summary>
		private int AufschlagFuerGranularitaet(double dVerfügbar, double dErwartet, double dMedianGranularity, EnsureCapacityModes mode, int nDistrikteNotwendig) {
			if (mode == EnsureCapacityModes.Average) return nDistrikteNotwendig; // Beim durchschnittswert keinen Aufschlag
			int f = (mode == EnsureCapacityModes.Minimum) ? 1 : -1;
			int nFlip = f*-1;
			// In Minimum mode a single district cannot be reduced further.
			if (nDistrikteNotwendig <= 1 && nFlip < 0) return nDistrikteNotwendig;
			double dIst = dVerfügbar / nDistrikteNotwendig;
			int nChecks = 0;
			while (Cmp(dIst, dErwartet + f*dMedianGranularity*AufschlagBei) == nFlip) { // Wenn fast 1,5 Bausteine reinpassen sollten
				bool bAufschlagZwingend = Cmp(dIst, dErwartet + f*dMedianGranularity*AufschlagTrotzdemBei) == nFlip;
				nDistrikteNotwendig += nFlip; // Einen Distrikt weniger nehmen
				nChecks++;
				dIst = dVerfügbar/nDistrikteNotwendig; //Damit der Abstand nicht immer größer wird
				if (!bAufschlagZwingend && Cmp(dIst, dErwartet + f*dMedianGranularity*KeinAufschlagBei) == f) { // es fehlt höchstens ein halber Baustein
					nDistrikteNotwendig += f; // Dann Aufschlag: einen zusätzlich anlegen
					break;
				}
				// At most four steps are taken.
				if (nChecks > 3) break; // sicherheit gegen endlosschleife
			}

			return nDistrikteNotwendig;
		}
		#endregion

		#region Distrikte anlegen mit Autozuschnitt
		/// <summary>
		/// Count-based cut: collects for each parent at the insertion level its share of the top
		/// value and current child count, then adds or removes sub-districts until their total
		/// equals the target count. Example: top value 900 and target 9 give 100 expected per
		/// district; a parent with 300 and 4 children (75 each) drops to 3.
		/// </summary>
		private void EnsureSubdistrictCount(int nInserInStrukturIndex, DefineDistrictsTree.ParentInfo startAt) {
			if (AutoGenOption != AutoGenOptions.AnzahlDistrikte) {
				throw new InvalidOperationException();
			}
			double? zielVal = Zielwert;
			if (zielVal == null) {
				Win32.MessageBeep(48 /*MB_ICONEXCLAMATION*/);
				return;
			}
			// The target is truncated to a whole number of districts.
			int zielvalue = (int)zielVal.Value;
			var psh = PredefinedStructureHierarchyHelper.CreateFromCurrent(Optimierungswizard.SelectedStructures.Last());
			treeView1.UpdateDefinition(psh); // Klasse PredefinedStructureHierarchyHelper dupliziert Daten. Änderungen im TreeView jetzt sichern
			int lastStrukturIndex = psh.Strukturen.Count - 1;
			PredefinedAggregationStructure lastStrukt = psh.Strukturen[lastStrukturIndex];
			bool ok = true;
			double wert = 0;
			List<SubdistrictCountInfo> subDistrictInfos = new List<SubdistrictCountInfo>();
			foreach (PredefinedDistrict district in lastStrukt.PredefinedDistricts) {
				if (district.Key is DBNull) continue;
				if (!district.Enabled) continue;
				double? val = GetCachedDistrictVal(lastStrukt.Struktur, district.Key);
				if (val == null) {
					continue;
				}
				wert += val.Value;
				ok &= EnsureSubdistrictCount(district, psh, lastStrukturIndex, nInserInStrukturIndex, val.Value, startAt, subDistrictInfos);
				if (!ok) break;
			}
			if (!ok) return;

			// AnzDistrikte ist jetzt die Anzahl Distrikte, nicht die Sub-Distrikte
			int AnzDistrikte = subDistrictInfos.Sum(_sd => _sd.AnzDistrikte);
			// Add and remove act on the parent level, one above the selected one.
			int nInsertToStructIndex = nInserInStrukturIndex + 1;

			// Erstmal sicherstellen, dass alle Distrikte den mittleren Wert nicht gravierend unterschreiten
			double dErwartet = wert/zielvalue;
			foreach (SubdistrictCountInfo si in subDistrictInfos) {
				// First pass: parents whose districts fall below the expected value lose districts
				// one by one, always keeping at least one.
				while (si.AnzDistrikte > 1 && si.GetValuePerSub(0) < dErwartet) { // Ganz schön ineffizient: wir suchen die Verfügbarkeitsgrenze linear ab
					if (treeView1.RemoveDistrictBelow(si.Key, psh, nInsertToStructIndex)) { // hier: RemoveDistrictBelow(si.Key, psh, nInsertToStructIndex) 
						si.AnzDistrikte--;
						AnzDistrikte--;
					}
					else {
						break;
					}
				}
			}
			if (AnzDistrikte > zielvalue) {
				for (; AnzDistrikte > zielvalue; AnzDistrikte--) {
					// Removes from the parent with more than one child that ranks lowest by
					// GetValuePerSub(-1); no candidate or a refused removal ends the run as
					// failed.
					var min = subDistrictInfos.Where(_sd => _sd.AnzDistrikte > 1).WhereMin(_sd => _sd.GetValuePerSub(-1));
					if (min == null) {
						ok = false;
						break;
					}
					if (!treeView1.RemoveDistrictBelow(min.Key, psh, nInsertToStructIndex)) { // hier: RemoveDistrictBelow(min.Key, psh, nInsertToStructIndex)
						ok = false;
						break;
					}
					min.AnzDistrikte--;
				}
			}
			else if (AnzDistrikte < zielvalue) {
				for (; AnzDistrikte < zielvalue; AnzDistrikte++) {
					// Adds to the parent that ranks highest by GetValuePerSub(+1).
					SubdistrictCountInfo max = subDistrictInfos.WhereMax(_sd => _sd.GetValuePerSub(+1));
					if (max == null) {
						ok = false;
						break;
					}
					if (!treeView1.AddDistrictBelow(max.Key, psh, nInsertToStructIndex, true)) { // hier: AddDistrictBelow(max.Key, psh, nInsertToStructIndex) 
						ok = false;
						break;
					}
					max.AnzDistrikte++;
				}
			}
			if (!ok) {
				// The requested count was not reached; the user is told and the tree is refilled
				// from psh.
				var dlgRes = MessageBox.Show(this, localizedTextAngeforderteAnzahlDistrikteKannNichtErreichtWerden.Value, localizedTextWarnung.Value, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				treeView1.FillTree(psh);
			}
		}

		/// <summary>
		/// Bookkeeping per parent at the insertion level during EnsureSubdistrictCount: its key,
		/// tree node, share of the value and current number of sub-districts.
		/// </summary>
		class SubdistrictCountInfo
		{
			public object Key;
			public TreeNode TreeNode;
			public double Value;
			public int AnzDistrikte;
			/// <summary>
			/// Returns Value divided by the current AnzDistrikte when AnzDistrikte + inc is
			/// positive and Value is not 0; otherwise double.MaxValue. inc only decides that
			/// condition.
			/// </summary>
			public double GetValuePerSub(int inc = 0) {
				if (AnzDistrikte + inc > 0 && Value != 0)
					return Value / AnzDistrikte;
				return double.MaxValue;
			}
		}

		/// <summary>
		/// Recursive collector for EnsureSubdistrictCount; it splits the value like EnsureCapacity
		/// but only records parents at the insertion level and changes nothing. Deleted districts
		/// and districts without a tree node are left out.
		/// </summary>
		private bool EnsureSubdistrictCount(PredefinedDistrict pd, PredefinedStructureHierarchy psh, int strukturIndex, int nInserInStrukturIndex, double dVerfügbar, DefineDistrictsTree.ParentInfo startAt, List<SubdistrictCountInfo> subDistrictInfos) {
			if (AutoGenOption != AutoGenOptions.AnzahlDistrikte) {
				throw new InvalidOperationException();
			}
			if (strukturIndex < 1 || strukturIndex >= psh.Strukturen.Count) return false;
			if (startAt != null) { if (startAt.Key == pd.Key && startAt.StrukturIndex == strukturIndex) startAt = null; } // start suchen
			PredefinedAggregationStructure childStrukt = psh.Strukturen[strukturIndex - 1];
			int nKeysCount = pd.KeysIn.Count;
			double dVerfügbarGeteilt = dVerfügbar / nKeysCount;
			bool bInsertHere = nInserInStrukturIndex == strukturIndex - 1;
			if (!bInsertHere) {
				// Fortfahren mit den enthaltenen Distrikten
				foreach (object key in pd.KeysIn) {
					PredefinedDistrict pdChild = childStrukt.Find(key);
					if (pdChild == null) continue;
					if (!EnsureSubdistrictCount(pdChild, psh, strukturIndex - 1, nInserInStrukturIndex, dVerfügbarGeteilt, startAt, subDistrictInfos)) return false;
				}
				return true;
			}
			else {
				if (startAt != null) {
					// Neue Distrikte folgen erst unterhalb _startAt
					return true;
				}
				if (pd.DistrictStates == DistrictStates.Deleted) return true;
				SubdistrictCountInfo pdsd = new SubdistrictCountInfo();
				pdsd.Key = pd.Key;
				pdsd.TreeNode = treeView1.FindNode(pd.Key, psh, strukturIndex);
				pdsd.Value = dVerfügbar;
				pdsd.AnzDistrikte = pd.KeysIn.Count;
				if (pdsd.TreeNode != null) subDistrictInfos.Add(pdsd);

				return true;
			}
		}
		#endregion


		#region Events der Controls (außer Treeview)
		/// <summary>
		/// Stores the current settings on the structure, then runs the cut for the whole tree.
		/// </summary>
		private void btnAusfuehren_Click(object sender, EventArgs e) {
			SaveSettings();
			EnsureCapacity(comboEbene.SelectedIndex, null);
		}

		private void btnAusfuehrenFuerMarkierte_Click(object sender, EventArgs e) {
			// Runs only below the selected tree node; without node info nothing happens.
			var pt = treeView1.GetNodeInfo(treeView1.SelectedNode);
			if (pt == null) return;
			EnsureCapacity(comboEbene.SelectedIndex, pt);
		}

		/// <summary>
		/// Updates buttons and tooltips from the selected node and the target text.
		/// Run-for-selected needs a node above the highlighted level and a non-empty target;
		/// run-all needs only the target. "_DISTRIKT_" in the texts is replaced by the node text or
		/// the entity name of the level below.
		/// </summary>
		private void EnableControls() {
			var nodeInfo = treeView1.GetNodeInfo(treeView1.SelectedNode);
			if (nodeInfo == null) {
				btnAusfuehrenFuerMarkierte.Text = locTxFuerMarkierungAusfuehren.Value;
				btnAusfuehrenFuerMarkierte.Enabled = false;
				btnDistriktLoeschen.ToolTipText = null;
				btnDistriktEinfuegen.ToolTipText = null;
			}
			else {
				btnAusfuehrenFuerMarkierte.Enabled = nodeInfo.StrukturIndex > treeView1.HighlightedStructureIndex;
				btnAusfuehrenFuerMarkierte.Text = string.Format(locTxFmtFuerAAusfuehren.Value, nodeInfo.NodeText);
				btnDistriktLoeschen.ToolTipText = localizedTextXLoeschen.Value.Replace("_DISTRIKT_", nodeInfo.NodeText);
				if (nodeInfo.StrukturIndex >= 1 && nodeInfo.StrukturIndex < Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen.Count) {
					string s = Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen[nodeInfo.StrukturIndex - 1].Struktur.GetEntityName(EntityNameArgs.Singular);
					btnDistriktEinfuegen.ToolTipText = localizedXHinzufuegen.Value.Replace("_DISTRIKT_", s);
				}
				else {
					btnDistriktEinfuegen.ToolTipText = null;
				}
			}
			btnAusfuehrenFuerMarkierte.AutoToolTip = false;
			btnAusfuehrenFuerMarkierte.ToolTipText = btnAusfuehrenFuerMarkierte.Enabled ? btnAusfuehrenFuerMarkierte.Text : null;
			bool bZiel = !string.IsNullOrEmpty(tbZiel.Text);
			btnAusfuehrenFuerMarkierte.Enabled &= bZiel;
			btnAusfuehren.Enabled= bZiel;

			// The cleanup is queued through Deferrer, so it reads the Enabled state of both
			// district buttons when it runs rather than now.
			Deferrer.EnqueueDeferredAction(RemoveTooltipDelayed);
		}

		private void RemoveTooltipDelayed() {
			if (!this.btnDistriktLoeschen.Enabled) btnDistriktLoeschen.ToolTipText = null;
			if (!this.btnDistriktEinfuegen.Enabled) btnDistriktEinfuegen.ToolTipText = null;
		}

		/// <summary>
		/// Tooltip text "count of X", where X is the plural entity name of the selected level or a
		/// generic districts text.
		/// </summary>
		private string BeschreibungZiel {
			get {
				string desc = GetBeschreibungAktuelleEbene(true);
				return $"{localizedTextAnzahl} {desc ?? (string)localizedTextDistrikte}";
			}
		}

		/// <summary>
		/// Plural entity name of the selected level, or of the next level up when bBasisebene is
		/// false; any failure, such as no selection or an index beyond the array, yields null.
		/// </summary>
		private string GetBeschreibungAktuelleEbene(bool bBasisebene) {
			try {
				var arr = Optimierungswizard.SelectedStructures.ToArray();
				int nIndex = comboEbene.SelectedIndex;
				if (!bBasisebene) nIndex++;
				var benutzteDaten = arr[nIndex];
				return benutzteDaten.GetEntityName(EntityNameArgs.Plural);
			}
			catch {
				return null;
			}
		}

		private void comboEbene_SelectedIndexChanged(object sender, EventArgs e) {
			// The tree highlights the chosen level; EnableControls compares node levels against
			// it.
			treeView1.HighlightedStructureIndex = comboEbene.SelectedIndex;
			toolStripComboBoxArt.ToolTipText = toolStripComboBoxArt_ToolTipText.Replace("_ANZ_", BeschreibungZiel);
			btnAusfuehren.ToolTipText = localizedTextFuerAlleXAusfuehren.Value.Replace("_DISTRIKTE_", GetBeschreibungAktuelleEbene(false));
			UpdateEbeneFuerAnzahlBausteine();
		}

		/// <summary>
		/// Sets EbeneFuerAnzahlBausteine to the base layer of the chosen level, or null without
		/// hierarchy or selection.
		/// </summary>
		private void UpdateEbeneFuerAnzahlBausteine() {
			IGeographicStructure alt = EbeneFuerAnzahlBausteine;
			if (Optimierungswizard.Optionen.PredefinedStructureHierarchy != null && comboEbene.SelectedIndex >= 0) {
				var strukt = Optimierungswizard.Optionen.PredefinedStructureHierarchy.Strukturen[comboEbene.SelectedIndex].Struktur;
				EbeneFuerAnzahlBausteine = strukt.BaseLayer;
			   }
			   else {
				EbeneFuerAnzahlBausteine = null;
			}
			// The district values depend on the base layer only in Count mode, so the caches are
			// reset only then. The granularity cache is not cleared.
			if (alt != EbeneFuerAnzahlBausteine && Optimierungswizard.Optionen.Data.ValueColumnAggregationMode == DataSourceAdapterAggregationModes.Count) {
				// caches updaten
				m_cache.Clear();
				m_fixedCache.Clear();
				m_maxValCache.Clear();
				m_estimatedValueCalculation.Invalidate();
				// Forces the tree to repaint so it requests fresh values.
				treeView1.Invalidate();
			}
		}
		#endregion

		#region Ereignisse des treeView
		/// <summary>
		/// Decides whether the tree may move a district. New districts are always allowed. An
		/// existing one may move only within the same top district, when its source parent may
		/// shrink, its destination may grow, the reference between district and parent is not
		/// locked, both parent chains have the same levels, and any assignment restriction of a
		/// differing level allows the pair.
		/// </summary>
		private void treeView1_Assign(object sender, DefineDistrictsTree.AllowAssignArgs e) {
			// Erlaubnis verweigern:
			e.Cancel = true;
			if (e.MovedDistrictIsNew) {
				e.Cancel = false;	// Erlaubnis neuer Distrikte:
				return;
			}
			var srcParent = e.MovedDistrictParentInfos.Last();
			var dstParent = e.DestinationParentInfos.Last();
			if (dstParent.Key != srcParent.Key && !e.MovedDistrictIsNew) {	// Keine Erlaubnis wenn sich die Kernzelle ändert
				return;
			}
			// Index 0 of a parent chain is the district itself and index 1 its direct parent.
			int srcIdx = e.MovedDistrictParentInfos[1].StrukturIndex;
			AggregationStructure _strukt = e.Hierarchie.Strukturen[srcIdx].Struktur;
			var _sdd = _strukt.DistrictPropertyStore.GetDistrictData(e.MovedDistrictParentInfos[1].Key);
			if (_sdd == null) return;
			if (_sdd.LockState.PreventShrinking) {
				return;
			}
			int dstIdx = e.DestinationParentInfos[0].StrukturIndex;
			AggregationStructure dstStrukt = e.Hierarchie.Strukturen[dstIdx].Struktur;
			var dstSdd = dstStrukt.DistrictPropertyStore.GetDistrictData(e.DestinationParentInfos[0].Key);
			if (dstSdd == null) return;
			if (dstSdd.LockState.PreventGrowing) {
				return;
			}
			var strukt = _strukt as IWritableReference;
			if (strukt != null && strukt.GetSpecificReferenceLock(e.MovedDistrictParentInfos[0].Key, e.MovedDistrictParentInfos[1].Key).Locked) {
				return;
			}

			// The chains are compared from the top down, for as many levels as the shorter one
			// has.
			for (int n = 0; n < Math.Min(e.DestinationParentInfos.Count, e.MovedDistrictParentInfos.Count); n++) {
				// hierarchie vergleichen:
				int iSource = e.MovedDistrictParentInfos.Count-n-1;
				int iDest = e.DestinationParentInfos.Count-n-1;
				var pdSource = e.MovedDistrictParentInfos[iSource];
				var pdDest = e.DestinationParentInfos[iDest];
				if (pdSource.StrukturIndex != pdDest.StrukturIndex) return;
				if (pdSource.Key != pdDest.Key) {
					AggregationStructure ast = e.Hierarchie.Strukturen[pdSource.StrukturIndex].Struktur;
					// pretest: Gibt es eine Zuweisungsbeschränkung (an pdSource.Key dürfen kein pdDest.Key angesichts der pdDest.StrukturIndex zugewiesen werden)
					IPretestAssignmentRestictions restict = ast.Reference as IPretestAssignmentRestictions;
					if (restict != null) {
						if (!restict.ExistNonatomarAssignmentRestiction(pdSource.Key, pdDest.Key)) {
							return;
						}
					}
				}
			}
			e.Cancel = false;
		}

		private void treeView1_SelectionChanged(object sender, EventArgs e) {
			EnableControls();
		}

		private void treeView1_StructureChanged(object sender, EventArgs e) {
			// Tree edits change the districts, so estimates are recomputed on the next data
			// request.
			m_estimatedValueCalculation.Invalidate();
		}
		#endregion

		private void toolStripComboBoxArt_SelectedIndexChanged(object sender, EventArgs e) {
			// A change of Art recomputes the suggested target and enables or disables the operator
			// combo.
			OnAfterAutoGenOptionChanged();
		}
	}
}
