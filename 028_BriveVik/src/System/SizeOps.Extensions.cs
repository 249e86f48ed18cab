/*
 * Size helpers that scale sizes by a matrix or by factors, measure a length through a matrix,
 * round up, and take per-axis minimum or maximum.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace System {
	public static class SizeOps {
		#region Matrix
		public static SizeF TransformSize (this Matrix m, SizeF src) {
			if (m == null) {
				throw new ArgumentNullException("m");
			}

			if (m.IsIdentity) {
				return src;
			}

			// Uses only the diagonal elements M11 and M22, so rotation, shear and offset are
			// ignored. For example, a scale of (2,3) maps 10x10 to 20x30.
			return new SizeF(src.Width * m.Elements[0], src.Height * m.Elements[3]);
		}

		public static float TransformSize (this Matrix m, float f) {
			if (m.IsIdentity) {
				return f;
			}

			var offsetX = m.Elements[4];
			var offsetY = m.Elements[5];
			// Offsets above 1000 on either axis are appended away for the measurement. Note that m
			// itself is changed during this call.
			if (Math.Abs(m.OffsetX) > 1000f || Math.Abs(m.OffsetY) > 1000f) {
				m.Translate(-offsetX, -offsetY, MatrixOrder.Append);
			}

			// The rectangle starts at (1/M11, 1/M22). Its width after TransformRect, which orders
			// the corners, is returned. With a scale of 2 and f=5 this gives 10.
			var x = 1f / m.Elements[0];
			var y = 1f / m.Elements[3];
			var r = new RectangleF(x, y, f, f);
			r = RectangleOps.TransformRect(r, m);
			// Appends the difference to the saved offsets, so m ends up with its original
			// translation whether or not the offsets were removed.
			m.Translate(offsetX - m.OffsetX, offsetY - m.OffsetY, MatrixOrder.Append);
			return r.Width;
		}
		#endregion



		#region SizeF-Helpers

		public static Size Ceiling (this SizeF sz) {
			// Goes through decimal, so 10.2x3.0 gives 11x3. A NaN or infinite value throws in the
			// decimal cast.
			return new Size((int)Math.Ceiling((decimal)sz.Width), (int)Math.Ceiling((decimal)sz.Height));
		}

		/// <summary>
		/// Integer results truncate toward zero. For example, 10 * 1.25 = 12.5 becomes 12.
		/// </summary>
		public static Size Scale (this Size val, SizeF factor) => new Size((int)(val.Width * factor.Width), (int)(val.Height * factor.Height));
		public static SizeF Scale (this SizeF val, SizeF factor) => new SizeF(val.Width * factor.Width, val.Height * factor.Height);
		public static Size Scale (this Size val, float factor) => new Size((int)(val.Width * factor), (int)(val.Height * factor));

		public static Padding Scale (this Padding padding, SizeF factor) => new Padding((int)(padding.Left * factor.Width), (int)(padding.Top * factor.Height), (int)(padding.Right * factor.Width), (int)(padding.Bottom * factor.Height));

		public static Size Min (this Size size1, Size size2) {
			int nw = Math.Min(size1.Width, size2.Width);
			int nh = Math.Min(size1.Height, size2.Height);
			return new Size(nw, nh);
		}

		public static SizeF Min (this SizeF size1, SizeF size2) {
			float nw = Math.Min(size1.Width, size2.Width);
			float nh = Math.Min(size1.Height, size2.Height);
			return new SizeF(nw, nh);
		}

		public static Size Max (this Size size1, Size size2) {
			int nw = Math.Max(size1.Width, size2.Width);
			int nh = Math.Max(size1.Height, size2.Height);
			return new Size(nw, nh);
		}

		public static SizeF Max (this SizeF size1, SizeF size2) {
			float nw = Math.Max(size1.Width, size2.Width);
			float nh = Math.Max(size1.Height, size2.Height);
			return new SizeF(nw, nh);
		}
		#endregion
	}
}
