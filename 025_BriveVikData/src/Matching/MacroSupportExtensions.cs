/*
 * Expands the macros in s for the given key with a TaggedStringBuilder; ms must also implement
 * ITagExpander, or the cast throws.
 */
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Data.Matching
{
	public static class MacroSupportExtensions
	{
	    public static string ResolveMacros(this IMacroSupport ms, string s, object key)
		{
			TaggedStringBuilder stb = new TaggedStringBuilder((ITagExpander)ms);
            stb.TextTemplate = s;
			return stb.GetText(key);
		}
	}
	
}
