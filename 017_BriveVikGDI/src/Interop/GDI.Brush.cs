/*
 * Converts between a managed brush and a native LOGBRUSH-style record. ToLogbrush fills a record
 * the caller supplies, ToMBrush builds a new SolidBrush from one, and ReleaseLogbrush passes a
 * record to NativeModule.delete. Colour is carried across only for a SolidBrush, and a fully
 * transparent colour maps to the null style.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriveVik.GDI.Interop {
	public class BrushConversion {
		#region Helfer
		public unsafe static void ToLogbrush(System.Drawing.Brush br, tagLOGBRUSH* plbr, bool* bCouldConvert) {
			if (br == null) throw new ArgumentNullException("br");
			if (plbr == null) throw new ArgumentNullException("plbr");
			*bCouldConvert = br.GetType() == typeof(SolidBrush);
			if (br.GetType() == typeof(SolidBrush)) {
				Color c;

				c = ((SolidBrush)br).Color;
				plbr->lbStyle = (c.A == 0) ? (tagbrushStyle.BS_NULL) : (tagbrushStyle.BS_SOLID);
				// Packs the colour as 0x00BBGGRR, so R=0x12, G=0x34, B=0x56 gives 0x00563412.
				// Alpha is not stored here and only chooses the style above.
				plbr->lbColor = (uint)((c.B << 16) | (c.G << 8) | (c.R));
				plbr->lbHatch = 0;
				*bCouldConvert = true;
			} else {
				plbr->lbStyle = tagbrushStyle.BS_SOLID;
				plbr->lbColor = 0;
				plbr->lbHatch = 0;
			}
		}

		public unsafe static System.Drawing.Brush ToMBrush(tagLOGBRUSH* br, bool* bCouldConvert) {
			Color c;

			if (br == null) throw new ArgumentNullException("pb");
			if (br->lbStyle == tagbrushStyle.BS_NULL) {
				c = ColorTranslator.FromWin32((int)br->lbColor);
				return new SolidBrush(Color.FromArgb(0, c));
			} else {
				return new SolidBrush(ColorTranslator.FromWin32((int)br->lbColor));
			}
		}

		public unsafe static void ReleaseLogbrush(tagLOGBRUSH* lb) {
			NativeModule.delete(lb);
		}
		#endregion
	}
}
