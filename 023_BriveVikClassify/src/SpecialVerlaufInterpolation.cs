/*
 * Helper routines that turn a relative position in a Verlauf into a color or size, and that remove
 * support points whose value their neighbours already give. The lookups rely on
 * Verlauf.GetInterpolated to choose the two enclosing support points and the position between
 * them. Interpolation.Interpolate2 then mixes the two values. The two SimplifyVerlauf overloads
 * differ only in tolerance: 1 per channel for colors, double.Epsilon for sizes.
 */
using System;

using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;

namespace BriveVik.Classify {
	public static class SpecialVerlaufInterpolation {
		public static Color GetColorInVerlauf(Verlauf<Color> stp, float fAnteil) // < 0...1
		{
			Color c1, c2;

			float fInterpolated;
			stp.GetInterpolated(fAnteil, out c1, out c2, out fInterpolated);


			// Each channel, alpha included, is interpolated on its own with the same fraction from
			// GetInterpolated, and the four results are combined again.
			int r = Interpolation.Interpolate2(fInterpolated, c1.R, c2.R);
			int g = Interpolation.Interpolate2(fInterpolated, c1.G, c2.G);
			int b = Interpolation.Interpolate2(fInterpolated, c1.B, c2.B);
			int a = Interpolation.Interpolate2(fInterpolated, c1.A, c2.A);

			Color c = Color.FromArgb(a, r, g, b);

			return c;
		}

		public static double GetSizeInVerlauf(Verlauf<double> stp, float fAnteil) // < 0...1
		{
			double wVon, wBis;

			float fInterpolated;
			stp.GetInterpolated(fAnteil, out wVon, out wBis, out fInterpolated);

			return Interpolation.Interpolate2(fInterpolated, wVon, wBis);
		}



		/// <summary>
		/// True when two channel values differ by at most 1, e.g. 127 and 128, to absorb rounding
		/// in Interpolate2.
		/// </summary>
		private static bool FastGleich(int a, int b) {
			return (Math.Abs(a - b) <= 1);
		}

		public static void SimplifyVerlauf(Verlauf<Color> verlauf)
		{
			bool bModified = true;
			// Entspricht ein Zwischenwert (nahezu) der Interpolation seiner Nachbarn, bietet der Stützpunkt keinen Mehrwert
			// und kann entfernt werden.
			while (bModified)
			{
				bModified = false;
				// Only inner points are tested, so the first and last support points always
				// remain. After a removal, i-- re-tests the point that moved into slot i against
				// its new neighbour. The outer loop repeats until a full pass removes nothing.
				for (int i = 1; i < verlauf.Count - 1; i++)
				{
					// Position of the middle point between its neighbours, e.g. neighbours at 0
					// and 1 with the middle at 0.25 give 0.25.
					float fIntermediate = (verlauf[i].Anteil - verlauf[i - 1].Anteil) / (verlauf[i + 1].Anteil - verlauf[i - 1].Anteil);
					Color c0 = verlauf[i - 1].Wert;
					Color c1 = verlauf[i].Wert;
					Color c2 = verlauf[i + 1].Wert;

					int r = Interpolation.Interpolate2(fIntermediate, c0.R, c2.R);
					int g = Interpolation.Interpolate2(fIntermediate, c0.G, c2.G);
					int b = Interpolation.Interpolate2(fIntermediate, c0.B, c2.B);
					int a = Interpolation.Interpolate2(fIntermediate, c0.A, c2.A);

					Color rtest = Color.FromArgb(a, r, g, b);


					if (FastGleich(r, c1.R) && FastGleich(g, c1.G) && FastGleich(b, c1.B) && FastGleich(a, c1.A))
					{
						verlauf.RemoveAt(i);
						i--;
						bModified = true;
					}
				}
			}
		}

		public static void SimplifyVerlauf(Verlauf<double> verlauf)
		{
			bool bModified = true;
			while (bModified)
			{
				bModified = false;
				for (int i = 1; i < verlauf.Count - 1; i++)
				{
					float fIntermediate = (verlauf[i].Anteil - verlauf[i - 1].Anteil) / (verlauf[i + 1].Anteil - verlauf[i - 1].Anteil);
					double d0 = verlauf[i - 1].Wert;
					double d1 = verlauf[i].Wert;
					double d2 = verlauf[i + 1].Wert;

					double dtest = Interpolation.Interpolate2(fIntermediate, d0, d2);


					// Unlike the color version, only a difference of at most double.Epsilon counts
					// as redundant.
					if (Math.Abs(dtest - d1) <= double.Epsilon)
					{
						verlauf.RemoveAt(i);
						i--;
						bModified = true;
					}
				}
			}
		}

	}
}
