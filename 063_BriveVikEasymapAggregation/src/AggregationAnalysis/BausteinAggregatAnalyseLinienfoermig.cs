/*
 * Colours lines by district using values from a BausteinAnalyseImplantat built in the constructor,
 * which holds most of the analysis logic. Calculation, binding descriptors, icons, help, filters,
 * errors and external resources are forwarded to that implant. Through AnalyseUpdateTables the
 * implant has the aggregation table rebuilt and the result table invalidated, and change events
 * resync its mask. The implant reads its own "Implantat" XML element, and OnAfterReadXml runs
 * after all elements are read.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Expressions;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Help;
#endregion


namespace BriveVik.Easymap.Aggregation.AggregationAnalysis {
	/// <summary>
	/// Bausteinanalyse als Linienfärbung: die Werte kommen aus der Berechnung des Implantats
	/// (<see cref="BausteinAnalyseImplantat"/>), gruppiert nach den Distrikten der Struktur.
	/// </summary>
	[HideChildNodes]
	[DefaultResourceClass(typeof(AggregationAnalysis_Resources))]
	internal class BausteinAggregatAnalyseLinienfoermig : EinfacheLinienfaerbung, IBausteinAggregatAnalyse, ISpecializedAnalysisEditingControllerFiltersProvider, ILTHelpAttributeProvider {
		/// <summary>
		/// Set once in the constructor; every forwarding member below depends on it.
		/// </summary>
		private BausteinAnalyseImplantat m_implantat;

		static BausteinAggregatAnalyseLinienfoermig() => LtPropertySpecTypeDescriptionProvider.Register(typeof(BausteinAggregatAnalyseLinienfoermig));

		public BausteinAggregatAnalyseLinienfoermig() {
			m_implantat = new BausteinAnalyseImplantat(this);
			// When the implant signals stale tables, the aggregation table is rebuilt before the
			// result table is invalidated, so the result is recomputed from current aggregates.
			m_implantat.AnalyseUpdateTables = () => {
				InitAggregationTable();
				InvalidateResultTable();
			};
			// Changes during editing resync the implant's mask just like ordinary changes.
			Changed += Analyse_Changed;
			ChangedWhileEditing += Analyse_Changed;
		}

		public override void Dispose() {
			// Detaching the implant's analysis reference and callback stops it from calling back
			// after disposal; event handlers go before base.Dispose.
			if(m_implantat != null) {
				m_implantat.Analyse = null;
				m_implantat.AnalyseUpdateTables = null;
			}
			Changed -= Analyse_Changed;
			ChangedWhileEditing -= Analyse_Changed;
			base.Dispose();
		}

		private void Analyse_Changed(object sender, LTComponentChangedEventArgs e) => m_implantat.SyncMask();

		public override string TypeDescription { get { return m_implantat.TypeDescription; } }

		protected override void InitAggregationTable() {
			m_implantat.InitAggregationTable();
			// The implant receives a delegate that flags the data column with
			// InvalidColumnErrorText.
			m_implantat.SetAggregationDataErrors(this, () => SetDataColumnError(InvalidColumnErrorText));
		}

		protected override void HandleAggregatesPropertyDescriptorChanged(PropertyDescriptor changedPropertyDescriptor) {
			// The stale format setting is cleared before the implant handles the descriptor
			// change.
			ClearFormatSetting(changedPropertyDescriptor);
			m_implantat.HandleAggregatesPropertyDescriptorChanged(changedPropertyDescriptor);
		}

		public override List<BindingDescriptor> GetBindingDesriptors() {
			List<BindingDescriptor> result = base.GetBindingDesriptors();
			m_implantat.AddBindingDesriptors(result);
			return result;
		}

		public override bool DataSourceRequired { get { return m_implantat.DataSourceRequired; } }

		protected override void AddCustomResultColumns(DataSourceBase resultTable, List<Column> usedColumns) => m_implantat.AddCustomResultColumns(resultTable, usedColumns);

		/// <summary>
		/// Only this member differs from the surface variant: it opens the line-specific editor.
		/// </summary>
		protected override AnalysisEditor InternalGetEditor() => new Editors.BausteinAggregatAnalyseEditorLinienfoermig(this);
		protected override IIconProvider InternalGetTypeIconProvider() => m_implantat.GetTypeIconProvider();

		public override void ReadXml(System.Xml.XmlReader reader) {
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
			// The custom handler routes "Implantat" to the implant while base.ReadXml takes the
			// rest; OnAfterReadXml follows the complete read.
			h.AddCustomHandler("Implantat", m_implantat.ReadXml);
			h.ReadElements(base.ReadXml);
			m_implantat.OnAfterReadXml();
		}

		public override void WriteXml(System.Xml.XmlWriter writer) {
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
			// Base content is written first and the implant afterwards as "Implantat".
			h.WriteBaseClass(base.WriteXml);
			h.Write("Implantat", m_implantat);
		}

		protected override System.Collections.IEnumerable GetCurrentDataForDynamicKlassifizierung(int finalColumnIndex) {
			// SourceColumn mode classifies by the "VAL" column of the calculation's data source;
			// other modes fall back to the base data.
			if(AgrregationModes[finalColumnIndex] == BriveVik.Data.Aggregation.AggregationMode.SourceColumn) {
				return m_implantat.Berechnung.ToDataSource().Columns["VAL"];
			} else {
				return base.GetCurrentDataForDynamicKlassifizierung(finalColumnIndex);
			}
		}

		/// <summary>
		/// The setter and getter only forward, so the value lives in the implant and is saved with
		/// it.
		/// </summary>
		[CategoryRes("Berechnung", 2)]
		[LtNestedObject]
		public IBaseLayerCalculation Berechnung {
			get { return m_implantat.Berechnung; }
			set { m_implantat.Berechnung = value; }
		}

		ISpecializedAnalysisEditingControllerFilters ISpecializedAnalysisEditingControllerFiltersProvider.GetSpecializedObjectFilter() => m_implantat.GetSpecializedObjectFilter();

		LTHelpAttribute ILTHelpAttributeProvider.GetHelpAttribute() => m_implantat.GetHelpAttribute();

		protected override IEnumerable<ErrorStateItem> InternalGetErrors(bool ready) {
			// Implant errors are reported ahead of the base errors, produced lazily during
			// enumeration.
			foreach(ErrorStateItem error in BausteinAnalyseImplantat.GetErrors(this, m_implantat)) {
				yield return error;
			}
			foreach(ErrorStateItem error in base.InternalGetErrors(ready)) {
				yield return error;
			}
		}

		protected override IEnumerable<IExternalResource> IntlGetExternalResources() {
			// The implant's external resources are appended after the base list.
			List<IExternalResource> result = base.IntlGetExternalResources().ToList();
			result.AddRange(m_implantat.GetExternalResources());
			return result;
		}
	}
}
