namespace BriveVik.Data.Common.Columns
{
	using System;

	/// <summary>
	/// Hidden column "__RowIndex" holding each row's position in the data source's own data (the
	/// internal row index, which sorting and filtering leave unchanged), so a row can be found
	/// again by number.
	/// </summary>
	public class RowIndexColumn : CalculatedColumn
	{
		public const string DefaultName = "__RowIndex";

		public RowIndexColumn()
			: base(DefaultName, "Zeilenindex", typeof(int))
		{
			HasSettings = true;
			HasIdentity = true;
			ReadOnly = true;
		}

		/// <summary>
		/// Hidden by default; a subclass that shows the number sets Hidden back in its own InitDefaults.
		/// </summary>
		protected override void InitDefaults()
		{
			base.InitDefaults();
			Hidden = true;
		}

		public override bool IsInfrastructureColumn
		{
			get { return true; }
		}

		/// <summary>
		/// Added to the internal row index to give the shown value.
		/// </summary>
		protected virtual int GetIncrement()
		{
			return 0;
		}

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new RowIndexColumnPropertyDescriptor(this);
		}

		public class RowIndexColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
		{
			public RowIndexColumnPropertyDescriptor(RowIndexColumn column)
				: base(column, typeof(int))
			{
			}

			protected override object GetCalculatedValue(object row)
			{
				var dataSourceRow = row as DataSourceRowBase;
				int increment = ((RowIndexColumn)Column).GetIncrement();
				if (dataSourceRow != null)
					return dataSourceRow.InternalRowIndex + increment;
				var ds = Column.DataSource as DataSourceBase;
				if (ds != null)
				{
					int index = ds.IndexOf(row);
					if (index >= 0)
						return index + increment;
				}
				return DBNull.Value;
			}

			protected override void SetCalculatedValue(object row, object value)
			{
				throw new NotSupportedException();
			}
		}
	}
}
