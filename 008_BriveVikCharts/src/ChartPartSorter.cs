/*
 * Maps a display position to a chart part index according to a sort mode, and supplies the
 * property-grid converter for that mode. User-defined order is the identity; the other modes sort
 * an index array once, on first access, by the values it points to.
 */
using BriveVik.Common.TypeConverter;
using System;

namespace BriveVik.Charts
{
	public class ChartPartSortModesTypeConverter : KlartextTypeConverter
	{
		public ChartPartSortModesTypeConverter()
			: base(new object[] { ChartPartSortModes.Userdefined, ChartPartSortModes.Descending, ChartPartSortModes.Ascending },
					new string[] { Charts.ChartPartSortModes_Userdefined, Charts.ChartPartSortModes_Descending, Charts.ChartPartSortModes_Ascending })
		{
		}
	}

	public class ChartPartSorter
	{
		private double?[] m_values;
		private int[] m_iteration;
		ChartPartSortModes m_sm;

		public ChartPartSorter(double?[] values, ChartPartSortModes sm)
		{
			if (values == null)
				throw new ArgumentNullException();

			m_values = values;
			this.m_sm = sm;
		}

		public int Count
		{
			get { return m_values.Length; }
		}

		public int this[int n]
		{
			get { return GetChartPartAt(n); }
		}

		public int GetChartPartAt(int n)
		{
			if (m_sm == ChartPartSortModes.Userdefined)
				return n;

			// Built once; later changes to the values array do not re-sort it.
			if (m_iteration == null)
				CalcIteration();

			return m_iteration[n];
		}

		private void CalcIteration()
		{
			m_iteration = new int[m_values.Length];
			for (int n = 0; n < m_values.Length; n++)
				m_iteration[n] = n;

			Array.Sort(m_iteration, new Comparison<int>(CompareIndirect));
		}

		private int CompareIndirect(int n, int m)
		{
			// Missing values count as double.MinValue, so they come first ascending and last
			// descending. Example: 3, null, 5 descending → 2, 0, 1.
			double value_n = !m_values[n].HasValue ? double.MinValue : m_values[n].Value;
			double value_m = !m_values[m].HasValue ? double.MinValue : m_values[m].Value;

			int result = value_n.CompareTo(value_m);
			if (m_sm == ChartPartSortModes.Descending)
				result = -result;
			return result;
		}
	}
}
