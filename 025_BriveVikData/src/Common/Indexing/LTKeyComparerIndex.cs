/*
 * An index whose keys pass through LTGeneralKeyComparer.GetNormalizedString before being stored or
 * looked up; enumeration returns the normalized values unchanged.
 */
using System.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Common.Indexing
{
	public class LTKeyComparerIndex : SimpleIndex
	{
		public LTKeyComparerIndex(string name, IBindingList dataSource)
			: base(name, dataSource)
		{ }

		protected override object ToInternalValue(object externalValue)
		{
			return LTGeneralKeyComparer.GetNormalizedString(externalValue);
		}

		protected override object ToExternalValue(object internalValue)
		{
			return base.ToExternalValue(internalValue);
		}
	}
}
