/*
 * Keeps one OuterColumnNameDef per result column, so that SetColumnName gives a column with the
 * same origin the same generated name each time the view is rebuilt.
 */
using BriveVik.Common.Collections;
using BriveVik.Data.Common;
using BriveVik.Common.Xml;
using System.Linq;
using System.Xml.Serialization;
using System;
using System.Xml.Schema;
using BriveVik.Common.Serialization;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	public class OuterColumnNamesCollection : NotifyingCollection<OuterColumnNameDef>
	{
		public OuterColumnNamesCollection()
		{
		}

		private OuterColumnNameDef ToOuterColumnName(Column c, string sourceItemName)
		{
			return new OuterColumnNameDef
			{
				InnermostColumnName = c.InnerMostColumnName,
				SourceItemName = sourceItemName,
				ColumnDataType = c.DataType,
				OuterColumnName = c.Name
			};
		}

		public void Add(Column c, string sourceItemName)
		{
			Add(ToOuterColumnName(c, sourceItemName));
		}

		/// <summary>
		/// Infrastructure columns keep their names. Otherwise a record with the same origin
		/// supplies the outer name; if there is none, the column is named DBV_ plus a new GUID. The
		/// rename happens before Add, so the new record stores that generated name.
		/// </summary>
		public void SetColumnName(Column c, string sourceItemName)
		{
			if (c.IsInfrastructureColumn)
			{
				return;
			}
			OuterColumnNameDef ocn = ToOuterColumnName(c, sourceItemName);
			OuterColumnNameDef outerColumnNameDef = this.Where((OuterColumnNameDef _c) => OuterColumnNameDef.EqualsExceptName(ocn, _c)).FirstOrDefault();
			if (outerColumnNameDef != null)
			{
				c.Name = outerColumnNameDef.OuterColumnName;
				return;
			}
			c.Name = $"DBV_{Guid.NewGuid().ToString()}";
			Add(c, sourceItemName);
		}
	}
}
