/*
 * LtNestedObject variant whose constructors set m_bCategoryIsResource, so the overridden category
 * counts as a resource name.
 */
namespace BriveVik.Common.PropertyGrid
{
	public class LtNestedObjectRes : LtNestedObject
	{
		public LtNestedObjectRes(string overriddenCategory)
			: base(overriddenCategory)
		{
			m_bCategoryIsResource = true;
		}
		public LtNestedObjectRes(bool follow, string overriddenCategory)
			: base(follow, overriddenCategory)
		{
			m_bCategoryIsResource = true;
		}
	}
}
