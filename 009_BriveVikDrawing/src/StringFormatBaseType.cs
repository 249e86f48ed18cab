/*
 * Base settings a string format starts from: default or generic typographic.
 */
namespace BriveVik.Drawing
{
	public enum StringFormatBaseType
	{
		Default,
		GenericTypographic,
	}
}
