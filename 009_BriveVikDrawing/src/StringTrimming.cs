/*
 * How text that overflows its layout is cut, with or without an ellipsis.
 */
namespace BriveVik.Drawing
{
	public enum StringTrimming
	{
		None,
		Character,
		Word,
		EllipsisCharacter,
		EllipsisWord,
		EllipsisPath
	}
}
