using System;
using BriveVik.Drawing;
using i;

// State of the MELRANIA wrapper module (its own CRT start-up flags, kept apart from the geometry
// module's in 059) and the LOGFONT conversion the wrapper uses.
internal unsafe partial class Module1
{
	/// <summary>Reference count of the module initialisation.</summary>
	internal static int s_moduleRefCount;

	/// <summary>Per-process part initialised.</summary>
	internal static bool s_defaultDomainInitialized;

	/// <summary>Native part initialised.</summary>
	internal static bool s_nativeInitialized;

	/// <summary>Module initialised.</summary>
	internal static bool s_initialized;

	/// <summary>Native C runtime initialised (_cexit needed).</summary>
	internal static bool s_nativeCrtInitialized;

	internal static int s_domainUnloadEnabled;

	internal static int s_domainUnloadStarted;

	internal static bool s_nativeFlag;

	internal static Progress s_progressState1;

	internal static Progress s_progressState2;

	internal static Progress s_progressState3;

	internal static Progress s_progressState4;

	/// <summary>Font quality of the engine's text output (FontQualityEnum as byte).</summary>
	internal static byte s_fontQuality;

	/// <summary>Exit list of the module (begin, end, capacity in entries).</summary>
	internal static delegate*<void>* __onexitbegin_m;

	internal static delegate*<void>* __onexitend_m;

	internal static ulong __exit_list_size;

	/// <summary>Handle slot of the module's reference target.</summary>
	internal static void* ModuleHandleSlot;

	/// <summary>Number of references on the module's reference target.</summary>
	internal static int InitRefCount;

	/// <summary>Builds a font from a LOGFONT: the height is in pixels, negative for the character height.</summary>
	internal static Font FontFromLogFont(MLOGFONT lf)
	{
		FontStyle style = lf.lfWeight < 700 ? FontStyle.Regular : FontStyle.Bold;
		if (lf.lfItalic != 0)
		{
			style |= FontStyle.Italic;
		}
		if (lf.lfUnderline != 0)
		{
			style |= FontStyle.Underline;
		}
		if (lf.lfStrikeOut != 0)
		{
			style |= FontStyle.Strikeout;
		}
		string face = string.IsNullOrEmpty(lf.lfFaceName) ? "Arial" : lf.lfFaceName;
		return new Font(face, (float)Math.Max(1, Math.Abs(lf.lfHeight)), style, GraphicsUnit.Pixel);
	}
}
