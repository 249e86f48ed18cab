/*
 * Copies records from an IDataReader into rows of a target DataTable, converting each value to the
 * target column's type. BuildColumnMapping pairs each target column with the source column of the
 * same name, and ReadRow then reads the reader by those source indexes, so the source schema must
 * list its columns in the reader's ordinal order. Failed lookups and conversions do not throw;
 * they leave DBNull and a column error on the row. GetMergedSchema builds a schema from the source
 * columns that takes caption, type and extended properties from same-named target columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace BriveVik.Data
{
	/// <summary>
	/// 
	/// </summary>
	public static class DataHelper
	{
		/// <summary>
		/// 
		/// </summary>
		public static Dictionary<int, int> BuildColumnMapping(DataTable targetSchema, DataTable sourceSchema)
		{
			// Keys are target column indexes and values are source indexes or -1, e.g. target [Id,
			// Name] with source [Name, Text] gives {0: -1, 1: 0}.
			Dictionary<int, int> dic = new Dictionary<int, int>();
			for (int i = 0; i < targetSchema.Columns.Count; i++)
			{
				int j = sourceSchema.Columns.IndexOf(targetSchema.Columns[i].ColumnName); // kann -1 sein!
				dic.Add(i, j);
			}
			return dic;
		}

		/// <summary>
		/// 
		/// </summary>
		public static DataRow ReadRow(DataTable tbl, IDataReader rdr, Dictionary<int, int> columnMapping, IFormatProvider format)
		{
			// NewRow creates a row with the table's schema but does not add it, so the caller has
			// to add the returned row to a table.
			DataRow dr = tbl.NewRow();
            double dbl;
			foreach( KeyValuePair<int, int> kvp in columnMapping)
			{
				DataColumn dc = tbl.Columns[kvp.Key];
				// A target column with no source column keeps its default value and is only
				// flagged with a column error.
				if (kvp.Value == -1)
				{
					dr.SetColumnError(kvp.Key, DataSource_Resources.SpalteWurdeNichtGefunden);
				}
				else
				{
					try
					{						
						object v = rdr.GetValue(kvp.Value);
						if (v == null || v == System.DBNull.Value)
						{
							dr[kvp.Key] = System.DBNull.Value;
							continue;
						}
						// Text read into a value-type column is parsed as a double with the given
						// format, then the column converts it to its own type on assignment, e.g.
						// "1,5" with a German culture becomes 1.5. Date text, and Boolean text that is
						// no number such as "true", are converted to the column type below instead.
						if (dc.DataType.IsValueType && !v.GetType().IsValueType && dc.DataType != typeof(DateTime)
							&& (dc.DataType != typeof(bool) || double.TryParse(v.ToString(), NumberStyles.Any, format, out dbl)))
						{
                            if (double.TryParse(v.ToString(), NumberStyles.Any, format, out dbl))
                            {
                                dr[kvp.Key] = dbl; // erstmal as double!
                            }
                            else { 
                                dr[kvp.Key] = System.DBNull.Value;
                                dr.SetColumnError(kvp.Key, DataSource_Resources.FehlerBeiDerTypenumwandlung);
                            }
						}
                        else if (v is IConvertible) {
                            // Other convertible values, such as text for a DateTime or string
                            // column, are converted by Convert.ChangeType using the given format.
                            dr[kvp.Key] = System.Convert.ChangeType(v, dc.DataType, format);
                        }
                        else if (v is byte[])
                        {
                            // Byte arrays are not IConvertible, so a fixed resource text is stored
                            // in place of the bytes.
                            dr[kvp.Key] = DataSource_Resources.txtBinaryData;
                        }
                        else
                        {
                            dr[kvp.Key] = v.ToString();
						}
					}
					catch
					{
						// Any exception from reading or converting the value, including one raised
						// when the row rejects the assigned value, ends here.
						dr[kvp.Key] = System.DBNull.Value;
						dr.SetColumnError(kvp.Key, DataSource_Resources.FehlerBeiDerTypenumwandlung);
					}
				}
			}

			return dr;
		}

		/// <summary>
		/// 
		/// </summary>
		public static DataTable GetMergedSchema(DataTable srcSchema, DataTable targetSchema)
		{
			if (srcSchema == null)
			{
				return null;
			}
			// Clone copies the column structure without rows, so DataType can still be changed
			// below, which a column already holding data does not allow.
			DataTable dtResult = srcSchema.Clone();
            foreach (DataColumn dc in srcSchema.Columns)
			{
                DataColumn dcSrc = dtResult.Columns[dc.ColumnName];
                DataColumn dcDst = targetSchema.Columns[dc.ColumnName];
                // Columns only in the source keep their cloned definitions, and columns only in
                // the target are not added.
                if (dcDst != null && dcSrc != null)
                {
                    dcSrc.Caption = dcDst.Caption;
                    // -1 removes any length limit inherited from the source column.
                    dcSrc.MaxLength = -1;
                    dcSrc.DataType = dcDst.DataType;

                    foreach (System.Collections.DictionaryEntry de in dcDst.ExtendedProperties)
                    {
                        dcSrc.ExtendedProperties[de.Key] = de.Value;
                    }

					IFormatSetting ifs = FormatSettings.FormatSettingsProvider.Current.FromDataColumn(dcSrc);
					FormatSettings.FormatSettingsProvider.Current.ToDataColumn(dcSrc, ifs);
                }
			}
			return dtResult;
		}

	}
}
