using System;
using System.Collections.Generic;
using System.Text;

using BriveVik.Data.Common;
using BriveVik.Data.Matching.Tags;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	/// <summary>
	/// Builds the automatic tooltip text of a map-based analysis: one line "Caption:\t[column]"
	/// for every data column the analysis names.
	/// </summary>
	public class TooltipAutoGenerator
	{
		protected MapBasedAnalysis m_analysis;

		public TooltipAutoGenerator(MapBasedAnalysis analysis)
		{
			m_analysis = analysis;
			RequiresAggregationModes = true;
		}

		/// <summary>
		/// Whether the column tags ask for an aggregation mode; editors whose analysis fixes the
		/// aggregation switch it off.
		/// </summary>
		public bool RequiresAggregationModes { get; set; }

		private void AppendColumn(HashSet<string> hsColumns, StringBuilder sb, string columnName)
		{
			Tag tag = new Tag();
			tag.ColumnName = columnName;

			Column col = m_analysis.BaseTable?.Columns[tag.ColumnName];
			tag.ColumnCaption = (col == null) ? null : col.Caption;
			tag.AggregationModeRequired = RequiresAggregationModes ? Tag.TriBool.True : Tag.TriBool.DontKnow;
			string text = tag.ToStringColumnName();
			if (hsColumns.Contains(text))
				return;
			sb.AppendFormat("{0}:\t{1}\r\n", tag.ColumnCaption, text);
			hsColumns.Add(text);
		}

		public void GenerateTooltip(object sender, PageTooltip.TooltipTextEventArgs e)
		{
			StringBuilder sb = new StringBuilder();
			HashSet<string> hsColumns = new HashSet<string>();
			for (int i = 0; i < m_analysis.DataColumnNames.Count; ++i)
			{
				// Data columns the analysis leaves empty are not listed.
				if (string.IsNullOrEmpty(m_analysis.DataColumnNames[i]))
					continue;
				AppendColumn(hsColumns, sb, m_analysis.DataColumnNames[i]);
			}
			e.Text = sb.ToString();
		}
	}
}
