/*
 * Builds a default tooltip text for a record-based analysis, with one line per distinct data
 * column giving its caption, a tab and the column's tag reference. Columns that the event
 * arguments mark to skip are left out. When nothing remains and the analysis has persistent IDs,
 * the ID column is used instead.
 */
namespace BriveVik.Maps.Analysis.Recordbased.Editors
{
  using System;
  using System.Collections.Generic;
  using System.Text;

  using BriveVik.Data.Common;
  using BriveVik.Data.Matching.Tags;
  using BriveVik.Maps.Analysis.PropertyPages;

  public class TooltipAutoGenerator
  {
    protected RecordbasedAnalysis m_analysis;

    public TooltipAutoGenerator(RecordbasedAnalysis analysis)
    {
      m_analysis = analysis;
    }

    private void AppendColumn(HashSet<string> hsColumns, StringBuilder sb, string columnName)
    {
      Tag tag = new Tag();
      tag.ColumnName = columnName;

      //optional, wenn Column bekannt, in TooltipTag rein
      Column col = m_analysis.Table.Columns[tag.ColumnName];
      // The caption is null for columns not in the table; AppendFormat then prints an empty
      // caption before the tab.
      tag.ColumnCaption = (col == null) ? null : col.Caption;
      tag.AggregationModeRequired = Tag.TriBool.DontKnow;
      string text = tag.ToStringColumnName();
      // Duplicate column references are written only once.
      if (hsColumns.Contains(text))
        return;
      sb.AppendFormat("{0}:\t{1}\r\n", tag.ColumnCaption, text);
      hsColumns.Add(text);
    }

    public void GenerateTooltip(object sender, PageTooltip.TooltipTextEventArgs e)
    {
      StringBuilder sb = new StringBuilder();
      HashSet<string> hsColumns = new HashSet<string>();
      // Columns - not containing the calculated ones
      for (int i = 0; i < m_analysis.DataColumnNames.Count; ++i) {
        if (e.ShouldSkip(m_analysis, i)) continue;
        AppendColumn(hsColumns, sb, m_analysis.DataColumnNames[i]);
      }
      // This fallback keeps the tooltip from being empty when every data column was skipped,
      // provided the analysis has persistent IDs.
      if (hsColumns.Count == 0 && m_analysis.HasPersistentObjectIDs) {
        AppendColumn(hsColumns, sb, m_analysis.IDColumn);
      }
      e.Text = sb.ToString();
    }
  }
}
