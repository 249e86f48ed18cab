/*
 * How digits are substituted in text: user, none, national or traditional forms.
 */
namespace BriveVik.Drawing
{
	public enum StringDigitSubstitute
	{
		User = 0,
		None = 1,
		National = 2,
		Traditional = 3
	}
}
