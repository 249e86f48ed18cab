namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Paragraph alignment of an <see cref="AdvRichTextBox"/>, with justified text in addition to
	/// the alignments of <see cref="System.Windows.Forms.HorizontalAlignment"/>.
	/// </summary>
	public enum TextAlign
	{
		Left = 1,
		Right = 2,
		Center = 3,
		Justify = 4
	}
}
