/*
 * Three modes: None as 0, Pick as 1 and Numbering as 2.
 */
namespace BriveVik.Classify.WinForms.UI
{
	public enum RowHeaderMode { None, Pick, Numbering }
	;
}
