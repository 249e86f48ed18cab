/*
 * Base for read-only columns whose values are computed rather than stored: each subclass supplies
 * a descriptor whose GetCalculatedValue and SetCalculatedValue do the work. The sealed GetValue
 * wraps that calculation with a one-row cache, a guard against re-entrant calls, conversion of
 * exceptions into error text read back by GetError, and timing reported to the data source's
 * performance monitor.
 */
namespace BriveVik.Data.Common.Columns
{
	using System;

	using System.ComponentModel;

	using LTComponentExtensions = System.LTComponentExtensions;

	using BriveVik.Common.Logging;
	using BriveVik.Data.Common.Exceptions;

	public abstract class CalculatedColumn : Column
	{
		protected abstract CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor();

		protected CalculatedColumn(string caption, Type dataType)
			: base(null, caption, dataType)
		{ }

		protected CalculatedColumn(string columnName, string columnCaption, Type dataType)
			: base(columnName, columnCaption, dataType)
		{ }

		/// <summary>
		/// After the base defaults, marks the column read-only and clears its inner column name.
		/// </summary>
		protected override void InitDefaults()
		{
			base.InitDefaults();
			HasIdentity = true;
			HasSettings = true;
			m_InnerColumnName = null;
			ReadOnly = true;
		}

		public override bool IsCalculated { get { return true; } }

		internal protected override PropertyDescriptor InnerPropertyDescriptor { get { return null; } }

		protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
		{
			return CreateCalculatedColumnPropertyDescriptor();
		}

		public abstract class CalculatedColumnPropertyDescriptor : ColumnPropertyDescriptor
		{
			protected string m_CurrentError;
			protected bool m_GettingValue;
			/// <summary>
			/// Cache compared by reference: a repeat call for the same row object returns
			/// m_LastValue and m_LastError without recalculating, until SetValue or Reset clears
			/// m_LastRow.
			/// </summary>
			protected object m_LastRow;
			protected object m_LastValue;
			private string m_LastError;
			private int m_nTickStart;
			private int m_nTickKumul;
			private bool m_bNoLog;

			protected abstract object GetCalculatedValue(object row);

			protected abstract void SetCalculatedValue(object row, object value);

			protected CalculatedColumnPropertyDescriptor(CalculatedColumn column, Type rowType)
				: base(column, rowType)
			{ }

			public override void Reset()
			{
				base.Reset();
				m_CurrentError = null;
				m_LastRow = null;
				m_LastValue = null;
			}

			protected void SetCurrentError(string errorText)
			{
				if (string.IsNullOrEmpty(errorText))
				{
					m_CurrentError = null;
					return;
				}
				m_CurrentError = errorText;
			}

			/// <summary>
			/// Calls GetValue only to refresh m_CurrentError, so a cached row yields the error
			/// saved with it; any exception escaping GetValue is returned as the message.
			/// </summary>
			public override string GetError(object component)
			{
				try
				{
					GetValue(component);
					return m_CurrentError;
				}
				catch (Exception e)
				{
					return e.Message;
				}
			}

			public sealed override object GetValue(object component)
			{
				if (Column.IsNullOrDeleted())
				{
					return DBNull.Value;
				}
				if (component != null && component == m_LastRow)
				{
					m_CurrentError = m_LastError;
					return m_LastValue;
				}
				// A nested call while a calculation is running gets DBNull and the recursion error
				// text instead of recursing.
				if(m_GettingValue)
				{
					SetCurrentError(RecursionException.DefaultErrorText());
					return DBNull.Value;
				}
				SetCurrentError(null);
				m_GettingValue = true;
				StartPerf();
				try
				{
					m_LastValue = GetCalculatedValue(component);
					// Cached only on success; a failing calculation leaves the previous row
					// cached.
					m_LastRow = component;
					m_LastError = m_CurrentError;
					return m_LastValue;
				}
				catch (Exception e)
				{
					SetCurrentError(e.Message);
					return DBNull.Value;
				}
				finally
				{
					EndPerf();
					m_GettingValue = false;
				}
			}

			public sealed override void SetValue(object component, object value)
			{
				// Clears the cache first so the next read recalculates, even when nothing is
				// written.
				m_LastRow = null;
				if (Column.IsNullOrDeleted()) return;
				SetCalculatedValue(component, value);
			}

			private void StartPerf()
			{
				m_nTickStart = Environment.TickCount;
			}

			private void EndPerf()
			{
				var dt = Environment.TickCount - m_nTickStart;
				if (dt == 0 || m_bNoLog || Column == null || Column.DataSource == null)
				{
					return;
				}
				// An empty data source caption switches timing off for this descriptor permanently
				// through m_bNoLog.
				if (string.IsNullOrEmpty(Column.DataSource.Caption))
				{
					m_bNoLog = true;
					return;
				}
				m_nTickKumul += dt;
				// Reports only after at least 300 ms accumulate: calculations of 120 ms give
				// totals 120, 240, then 360, which is reported and reset to zero.
				if (m_nTickKumul < 300)
				{
					return;
				}
				var aktion = $"Berechnung {Column.DataSource.Caption}.{Column.Caption}";
				var performancemonitor = Column.DataSource.GetPerformanceMonitor();
				if (performancemonitor != null)
				{
					performancemonitor.InsertActionDirect(aktion, m_nTickKumul, false);
				}
				m_nTickKumul = 0;
			}
		}
	}
}
