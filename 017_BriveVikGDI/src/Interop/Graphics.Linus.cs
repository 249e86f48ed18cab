/*
 * Declares GraphicsException, an InvalidOperationException with the usual set of constructors.
 * Also declares PageUnitCalculations, which converts between page units by expressing each unit as
 * a fraction of an inch.
 */
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.GDI.Interop {
	public class GraphicsException : System.InvalidOperationException {

		public GraphicsException() {
		}

		public GraphicsException(string s, System.Exception innerExc)
			: base(s, innerExc) {
		}

		public GraphicsException(System.Exception innerExc)
			: base(innerExc.Message, innerExc) {
		}

		public GraphicsException(string s)
			: base(s) {
		}

	}

}

namespace System.Drawing {

	public class PageUnitCalculations {
		#region Helfer
		[Description("Liefert den Umrechnungsfaktor zwischen 2 Page-Units")]
		public static float GetFactor(GraphicsUnit guFrom, GraphicsUnit guTo, float fDpi) {
			// Equal units return 1 at once, so no dpi or unit check happens in that case.
			if (guFrom == guTo) return 1f;
			float from, to;

			from = GetUnitPerInchFactor(guFrom, fDpi);
			to = GetUnitPerInchFactor(guTo, fDpi);
			// Divides the two inch fractions. From Point to Pixel at 96 dpi this gives
			// (1/72)/(1/96) ≈ 1.333 pixels per point.
			return (float)((double)from / to);
		}

		[Description("Liefert den Umrechnungsfaktor zwischen eine Page-Unit und GraphicsUnit.Inch")]
		public static float GetUnitPerInchFactor(GraphicsUnit gu, float fDpi) {
			// Dpi is checked for every unit, including units that don't use it. World, and any
			// other unit not listed below, throws.
			if (fDpi <= 0f) throw new ArgumentOutOfRangeException("fDpi");
			switch (gu) {
				case GraphicsUnit.Display:
					return 0.01F; // 1/100 {Hundertstel Zoll}

				case GraphicsUnit.Pixel:
					return (float)(1d / fDpi);

				case GraphicsUnit.Point:
					return 1/72f; // 1/72 {Zoll}

				case GraphicsUnit.Inch:
					return 1f;

				case GraphicsUnit.Document:
					return 1F / 300F; // 1/300 {Zoll}

				case GraphicsUnit.Millimeter:
					return 0.03937F; // Zoll pro Millimeter

				default:
					throw new ArgumentOutOfRangeException("gu");
			}
		}
		#endregion
	}
}
