using BriveVik.Data.Common;

namespace BriveVik.Data.AbstractTables
{
	public partial class DataSourceBasedIDataTable
	{
		/// <summary>
		/// Changes of the data source reach the table here (through the weak listener). Changes of
		/// one cell report that column only; every other change drops the caches and reports all.
		/// Batch starts and the "before" notifications change nothing yet and are not passed on.
		/// </summary>
		private void innerList_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
		{
			switch (e.ExtendedListChangedType)
			{
				case ExtendedListChangedType.BeginBatchUpdate:
				case ExtendedListChangedType.BeforeItemAdded:
				case ExtendedListChangedType.BeforeRemove:
				case ExtendedListChangedType.BeforeItemChanged:
				case ExtendedListChangedType.BeforePropertyAdded:
				case ExtendedListChangedType.BeforePropertyChanged:
				case ExtendedListChangedType.BeforePropertyRemoved:
				case ExtendedListChangedType.CurrentChanging:
				case ExtendedListChangedType.CurrentChanged:
					return;
			}
			Reset();
			if (e.ExtendedListChangedType == ExtendedListChangedType.AfterItemChanged && e.PropertyDescriptor != null)
			{
				ColumnChanged(sender, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemChanged, e.RowIndex, e.PropertyDescriptor));
				return;
			}
			RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
		}
	}
}
