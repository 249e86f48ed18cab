/*
 * A point-symbol analysis that hands its aggregation calculation to a BausteinAnalyseImplantat
 * held for its whole lifetime. The constructor hooks the implant's table-update callback and
 * routes both change events to a mask resync, and Dispose undoes these links. Nearly every
 * override forwards to the implant or merges its results with the base results. XML persistence
 * writes the base content first and then the implant as the "Implantat" child element.
 * AdaptPointStyles copies the layer's point-style image and size into the classification.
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
	[HideChildNodes]
	[DefaultResourceClass(typeof(AggregationAnalysis_Resources))]
	internal class BausteinAggregatAnalysePunktfoermig : SymbolanalyseWithColorHatch, IBausteinAggregatAnalyse, ISpecializedAnalysisEditingControllerFiltersProvider, ILTHelpAttributeProvider {
		/// <summary>
		/// Created in the constructor and never replaced, so members use it without a null check.
		/// Dispose only detaches it from this analysis.
		/// </summary>
		private BausteinAnalyseImplantat m_implantat;

		/// <summary>
		/// Runs once per type, before the first instance is created, so the property-spec
		/// description provider knows this type.
		/// </summary>
		static BausteinAggregatAnalysePunktfoermig() => LtPropertySpecTypeDescriptionProvider.Register(typeof(BausteinAggregatAnalysePunktfoermig));

		/// <summary>
		/// Das Implantat trägt die Berechnung; nach jeder Änderung wird die Maske der Berechnung nachgezogen.
		/// </summary>
		public BausteinAggregatAnalysePunktfoermig() {
			m_implantat = new BausteinAnalyseImplantat(this);
			// When the implant changes the tables, the aggregation table is rebuilt first and only
			// then is the result table invalidated.
			m_implantat.AnalyseUpdateTables = () => {
				InitAggregationTable();
				InvalidateResultTable();
			};
			// Both events use the same handler, so the implant's mask stays in step during
			// interactive editing as well as after committed changes.
			Changed += BausteinAggregatAnalyseFlaechig_Changed;
			ChangedWhileEditing += BausteinAggregatAnalyseFlaechig_Changed;
		}

		public override void Dispose() {
			// Clears the implant's back-reference and callback before the base disposal, so the
			// implant keeps no route back into this analysis.
			if(m_implantat != null) {
				m_implantat.Analyse = null;
				m_implantat.AnalyseUpdateTables = null;
			}
			Changed -= BausteinAggregatAnalyseFlaechig_Changed;
			ChangedWhileEditing -= BausteinAggregatAnalyseFlaechig_Changed;
			base.Dispose();
		}

		private void BausteinAggregatAnalyseFlaechig_Changed(object sender, LTComponentChangedEventArgs e) => m_implantat.SyncMask();

		public override string TypeDescription { get { return m_implantat.TypeDescription; } }
		protected override void InitAggregationTable() {
			m_implantat.InitAggregationTable();
			// Runs after the implant has built the table. The callback marks the data column with
			// InvalidColumnErrorText when the implant reports a data error.
			m_implantat.SetAggregationDataErrors(this, () => SetDataColumnError(InvalidColumnErrorText));
		}

		protected override void HandleAggregatesPropertyDescriptorChanged(PropertyDescriptor changedPropertyDescriptor) {
			// The stored format for the changed aggregate is cleared before the implant reacts to
			// the change.
			ClearFormatSetting(changedPropertyDescriptor);
			m_implantat.HandleAggregatesPropertyDescriptorChanged(changedPropertyDescriptor);
		}

		public override List<BindingDescriptor> GetBindingDesriptors() {
			// The base descriptors come first, and the implant appends its own to the same list.
			List<BindingDescriptor> result = base.GetBindingDesriptors();
			m_implantat.AddBindingDesriptors(result);
			return result;
		}

		public override bool DataSourceRequired { get { return m_implantat.DataSourceRequired; } }

		protected override void AddCustomResultColumns(DataSourceBase resultTable, List<Column> usedColumns) => m_implantat.AddCustomResultColumns(resultTable, usedColumns);

		protected override AnalysisEditor InternalGetEditor() => new Editors.BausteinAggregatAnalyseEditorPunktfoermig(this);
		protected override IIconProvider InternalGetTypeIconProvider() => m_implantat.GetTypeIconProvider();
		public override void ReadXml(System.Xml.XmlReader reader) {
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
			// Only the "Implantat" element goes to the implant, and all other elements go to the
			// base reader. OnAfterReadXml runs once, after every element has been read.
			h.AddCustomHandler("Implantat", m_implantat.ReadXml);
			h.ReadElements(base.ReadXml);
			m_implantat.OnAfterReadXml();
		}
		public override void WriteXml(System.Xml.XmlWriter writer) {
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
			h.WriteBaseClass(base.WriteXml);
			h.Write("Implantat", m_implantat);
		}
		protected override System.Collections.IEnumerable GetCurrentDataForDynamicKlassifizierung(int finalColumnIndex) {
			// A column aggregated in SourceColumn mode is classified on the "VAL" column of the
			// calculation's data source. Every other mode uses the base data.
			if(AgrregationModes[finalColumnIndex] == BriveVik.Data.Aggregation.AggregationMode.SourceColumn) {
				return m_implantat.Berechnung.ToDataSource().Columns["VAL"];
			} else {
				return base.GetCurrentDataForDynamicKlassifizierung(finalColumnIndex);
			}
		}

		[CategoryRes("Berechnung", 2)]
		[LtNestedObject]
		public IBaseLayerCalculation Berechnung {
			get { return m_implantat.Berechnung; }
			set { m_implantat.Berechnung = value; }
		}
		ISpecializedAnalysisEditingControllerFilters ISpecializedAnalysisEditingControllerFiltersProvider.GetSpecializedObjectFilter() => m_implantat.GetSpecializedObjectFilter();
		public void AdaptPointStyles() {
			// Each guard returns without changes when the layer, its style holder or a punctiform
			// style is missing.
			if(Layer == null) return;
			IHasStyle hasStyle = Layer.LogicalLayer as IHasStyle;
			if(hasStyle == null) return;
			BasicPunctiformStyle style = hasStyle.GetStyle() as BasicPunctiformStyle;
			if(style == null) return;

			if(style.TransparentImage != null) {
				// Each class receives its own clone of the transparent image, so no two classes
				// hold the same image object.
				foreach(Werteklasse klasse in ((GenericKlassifizierteAnalyseImplementation)SymbolanalyseImplementation).KlassifizierungForm.Klassen) {
					klasse.Tag = style.TransparentImage.Clone();
				}
			}
			// Converts the style size into layer units. For example, Size 2 at 0.5 cm per
			// coordinate gives 1, which is passed as both size arguments.
			float size = style.Size * Layer.GetCmPerCoord();
			((GenericKlassifizierteAnalyseImplementation)SymbolanalyseImplementation).KlassifizierungGroesse.ApplySizes(size, size);
		}

		LTHelpAttribute ILTHelpAttributeProvider.GetHelpAttribute() => m_implantat.GetHelpAttribute();
		protected override IEnumerable<ErrorStateItem> InternalGetErrors(bool ready) {
			// The enumeration is lazy and yields the implant's errors before the base errors.
			foreach(ErrorStateItem error in BausteinAnalyseImplantat.GetErrors(this, m_implantat)) {
				yield return error;
			}
			foreach(ErrorStateItem error in base.InternalGetErrors(ready)) {
				yield return error;
			}
		}
		protected override IEnumerable<IExternalResource> IntlGetExternalResources() {
			// The base resources are turned into a list, and the implant's resources are appended
			// after them.
			List<IExternalResource> result = base.IntlGetExternalResources().ToList();
			result.AddRange(m_implantat.GetExternalResources());
			return result;
		}
	}
}
