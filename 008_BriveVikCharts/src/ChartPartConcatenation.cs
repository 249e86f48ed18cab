/*
 * Temporarily folds values below a threshold into one rest part for a one-dimensional chart.
 * BeginConcatChartParts builds the reduced parts and values, installs the parts through the
 * supplied callback and swaps the caller's array; EndConcatChartParts puts both originals back.
 * Calls must be paired on the same instance, since End relies on the state Begin left.
 */
using BriveVik.Charts.Internal;
using BriveVik.Drawing;
using System;
using System.Collections.Generic;

namespace BriveVik.Charts
{
	public class ChartPartConcatenation
	{
		BaseOneDimChart m_c;
		double?[] m_orgValues;
		double?[] m_tmpValues;
		double m_threshold;
		ChartPart m_cpRest;

		ChartPartCollection m_orgChartParts;
		ChartPartCollection m_tmpChartParts = new ChartPartCollection();
		Action<ChartPartCollection> m_funcSetChartParts;

		public ChartPartConcatenation(BaseOneDimChart c, Brush brRest, string sRest, double threshold, Action<ChartPartCollection> funcSetChartParts)
		{
			m_c = c;
			m_threshold = threshold;
			m_cpRest = new ChartPart(brRest, sRest);
			m_funcSetChartParts = funcSetChartParts;
		}

		bool m_bChange = false;

		/// <summary> Kumuliert zu kleine Werte </summary>
		/// <returns>Returns true, if any parts are aggregated. In this case chart parts must be restored after calculation.</returns>
		private bool InitTempChartParts()
		{
			double sum = 0;
			List<double?> tmpValues = new List<double?>();
			m_tmpChartParts = new ChartPartCollection();

			for (int nOrg = 0; nOrg < m_orgValues.Length; nOrg++)
			{
				double value = m_orgValues[nOrg].ToDouble();

				if (value < m_threshold)
				{
					//Hier: Kumulieren
					sum += value;
					continue;
				}

				m_tmpChartParts.Add(m_c.ChartParts[nOrg]);
				tmpValues.Add(value);
			}

			bool bChange = false;

			if (sum > 0)
			{
				//Hier: Rest anhängen
				m_tmpChartParts.Add(m_cpRest);

				tmpValues.Add(sum);
				bChange = true;
			}

			m_tmpValues = tmpValues.ToArray();
			if (m_tmpValues.Length != m_tmpChartParts.Count)
				throw new InvalidOperationException();

			return bChange;
		}

		public void BeginConcatChartParts(ref double?[] values)
		{
			m_orgValues = values;
			m_orgChartParts = m_c.ChartParts;

			m_bChange = InitTempChartParts();
			// When the folded sum is not above 0, the chart and the array are left untouched.
			if (!m_bChange)
				return;

			m_funcSetChartParts(m_tmpChartParts);
			values = m_tmpValues;
		}

		public void EndConcatChartParts(ref double?[] values)
		{
			if (!m_bChange)
				return;

			m_funcSetChartParts(m_orgChartParts);
			values = m_orgValues;
		}
	}
}
