using BriveVik.Common;
using BriveVik.Drawing.Winforms;
using BriveVik.WinApi;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System {
	public static class Winforms_FontExtensionMethods {
		const uint GGI_MARK_NONEXISTING_GLYPHS = 1;

		/// <summary>
		/// Die Methode prüft, ob das in diesem Font existierende Image zum angegebenen Zeichen gehört.
		/// Nicht zu verwechseln mit GraphicsPath.AddString(), mit dem man testen könnte, ob das angegebene
		/// Zeichen als Pfad existiert: viele Fonts stellen durch Bildmaterial Zeichen dar, die dann
		/// im Pfad nicht vorhanden sind (und in der Zeichendarstellung durch einen "default-Character" ersetzt werden).
		/// </summary>
		public static bool DoesGlyphExist (Font font, char c) {
			// On Windows NT with a major version above 5, the GDI check is skipped and every
			// character is reported as present.
			var os = System.Environment.OSVersion;
			if (os.Platform == PlatformID.Win32NT && os.Version.Major > 5) {
				// höherer Win-OS als XP hat Sicherheitsmechanismen intus.
				return true;
			}

			var g = BriveVik.Drawing.Winforms.Extensions.ToGDI(Desktop.GetGraphics());
			var hdc = g.GetHdc();
			try {
				var hfont = font.ToHfont();
				var hfontOld = Win32.SelectObject(hdc, hfont);

				var str = new string(c, 1);
				var idxs = new ushort[str.Length];
				// With GGI_MARK_NONEXISTING_GLYPHS, a missing glyph gets index 0xffff, which the
				// return value tests for.
				Win32.GetGlyphIndices(hdc, str, str.Length, idxs, GGI_MARK_NONEXISTING_GLYPHS);

				// The previous font is selected back before the new handle is deleted, so no
				// deleted object stays selected in the DC.
				Win32.SelectObject(hdc, hfontOld);
				Win32.DeleteObject(hfont);

				return (idxs[0] != 0xffff);
			} finally {
				// The HDC is released before the Graphics is disposed.
				g.ReleaseHdc(hdc);
				g.Dispose();
			}
		}

		/// <summary>
		/// Return a new Font with same family and style as the passed font, but with the
		/// given size (normalized) and unit.
		/// </summary>
		public static Font GetWithNewSize (this Font f, float fNewSize, GraphicsUnit newUnit) {
			// A null font gives null instead of throwing.
			if (f == null) {
				return null;
			}

			return new Font(f.FontFamily, FontHelper.GetNormalizedFontSize(fNewSize), f.Style, newUnit);
		}

		/// <summary>
		/// Gibt einen Font zurück, der die gleichen Family und Style-Informationen hat wie der übergebene Font,
		/// jedoch größenmäßig eben entsprechend dem fScale skaliert ist.
		/// </summary>
		public static Font Scale (this Font f, float fScale) {
			// Zero, negative and NaN factors are rejected. The scaled size keeps the font's unit.
			if (fScale <= 0 || float.IsNaN(fScale)) {
				throw new ArgumentOutOfRangeException("fScale", "muss größer 0 sein.");
			}
			return f.GetWithNewSize(f.Size * fScale, f.Unit);
		}

	}
}
