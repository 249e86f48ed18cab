/*
 * Converts between a component's stored left/top position and size and the coordinates of a chosen
 * reference point (an Anchor). The X and Y getters add, and the setters subtract, the full or half
 * width or height, depending on which side flags the anchor carries. The anchor is first mirrored
 * when the component's outer transform flips an axis. The width and height setters read the
 * reference point, resize, then write the point back, so that point stays fixed.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents;



namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper
{
	public static class BezugspunktCalcs
	{
		/// <summary>
		/// Fills a missing side with Left or Upper: an empty anchor becomes Left|Upper, and Right
		/// alone becomes Right|Upper; a side already present is kept.
		/// </summary>
		public static Anchor AnkerToBezugspunkt(Anchor a)
		{
			if ((a & (Anchor.Left | Anchor.Right)) == 0)
			{
				a |= Anchor.Left;
			}

			if ((a & (Anchor.Upper | Anchor.Lower)) == 0)
			{
				a |= Anchor.Upper;
			}

			return a;
		}

		/// <summary>
		/// A negative first or fourth element of the outer composite transform is treated as a
		/// mirrored axis, and the anchor's horizontal or vertical side is swapped to match.
		/// </summary>
		public static Anchor BezugspunktAnpassen(WindowlessComponent wc, Anchor a)
		{
			var m = wc.OuterCompositeTransform;
			bool bFlipX = (m.Elements[0] < 0);
			bool bFlipY = (m.Elements[3] < 0);

			if (bFlipX) a = a.InverseAnchorX();
			if (bFlipY) a = a.InverseAnchorY();

			return a;
		}

		public static float GetXValue(WindowlessComponent wc, Anchor a)
		{
			float fOffset = 0.0f;
			a = BezugspunktAnpassen(wc, a);
			// Right wins over Left; with neither, the point is the centre. Example: left 10, width
			// 40 gives 50 for Right, 30 for centre and 10 for Left.
			if ((a & Anchor.Right) == Anchor.Right)
			{
				fOffset = wc.GetWidth();
			}
			else if ((a & Anchor.Left) != Anchor.Left)
			{
				fOffset = wc.GetWidth() / 2.0f;
			}

			return (wc.GetLeft() + fOffset);
		}

		public static void SetXValue(WindowlessComponent wc, Anchor a, float fValue)
		{
			float fOffset = 0.0f;
			a = BezugspunktAnpassen(wc, a);
			// Subtracts the same offset GetXValue adds, so writing back what it returned leaves
			// the left edge unchanged.
			if ((a & Anchor.Right) == Anchor.Right)
			{
				fOffset = -wc.GetWidth();
			}
			else if ((a & Anchor.Left) != Anchor.Left)
			{
				fOffset = -wc.GetWidth() / 2.0f;
			}

			wc.SetLeft(fValue + fOffset);
		}

		public static float GetYValue(WindowlessComponent wc, Anchor a)
		{
			float fOffset = 0.0f;
			a = BezugspunktAnpassen(wc, a);
			if ((a & Anchor.Lower) == Anchor.Lower)
			{
				fOffset = wc.GetHeight();
			}
			else if ((a & Anchor.Upper) != Anchor.Upper)
			{
				fOffset = wc.GetHeight() / 2.0f;
			}

			return (wc.GetTop() + fOffset);
		}

		public static void SetYValue(WindowlessComponent wc, Anchor a, float fValue)
		{
			float fOffset = 0.0f;
			a = BezugspunktAnpassen(wc, a);
			if ((a & Anchor.Lower) == Anchor.Lower)
			{
				fOffset = -wc.GetHeight();
			}
			else if ((a & Anchor.Upper) != Anchor.Upper)
			{
				fOffset = -wc.GetHeight()/2.0f;
			}

			wc.SetTop(fValue + fOffset);
		}

		public static bool ContainsRight(Anchor a)
		{
			return ((a & Anchor.Right) == Anchor.Right);
		}

		public static float GetWidthValue(WindowlessComponent wc, Anchor a)
		{
			return wc.GetWidth();
		}


		/// <summary>
		/// Keeps the reference point fixed while resizing: with a Right anchor, left 10 and width
		/// 40 set to 20, X stays at 50, so the left edge moves to 30.
		/// </summary>
		public static void SetWidthValue(WindowlessComponent wc, Anchor a, float fValue)
		{
			//
			// Alte Position sichern
			//
			float oldPos = GetXValue(wc, a);
			wc.SetWidth(fValue);
			//
			// Alte Position wieder herstellen
			//
			SetXValue(wc, a, oldPos);
		}

		public static float GetHeightValue(WindowlessComponent wc, Anchor a)
		{
			return wc.GetHeight();
		}

		public static void SetHeightValue(WindowlessComponent wc, Anchor a, float fValue)
		{
			//
			// Alte Position sichern
			//
			float oldPos = GetYValue(wc, a);
			wc.SetHeight(fValue);
			//
			// Alte Position wieder herstellen
			//
			SetYValue(wc, a, oldPos);
		}
	}
}
