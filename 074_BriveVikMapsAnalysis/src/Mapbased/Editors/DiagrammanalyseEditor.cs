using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Charts;
using BriveVik.Charts.Winforms;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.PropertyPages;
using IMultiChartEditor = BriveVik.Charts.Winforms.IMultiChartEditor;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	/// <summary>
	/// Editor of the map-based diagram analysis: the chart's own editors (data columns, segments,
	/// chart properties), then labelling and tooltips, as the record-based diagram analysis's editor.
	/// </summary>
	public class DiagrammanalyseEditor : MapBasedAnalysisEditor
	{
		Diagrammanalyse m_da;
		IMultiChartEditor[] m_mces;

		public DiagrammanalyseEditor(Diagrammanalyse da)
			: base(da)
		{
			m_da = da;
		}

		public override void Dispose()
		{
			ReleaseChartEditors();
			base.Dispose();
		}

		// Each chart editor is unsubscribed before it is disposed, so a disposed editor cannot
		// write column names back. The list is taken first: disposing a page disposes this editor.
		void ReleaseChartEditors()
		{
			var mces = m_mces;
			m_mces = null;
			if (mces != null) foreach (IMultiChartEditor mce in mces)
				{
					mce.DataColumnNamesChanged -= Diagrammanalyse_DataColumnNamesChanged;
					if (mce is IDisposable) ((IDisposable)mce).Dispose();
				}
		}

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			var pps = base.GetPropertyPages(oNav);
			ReleaseChartEditors();
			m_mces = EditorFactory.GetEditor(EditorOptions.All, m_da.Chart);
			TraceHelper.Assert(m_mces != null, false);

			// The chart's columns are those of the analysis's table, aggregated per area.
			if (m_mces != null) foreach (IMultiChartEditor mce in m_mces)
				{
					mce.Table = m_da.BaseTable;
					mce.DataColumnNames = m_da.DataColumnNames.ToArray();
					mce.DataColumnNamesChanged += Diagrammanalyse_DataColumnNamesChanged;
					SimpleChartProperties.MergeWithOtherProperties(mce, m_da);
					pps.Add((UserControl)mce);
				}
			InsertLabellingPage(pps, MapbasedAnalysisEditors_Resources.Diagrammtext, MapbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole);
			InsertTooltipPage(pps, MapbasedAnalysisEditors_Resources.Tooltipps);

			if (m_mces != null) foreach (IMultiChartEditor mce in m_mces)
					mce.EnsureValidSettings();
			return pps;
		}

		void Diagrammanalyse_DataColumnNamesChanged(object sender, EventArgs e)
		{
			IMultiChartEditor mce = sender as IMultiChartEditor;
			m_da.DataColumnNames.Clear();
			m_da.DataColumnNames.AddRange(mce.DataColumnNames);
		}

		protected override void OnFinalTableChanged()
		{
			base.OnFinalTableChanged();
			if (m_mces != null) foreach (IMultiChartEditor mce in m_mces)
					mce.Table = m_da.BaseTable;
		}
	}
}
