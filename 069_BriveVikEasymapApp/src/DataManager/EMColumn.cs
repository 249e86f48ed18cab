/*
 * A column that turns on identity and settings by default and reads as read-only whenever its data
 * source does not persist its data.
 */
using System;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.App.DataManager
{
	public class EMColumn : Column
	{
		public EMColumn()
			: base()
		{
		}

		public EMColumn(Column innerColumn)
			: base(innerColumn)
		{
		}

		public EMColumn(System.ComponentModel.PropertyDescriptor innerPropertyDescriptor)
			: base(innerPropertyDescriptor)
		{
		}
		
		public EMColumn(System.Data.DataColumn dataColumn)
			: base (dataColumn)
		{
		}

		public EMColumn(string innerColumnName, string caption, Type dataType)
			: base (innerColumnName, caption, dataType)
		{
		}

		protected override void InitDefaults()
		{
			base.InitDefaults();

			HasIdentity = true;
			HasSettings = true;
		}

		public override bool ReadOnly
		{
			get
			{
				bool pdr = false;
				// With no data source only the base flag counts; the setter changes just that
				// flag, so setting false can still read back true.
				if (DataSource != null)
					pdr = !((ProviderBasedDataSource)DataSource).PersistData;

				return base.ReadOnly || pdr;
			}
			set
			{
				base.ReadOnly = value;
			}
		}
	}
}
