/*
 * Three copy options for a selected reference table; an unset value is 0, which is CreateCopy.
 */
namespace BriveVik.Easymap.Aggregation.Factories {
	public enum CreateSelectedRefTableCopyOps {
		CreateCopy,
		CreateWrapper,
		DirectUse
	}
}
