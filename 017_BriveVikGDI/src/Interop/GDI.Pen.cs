/*
 * Converts between a managed Pen and a native LOGPEN-style record. The first ToLogpen fills a
 * record the caller supplies with colour, dash style and a rounded width. The second gets its
 * record from a one-argument overload and reports through bCouldConvert whether the pen uses only
 * features such a record can express. ToMPen rebuilds a Pen from a record, and ReleaseLogpen
 * passes a record to NativeModule.delete.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriveVik.GDI.Interop {
	/// <summary>
	/// Konvertiert Stifte
	/// </summary>
	public partial class PenConversion {
		#region Helfer
		public unsafe static void ToLogpen(System.Drawing.Pen p, tagLOGPEN* plp) {
			if (p == null) throw new ArgumentNullException("p");
			if (plp == null) throw new ArgumentNullException("plp");
			Color c = p.Color;

			plp->lopnColor = (uint)((c.B << 16) | (c.G << 8) | (c.R));
			switch (p.DashStyle) {
				case DashStyle.Solid:
					plp->lopnStyle = tagpenStyle.PS_SOLID;
					break;
				case DashStyle.Dash:
					plp->lopnStyle = tagpenStyle.PS_DASH;
					break;
				case DashStyle.Dot:
					plp->lopnStyle = tagpenStyle.PS_DOT;
					break;
				case DashStyle.DashDot:
					plp->lopnStyle = tagpenStyle.PS_DASHDOT;
					break;
				case DashStyle.DashDotDot:
					plp->lopnStyle = tagpenStyle.PS_DASHDOTDOT;
					break;
				default:
					plp->lopnStyle = tagpenStyle.PS_SOLID;
					break;
			}
			// A fully transparent colour overrides the dash mapping above. Other alpha values
			// below 255 are written as an opaque colour, because the packed value has no alpha.
			if (c.A == 0) {
				plp->lopnStyle = tagpenStyle.PS_NULL;
			}

			// Math.Round uses banker's rounding by default, so widths 2.5 and 3.5 become 2 and 4.
			plp->lopnWidth = (int)(System.Math.Round(p.Width));
			plp->lopnWidth2 = 0;
		}

		public unsafe static tagLOGPEN* ToLogpen(Pen p, bool* bCouldConvert) {
			if (p == null) throw new ArgumentNullException("p");
			tagLOGPEN* plp;

			plp = ToLogpen(p);
			*bCouldConvert = true;

			// The flag starts true, and each check below can only clear it. A single unsupported
			// feature, such as alpha 128, inset alignment or a non-zero dash offset, gives false,
			// but the record is still returned.
			if (p.DashStyle < DashStyle.Solid || p.DashStyle > DashStyle.DashDotDot) {
				*bCouldConvert = false;
			}
			*bCouldConvert = *bCouldConvert && (p.Color.A == 0 || p.Color.A == 255);
			*bCouldConvert = *bCouldConvert && (p.Alignment == PenAlignment.Center);
			*bCouldConvert = *bCouldConvert && ((p.PenType == PenType.SolidColor) || (p.PenType == PenType.HatchFill));
			*bCouldConvert = *bCouldConvert && ((p.CompoundArray == null) || (p.CompoundArray.Length == 0));
			*bCouldConvert = *bCouldConvert && ((p.DashCap == DashCap.Flat));
			*bCouldConvert = *bCouldConvert && (p.DashOffset == 0);
			*bCouldConvert = *bCouldConvert && ((p.Transform.IsIdentity == true));
			// es wird nicht der Startcap bzw der Endcap berücksichtigt
			// das >>könnte konvertiert<< werden<< - aber nicht von der GDI.

			return plp;
		}

		public unsafe static Pen ToMPen(tagLOGPEN* p, bool* bCouldConvert) {
			Pen lb = new Pen(ColorTranslator.FromWin32((int)p->lopnColor), p->lopnWidth);

			switch (p->lopnStyle) {
				case tagpenStyle.PS_SOLID:
					lb.DashStyle = DashStyle.Solid;
					break;
				case tagpenStyle.PS_DASH:
					lb.DashStyle = DashStyle.Dash;
					break;
				case tagpenStyle.PS_DOT:
					lb.DashStyle = DashStyle.Dot;
					break;
				case tagpenStyle.PS_DASHDOT:
					lb.DashStyle = DashStyle.DashDot;
					break;
				case tagpenStyle.PS_DASHDOTDOT:
					lb.DashStyle = DashStyle.DashDotDot;
					break;
				// A null-style record becomes a solid pen whose colour has alpha 0, the reverse of
				// the transparent case in ToLogpen.
				case tagpenStyle.PS_NULL:
					System.Drawing.Color c = lb.Color;
					lb.Color = Color.FromArgb(0, c);
					lb.DashStyle = DashStyle.Solid;
					break;
			}
			return lb;
		}

		public unsafe static void ReleaseLogpen(tagLOGPEN* lp) {
			NativeModule.delete(lp);
		}
		#endregion
	}
}
