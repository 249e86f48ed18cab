/*
 * Inspects data sources without knowing their element type. It finds the runtime type of the first
 * non-null item, counts items, and checks whether a table column can be read as numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Inspection
{
	public static class DataInspector
	{
		/// <summary>
		/// Returns null for an empty or all-null sequence, and also when enumeration throws.
		/// </summary>
		public static Type GetDataType(IEnumerable e)
		{
			try 
			{
                IEnumerator it = e.GetEnumerator();
				while (it.MoveNext())
				{
                    if (it.Current != null)
                        return it.Current.GetType();
				}
				return null;
			} 
			catch
			{
				return null;
			}
		}


		public enum ToleranzModus { Schnell, Genau };
		
		public static bool CheckNumeric( IDataTable dt, string sColumn, ToleranzModus tm )
		{
			DataColumn c = dt.Columns[sColumn];
            
			if (c == null) 
				return false;
			
			int nOrdinal = c.Ordinal;
			
			if (!LTComponentHelper.MatchType( c.DataType, typeof( IConvertible) )  )
				return false;

			// Non-string IConvertible columns count as numeric without any value being read.
			if (c.DataType != typeof(string))
				return true;

			// Genau tests every row. Schnell steps by a tenth of the row count: 250 rows gives
			// step 25 and tests rows 0, 25, …, 225.
			int r = tm ==  ToleranzModus.Genau ? 1 : Math.Max(1, dt.RowCount/10);
			
			for (int i=0; i< dt.RowCount; i+=r )
			{
				try
				{
					Convert.ToDouble( dt[i,nOrdinal] );
				}
				catch
				{
					return false;
				}
			}
			return true;
		}

		public static int GetDataCount(IEnumerable e)
		{
			if (e == null)
				return 0;
		
			if (e is ICollection)
				return (e as ICollection).Count;


			if (e is IList)
				return (e as IList).Count;
			
			int n = 0;
            IEnumerator it = e.GetEnumerator();
			while (it.MoveNext())
				n++;

            return n;
		}

	}
}
