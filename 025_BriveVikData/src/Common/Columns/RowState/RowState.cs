namespace BriveVik.Data.Common.Columns.RowState
{
	/// <summary>
	/// Wert einer Zeilenzustandsspalte. Eine Instanz dient für alle Zeilen; CurrentRow gibt an,
	/// auf welche Zeile sich GetRowState und SetRowState beziehen.
	/// </summary>
	public abstract class RowState
	{
		protected RowState()
		{
		}

		/// <summary>
		/// Die Zeile, deren Zustände gelesen oder geschrieben werden.
		/// </summary>
		public object CurrentRow { get; set; }

		public abstract RowStateValue GetRowState(RowStateType state);

		public abstract void SetRowState(RowStateValue value);
	}
}
