namespace BriveVik.Common.Controls.Textfields
{
	partial class RichTextLabel
	{
	}
}
