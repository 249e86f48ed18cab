/*
 * Exposes rows of values by column index through IKeyData. KeyData reads one key's row from an
 * analysis's aggregated table, and KeyDataArray wraps a plain object array. KeyDataHelper adds
 * extension methods that copy a row into an array or test whether all its values are null.
 */
using System;
using Lt = BriveVik;

namespace BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen
{
	public static class KeyDataHelper
	{
		/// <summary>
		/// Falls null hier an der Quelle esrucht wird, wird null zerückgegeben.
		/// Falls this leer ist, wird ein leeres Array zrückgegeben.
		/// </summary>
		public static object[] ToArray(this IKeyData kd)
		{
			if(kd == null)
				return null;

			var retVal = new object[kd.Length];
			for(int i = 0; i < kd.Length; ++i)
				retVal[i] = kd[i];
			return retVal;
		}
		public static bool AllValuesAreNull(this IKeyData kd)
		{
			// A null row counts as not all-null, while an empty row counts as all-null.
			if(kd == null)
				return false;

			for(int i = 0; i < kd.Length; ++i)
			{
				if(kd[i] != null)
					return false;
			}
			return true;
		}
	}
	public class KeyData: IKeyData
	{
		private Lt.Maps.Analysis.Mapbased.MapBasedAnalysis m_analyse;
		private object m_key;
		public KeyData(Lt.Maps.Analysis.Mapbased.MapBasedAnalysis analyse, object key)
		{
			this.m_analyse = analyse;
			this.m_key = key;
		}

		#region interface IKeyData
		#region IKeyData Members
		public int Length
		{
			// The length follows the analysis's data column names, so it changes when those names
			// change.
			get { return m_analyse.DataColumnNames.Count; }
		}
		public object this[int n]
		{
			get
			{
				try
				{
					// Data index n reads table column n + 1, e.g. index 0 reads column 1.
					return m_analyse.AggregatedTable.GetValueByKey(m_key, n + 1);
				}
				catch(Exception e)
				{
					// Any failure of the lookup is traced and yields null instead of throwing.
					Lt.Common.Logging.TraceHelper.TraceError(e, true);
					return null;
				}
			}
		}
		#endregion
		#endregion
	}
	public class KeyDataArray: IKeyData
	{
		private object[] m_data;
		public KeyDataArray(int nLength)
		{
			m_data = new object[nLength];
		}
		public KeyDataArray(object[] data)
		{
			// The array reference is kept, so the setter writes through to the caller's array.
			m_data = data;
		}

		#region interface IKeyData
		#region IKeyData Members
		public int Length
		{
			get { return m_data.Length; }
		}
		public object this[int n]
		{
			get { return m_data[n]; }
			set { m_data[n] = value; }
		}
		#endregion
		#endregion
	}
}
