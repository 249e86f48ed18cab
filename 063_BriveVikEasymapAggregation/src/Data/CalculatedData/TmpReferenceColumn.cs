/*
 * Gives a reference column that uses the supplied foreign list directly instead of looking it up,
 * and matches the first foreign row.
 */
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Easymap.App.CalculatedData;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	internal class TmpReferenceColumn : EMReferenceColumn
	{
		private IBindingList m_foreignDataSrc;

		public TmpReferenceColumn(IBindingList foreignDataSrc)
		{
			var ltc = foreignDataSrc as ILTComponent;
			// The name is set only for lists that are ILTComponent; otherwise it stays unset.
			if (ltc != null) ForeignTableName = ltc.Name;

			m_foreignDataSrc = foreignDataSrc;
			MatchType = ReferenceMatchType.FindFirst;
		}

		protected override IBindingList FindForeignDataSource()
		{
			return m_foreignDataSrc;
		}
	}
}
