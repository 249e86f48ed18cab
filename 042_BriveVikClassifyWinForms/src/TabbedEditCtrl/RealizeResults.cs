/*
 * Two results, ReturnedExisting and CreatedNew, with default values 0 and 1.
 */
namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	public enum RealizeResults { ReturnedExisting, CreatedNew };
}
