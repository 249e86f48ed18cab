/*
 * A reference column whose foreign data source is a list supplied at construction rather than one
 * it looks up.
 */
using System.ComponentModel;
using BriveVik.Data.Common.Columns.Reference;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
	internal class TmpReferenceColumn : ReferenceColumn
	{
		IBindingList m_foreignDataSrc;

		public TmpReferenceColumn(IBindingList foreignDataSrc)
		{
			m_foreignDataSrc = foreignDataSrc;
			// Only one column is matched against the foreign list.
			base.MatchType = ReferenceMatchType.MatchOnSingleColumn;
		}

		protected override IBindingList FindForeignDataSource()
		{
			return m_foreignDataSrc;
		}
	}
}
