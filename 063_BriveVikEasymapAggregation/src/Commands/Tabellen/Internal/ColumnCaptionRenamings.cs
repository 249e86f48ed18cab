/*
 * Remembers each column's caption by column name and later puts that caption back on a column with
 * the same name, so captions carry over to rebuilt columns. Clone copies the entries into a new
 * dictionary, so the two copies change independently.
 */
using BriveVik.Data.Common;
using System;
using System.Collections.Generic;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	public class ColumnCaptionRenamings : ICloneable
	{
		private Dictionary<string, string> m_colNameToCaption = new Dictionary<string, string>();

		public ColumnCaptionRenamings()
		{
		}

		public void AddColumn(Column c)
		{
			m_colNameToCaption[c.Name] = c.Caption;
		}

		public void DoRenameColumn(Column c)
		{
			if (!(c.Name == null) && m_colNameToCaption.TryGetValue(c.Name, out var value) && !c.Caption.Equals(value))
			{
				c.Caption = value;
			}
		}

		public object Clone()
		{
			ColumnCaptionRenamings columnCaptionRenamings = new ColumnCaptionRenamings();
			foreach (KeyValuePair<string, string> item in m_colNameToCaption)
			{
				columnCaptionRenamings.m_colNameToCaption.Add(item.Key, item.Value);
			}
			return columnCaptionRenamings;
		}
	}
}
