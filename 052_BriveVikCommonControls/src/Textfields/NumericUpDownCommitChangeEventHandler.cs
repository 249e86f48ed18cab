/*
 * Handler signature for numeric up-down commits, carrying NumericUpDownCommitChangeEventArgs.
 */
namespace BriveVik.Common.Controls.Textfields
{
	public delegate void NumericUpDownCommitChangeEventHandler(object sender, NumericUpDownCommitChangeEventArgs e);
}
