using System.Windows.Forms;

namespace BriveVik.Common.Controls.FileDialogs
{
	/// <summary>
	/// What a file search dialog returns: how it was closed and the file chosen.
	/// </summary>
	public class FileSearchDialogResult
	{
		public DialogResult DialogResult { get; set; }

		public string FileName { get; set; }
	}
}
