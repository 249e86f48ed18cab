/*
 * Describes which rows and columns of a table changed, where a null list stands for all rows or
 * all columns and an empty list for none. The builder subclass stores the lists it is given, the
 * static AllChanged and NothingChanged cover the two extremes, and the + operator merges two
 * descriptions.
 */
using System.Collections.Generic;

namespace BriveVik.Data
{
	/// <summary>
	/// 
	/// </summary>
	/// Hinweis: ein globales Change wird als "nCols" (Spalten) = 0 signalisiert (und umgekehrt)
	public class AbstractDataTableChangedEventArgs
	{
		/// <summary>
		/// The parameterless constructor leaves both lists null, so this instance reports every row
		/// and every column as changed.
		/// </summary>
		public static AbstractDataTableChangedEventArgs AllChanged = new AbstractDataTableChangedEventArgs();
		public static AbstractDataTableChangedEventArgs NothingChanged = new AbstractDataTableChangedEventArgsBuilder(new List<int>(), new List<int>());

		public const List<int> AllRows = null;
		public const List<int> AllCols = null;

		protected List<int> m_changedRows;
		protected List<int> m_changedCols;
		public List<int> ChangedRows
		{
			get
			{
				return m_changedRows;
			}
		}
		public List<int> ChangedCols
		{
			get
			{
				return m_changedCols;
			}
		}

		/// <summary>
		/// Merges each dimension separately: if either side is null the result is null, otherwise
		/// the two lists are concatenated without removing duplicates, e.g. rows {1,2} plus {2,5}
		/// give {1,2,2,5}. Neither operand may itself be null.
		/// </summary>
		public static AbstractDataTableChangedEventArgs operator +(AbstractDataTableChangedEventArgs a1, AbstractDataTableChangedEventArgs a2)
		{
			AbstractDataTableChangedEventArgs adtcea = new AbstractDataTableChangedEventArgs();
			if (a1.ChangedRows == null || a2.ChangedRows == null)
			{
				adtcea.m_changedRows = null; //...- null bedeutet, dass alle Zeilen geändert sind
			}
			else
			{
				adtcea.m_changedRows = new List<int>();
				adtcea.m_changedRows.AddRange(a1.m_changedRows);
				adtcea.m_changedRows.AddRange(a2.m_changedRows);
			}
			if (a1.ChangedCols == null || a2.ChangedCols == null)
			{
				adtcea.m_changedCols = null; //...- null bedeutet, dass alle Spalten geändert sind
			}
			else
			{
				adtcea.m_changedCols = new List<int>();
				adtcea.m_changedCols.AddRange(a1.m_changedCols);
				adtcea.m_changedCols.AddRange(a2.m_changedCols);
			}
			return adtcea;
		}
	}

	public class AbstractDataTableChangedEventArgsBuilder : AbstractDataTableChangedEventArgs
	{
		public AbstractDataTableChangedEventArgsBuilder(List<int> changedRows, List<int> changedCols)
			: base()
		{
			m_changedRows = changedRows;
			m_changedCols = changedCols;
		}
	}
}
