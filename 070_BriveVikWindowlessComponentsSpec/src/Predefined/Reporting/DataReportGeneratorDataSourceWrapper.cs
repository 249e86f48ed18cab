/*
 * Wraps one page of a DataReportGenerator as a list source that fetches its data lazily. The first
 * GetList call asks the generator for page n's data source and caches it, and when AutoCaption is
 * set it copies that source's caption. Dispose hands the cached source back to the generator for
 * release.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class DataReportGeneratorDataSourceWrapper : LTComponent, IDisposable, System.ComponentModel.IListSource
	{
		private DataReportGenerator m_dg;
		private int m_n;
		private object m_ds;

		public DataReportGeneratorDataSourceWrapper(DataReportGenerator dg, int n)
		{
			m_dg = dg;
			m_n = n;
			this.AutoCaption = true;
		}

		public override void Dispose()
		{
			if (m_ds != null)
				m_dg.ReleaseDataSource(m_ds);
			m_ds = null;
			base.Dispose();
		}

		#region IListSource Members

		public bool AutoCaption
		{
			get;
			set;
		}

		public bool ContainsListCollection
		{
			get { return false; }
		}

		public System.Collections.IList GetList()
		{
			if (m_ds == null)
			{
				m_ds = m_dg.GetDataSource(m_n);
				if (AutoCaption && m_ds is ILTComponent)
					this.Caption = ((ILTComponent)m_ds).Caption;
			}
			// Returns null when the cached source is not an IList.
			return m_ds as System.Collections.IList;
		}

		#endregion
	}
}
