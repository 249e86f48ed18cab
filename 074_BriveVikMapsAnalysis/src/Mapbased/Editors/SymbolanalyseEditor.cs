/*
 * Provides editors for Symbolanalyse. The base editor invalidates the symbol layer's size sort
 * when created and allows label editing with symbol-specific explanation text. It also adds load
 * and save symbol set commands to the classify editor. The colour-hatch subclass forces
 * SeparatedList aggregation on the first data column and, for such columns, classifies from the
 * base table column found by name.
 */
using BriveVik.Data.Aggregation;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.Common.SymbolSets;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;

using Lt = BriveVik;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	public class SymbolanalyseEditor : ClassifiedAnalysisEditor
	{
		public SymbolanalyseEditor(Symbolanalyse sa): base(sa)
		{
			var sl = m_analysis.AnalyseLayer as BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer;
			sl?.InvalidateSizeSort();
		}
		protected override string GetLabellingErlaeuterung()
		{
			return MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole;
		}
		protected override bool AllowEditLabels()
		{
			return true;
		}
		protected override void OnAddCustomClassifyCommands(Classify.WinForms.UI.EditCtrlCommands.ISupportsExternalCommands suppExtCmds)
		{
			base.OnAddCustomClassifyCommands(suppExtCmds);
			EditCtrlCommandLoadSymbolSet.AddToEditorCommands(suppExtCmds);
			EditCtrlCommandSaveSymbolSet.AddToEditorCommands(suppExtCmds);
		}
	}
	public class SymbolanalyseWithColorHatchEditor : SymbolanalyseEditor
	{
		public SymbolanalyseWithColorHatchEditor(Symbolanalyse sa): base(sa)
		{
		}
		protected override void InitializeAnalysisWithDefaults(PropertyPages.IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
		{
			// The finally block ensures EndSetDataSettings runs even when base initialisation
			// throws, e.g. when no layer is found.
			m_analysis.BeginSetDataSettings();
			try
			{
				// Asserts the expected mode before the defaults run, then sets it again afterwards
				// regardless.
				Lt.Common.Logging.TraceHelper.Assert(m_analysis.AgrregationModes[FirstDataColumnIndex] == AggregationMode.SeparatedList);
				base.InitializeAnalysisWithDefaults(oNav, reason);
				m_analysis.AgrregationModes[FirstDataColumnIndex] = AggregationMode.SeparatedList;
			}
			finally
			{
				m_analysis.EndSetDataSettings();
			}
		}
		protected override TypedData InternalGetCurrentDataForKlassifizierung(int i)
		{
			// The mode lookup is offset by FirstDataColumnIndex but the name lookup uses i
			// directly, e.g. i = 0 checks mode index 1 and name index 0.
			var mycol = FirstDataColumnIndex + i;
			var m_sa = (Symbolanalyse)this.m_sa;
			// Other modes fall back to the base editor's current data for this index.
			if(m_sa.AgrregationModes[mycol] == AggregationMode.SeparatedList)
				return m_sa.BaseTable.Columns[m_sa.DataColumnNames[i]];
			return GetCurrentDataForKlassifizierung(i);
		}
	}
}
