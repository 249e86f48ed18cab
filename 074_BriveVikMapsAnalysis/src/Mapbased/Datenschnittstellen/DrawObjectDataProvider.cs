/*
 * Reads WertFarbe, WertGroesse and WertForm from columns of an IKeyData row. The column for each
 * property comes from the Univariat flag, or from one column given to the second constructor. A
 * one-entry cache keeps the last column read, so properties that map to the same column read the
 * row once.
 */
using BriveVik.Common.Logging;
using System;
using Lt = BriveVik;

namespace BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen
{
	internal class DrawObjectDataProvider: Lt.Maps.Analysis.Common.IDrawObjectDataProvider
	{
		#region Members
		private IKeyData m_data;
		private int m_colIdGroesse = 1;
		private int m_colIdForm = 2;
		private int m_colIdFarbe = 0;
		private bool m_univariat;
		#endregion
		public DrawObjectDataProvider(IKeyData data, bool univariat)
		{
			if(data == null)
				throw new ArgumentNullException("data");
			m_data = data;
			this.AllowCache = true;
			this.Univariat = univariat;
		}
		public DrawObjectDataProvider(IKeyData data, int uniqueColId, bool univariat = true): this(data, univariat)
		{
			// This runs after the chained constructor has set Univariat, so it overrides that
			// setter's choice and all three properties read the one column.
			m_colIdFarbe = m_colIdGroesse = m_colIdForm = uniqueColId;
		}
		#region Caching
		public bool AllowCache { get; set; }
		private object m_lastVal;
		private int m_nLastCol = -1;
		#endregion

		public bool Univariat
		{
			get
			{
				return m_univariat;
			}
			set
			{
				// Leaving early matters: with univariat false the first constructor keeps the
				// defaults 0, 1 and 2.
				if(this.Univariat == value)
					return;

				m_univariat = value;
				m_colIdFarbe = 0;
				// True maps all three properties to column 0; false maps WertGroesse to 1 and
				// WertForm to 2.
				m_colIdGroesse = this.Univariat ? 0 : 1;
				m_colIdForm = this.Univariat ? 0 : 2;
			}
		}

		private object InternalGetValue(int col)
		{
			// The cache is keyed only by column index, so a value changed in the row after being
			// read is still returned for that column.
			if(col == m_nLastCol && this.AllowCache)
				return m_lastVal;
			// For example, WertForm with Univariat false on a two-column row asks for column 2,
			// asserts and yields null.
			if(col >= m_data.Length)
			{
				TraceHelper.Assert(false);
				return null;
			}
			m_lastVal = m_data[col];
			m_nLastCol = col;
			return m_lastVal;
		}
		public object WertFarbe
		{
			get { return this.InternalGetValue(m_colIdFarbe); }
		}
		public object WertGroesse
		{
			get { return this.InternalGetValue(m_colIdGroesse); }
		}
		public object WertForm
		{
			get { return this.InternalGetValue(m_colIdForm); }
		}
	}
}
