/*
 * Carries a row-state change to ExtendedListChanged listeners: the type is always RowStateChanged
 * with no column, and ChangeType tells which kind of change happened.
 */
namespace BriveVik.Data.Common.Columns.RowState
{
	/// <summary>
	/// ExtendedListChanged-Daten einer Änderung von Zeilenzuständen (Typ RowStateChanged).
	/// </summary>
	public class RowStateExtendedListChangedEventArgs : ExtendedListChangedEventArgs
	{
		public RowStateExtendedListChangedEventArgs(RowStateChangedType changeType, int rowIndex)
			: base(ExtendedListChangedType.RowStateChanged, null, rowIndex)
		{
			ChangeType = changeType;
		}

		public RowStateChangedType ChangeType { get; set; }
	}
}
