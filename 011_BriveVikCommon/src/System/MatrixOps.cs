using System;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;


namespace System
{
	/// <summary>
	/// Helpers that read rotation, scale and translation out of a Matrix; Elements is read as m11,
	/// m12, m21, m22, dx, dy.
	/// </summary>
	public static class MatrixOps
	{
		/// <summary>
		/// Gibt die Inverse der Matrix zurück.
		/// </summary>
		/// <param name="m">Die Originalmatrix.</param>
		/// <returns>Die Inverse der Matrix. Null wenn m null ist.</returns>
		/// <remarks>Die Originalmatrix wird nicht geändert.</remarks>
		public static Matrix Inverted( this Matrix m)
		{
			// A null matrix gives null here, while the other helpers in this class throw on null.
			if(m == null) return null;

			// The inversion works on a clone so the caller's matrix stays unchanged; an identity
			// matrix is returned as a plain copy.
			Matrix mtxInv = m.Clone();
			if(!mtxInv.IsIdentity)
				mtxInv.Invert();

			return mtxInv;
		}

		/// <summary>
		/// Ermittelt die Drehung (im Bogenmaß) um den Nullpunkt die aus der Matrix hervorgeht.
		/// </summary>
		/// <param name="m"></param>
		/// <returns>der Drehungswinkel im Bogenmaß.</returns>
		/// <remarks>Die Matrix darf keine Spiegelungen beinhalten.</remarks>
		public static float GetRotation( Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			// With m12 at zero the result is 0 without transforming any points, even when m11 is
			// negative.
			if(m.Elements[1] == 0)
				return 0;

			// Drehung entspricht dem Richtungswinkel der Transformation des Pt (1,0)
			PointF[] pts = new PointF[]{s_pt00,s_pt10};

			// Only the direction from the transformed origin to the transformed (1,0) counts, so
			// the translation cancels out. For example, a 90° rotation maps (1,0) to (0,1), and
			// Atan2(1,0) gives π/2.
			m.TransformPoints(pts);
			float fDY = pts[1].Y - pts[0].Y;
			float fDX = pts[1].X - pts[0].X;

			// Richtungswinkel gibt die gesuchte Drehung.
			double dRad = Math.Atan2(fDY, fDX);

			return (float) dRad;
		}

		/// <summary>
		/// Gibt den X-Skalierungsfaktor der Matrix unter Berücksichitgung der Drehung zurück.
		/// </summary>
		/// <param name="m"></param>
		/// <returns>Der X-Skalierungs-Faktor.</returns>
		/// <remarks>Die Matrix darf keine Skalierung enthalten die ungleich ist in X- und Y-Richtung oder bei der die Richtung durchs Spiegeln umgekehrt wurde.</remarks>
		public static float GetScaleX( this Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			// Dividing by cos(rotation) undoes the rotation for a uniform scale: scale 2 rotated
			// by 60° has m11 = 1, and 1 / 0.5 gives 2. At 90° the cosine is near zero, so the
			// result grows very large.
			double mue = Math.Cos(GetRotation(m));
			return (float)(m.Elements[0] / mue);
		}

		/// <summary>
		/// Gibt den Y-Skalierungsfaktor der Matrix unter Berücksichitgung der Drehung zurück.
		/// </summary>
		/// <param name="m"></param>
		/// <returns>Der Y-Skalierungs-Faktor.</returns>
		/// <remarks>Die Matrix darf keine Skalierung enthalten die ungleich ist in X- und Y-Richtung.</remarks>
		public static float GetScaleY( this Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			double mue = Math.Cos(GetRotation(m));
			return (float)(m.Elements[3] / mue);
		}

		public static bool IsYMirrored( this Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			// This relies on GetScaleY, so it only holds under that method's rule about uniform
			// scaling.
			return GetScaleY(m) < 0;
		}

		public static float GetTranslationX( this Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			return m.Elements[4];
		}

		public static float GetTranslationY( this Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			return m.Elements[5];
		}

		/// <summary>
		/// Berechnet die passende isotrope Matrix.
		/// </summary>
		/// <param name="m">Eine Matrix.</param>
		/// <returns>Die isotrope Matrix die die Transformation des Inputs approximiert.</returns>
		/// <remarks>Darf nur mit Drehmatrizen aufgerufen werden.</remarks>
		public static Matrix GetIsotropicMatrix( this Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			// The smaller of m11 and m22 is used for both diagonal entries, while the shear terms
			// and the translation are kept unchanged.
			float fScale = Math.Min(m.Elements[0],m.Elements[3]);

			Matrix mRet = new Matrix(fScale, m.Elements[1], m.Elements[2], fScale, m.Elements[4], m.Elements[5]);

			return mRet;
		}

		public static bool IsTranslation( this Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

            float[] elements = m.Elements;

			// Only the linear part is checked, so any dx and dy still count as a pure translation.
			return (elements[0] == 1 && elements[1] == 0 && elements[2] == 0 && elements[3] == 1);
		}

        public static string ToString( Matrix m)
		{
			if(m == null)
				return null;

			return String.Format("m11={0}, m12={1}, m21={2}, m22={3}, dx={4}, dy={5}",
								m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3], m.Elements[4], m.Elements[5]);
		}

		/// <summary>
		/// Funktion für die Begradigung der Matrixelemente.
		/// </summary>
		/// <param name="value">der Wert für Matrix.Elements[i].</param>
		/// <param name="normValue">der bei Übereinstimmung mit value zu wählende Wert.</param>
		/// <param name="diff">die zulässige Genauigkeit.</param>
		/// <returns>passender Wert.</returns>
		/// <remarks>Sets changed=true if change is made.</remarks>
		private static float Straighten(float value, float normValue, float diff, ref bool changed)
		{
			// A value beyond the tolerance, or one already equal to the norm, is left as it is, so
			// changed is only set when a value is really snapped.
			if(Math.Abs(value - normValue) > diff || value == normValue)
				return value;

			changed = true;
			return normValue;
		}

		/// <summary>
		/// Korrigiert leichte Abweichungen der Matrizenelemente von den Normalwerten.
		/// </summary>
		/// <param name="m">Die Ausgangsmatrix.</param>
		/// <param name="diff">Die maximal tolerierte Difference (Default 0.00001).</param>
		/// <returns>Die Ausgangsmatrix falls nichts geändert wurde, ansonsten die begradigte Kopie.</returns>
		public static Matrix Straighten(this Matrix m, float diff = 0.00001f)
		{
			// Elements returns an array, and that array is edited here; m itself is only replaced
			// by a new Matrix if at least one value was snapped.
			float[] ele = m.Elements;

			bool fChanged = false;

			ele[0] = Straighten(ele[0], 1, diff, ref fChanged);
			ele[1] = Straighten(ele[1], 0, diff, ref fChanged);
			ele[2] = Straighten(ele[2], 0, diff, ref fChanged);
			ele[3] = Straighten(ele[3], 1, diff, ref fChanged);
			// The translation is snapped toward 0 as well, so a small offset such as 0.000005 is
			// removed.
			ele[4] = Straighten(ele[4], 0, diff, ref fChanged);
			ele[5] = Straighten(ele[5], 0, diff, ref fChanged);

			if(fChanged)
				return new Matrix(ele[0], ele[1], ele[2], ele[3], ele[4], ele[5]);

			// When nothing changed, the same instance is returned, so callers must not assume they
			// own the result.
			return m;
		}


		static PointF s_pt00 = new PointF(0,0);
		static PointF s_pt10 = new PointF(1,0);
	}
}
