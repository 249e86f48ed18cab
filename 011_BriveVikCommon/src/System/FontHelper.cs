using System;

using BriveVik.Drawing;
using BriveVik.Common.TypeConverter;


namespace System
{
	/// <summary>
	/// Class with static member functions for simplifying Font usage.
	/// </summary>
	public static class FontHelper
	{
		/// <summary>
		/// Begrenzt die Fontgröße.
		/// </summary>
		/// <param name="fNewSize">Die Fontgröße.</param>
		/// <returns>Die begrenzte Fontgröße im zulässingen Bereich.</returns>
		public static float GetNormalizedFontSize( float fNewSize)
		{
			// Beim Fontinfo ist (0.015625) die min. zul. Fontgröße, sonst gibts beim FillString Exceptions (Ausgabe von Parametern)
			// Die Eingabe erfolgt dann meist über ne Tastatureingabe bei Doubleeingabe -> siehe Success.
			// Beim CurveFont hab ich (0.001) benutzt, es scheint aber nicht am Font sondern am Point zu liegen bzw
			// am PathPoint.
			// Aus Testzwecken werden 0.0001 benutzt. Es scheint immer zu gehen, aber man sollte beachten welche
			// Rundungsfehler beim Speicherzugriff entstehen (Float).
			if(fNewSize < 0.0001f || Single.IsNaN(fNewSize))
				fNewSize = 0.0001f;

			// Anything below 0.0001, including negative values and NaN, is raised to 0.0001.
			// Positive infinity is passed through.
			return fNewSize;
		}

		/// <summary>
		/// Gibt die Fontgröße im zulässigen Bereich zurück.
		/// </summary>
		/// <param name="fnt">Der Fonts.</param>
		/// <returns>die begrenzte Fontgröße.</returns>
		public static float GetNormalizedFontSize(this Font fnt)
		{
			// fnt must not be null here, because its Size is read before any check.
			return GetNormalizedFontSize(fnt.Size);
		}

		/// <summary>
		/// Gibt einen neuen Font mit geändertem Unit-Typen.
		/// </summary>
		/// <param name="f">Der Font.</param>
		/// <param name="fNewSize">Die neue Fontgröße.</param>
		/// <param name="newUnit">Die neue Einheit.</param>
		/// <returns>Der neue Font.</returns>
		public static Font GetWithNewSize(this Font f, float fNewSize, GraphicsUnit newUnit)
		{
			if(f == null)
				return null;

			// The family and style are taken over; the size is clamped by GetNormalizedFontSize
			// first.
			return new Font(f.FontFamily, GetNormalizedFontSize(fNewSize), f.Style, newUnit);
		}

		/// <summary>
		/// Gibt einen neuen Font mit derselben Größenzahl in einer anderen Einheit (ohne Umrechnung).
		/// </summary>
		/// <param name="f">Der Font.</param>
		/// <param name="newUnit">Die neue Einheit.</param>
		/// <returns>Der neue Font, null für null.</returns>
		public static Font AssignUnitRaw(this Font f, GraphicsUnit newUnit)
		{
			return GetWithNewSize(f, f?.Size ?? 0f, newUnit);
		}

		/// <summary>
		/// Gibt einen neuen Font dessen Größe um die Angebebene Quote geändert wurde.
		/// </summary>
		/// <param name="f">Der alte Font.</param>
		/// <param name="fScale">Der Skalierungsfaktor.</param>
		/// <returns>der neue Font.</returns>

		/// <exception cref="ArgumentOutOfRangeException">fScale muss größer 0 sein.</exception>
		public static Font Scale(this Font f, float fScale)
		{
			// Zero, negative and NaN factors are rejected before f is used; a null f then fails on
			// f.Size.
			if(fScale <= 0 || Single.IsNaN(fScale))
				throw new ArgumentOutOfRangeException("fScale", "muss größer 0 sein.");

			// The result keeps the original unit, so a 12pt font scaled by 1.5 gives an 18pt font.
			return GetWithNewSize(f, f.Size * fScale, f.Unit);
		}

		/// <summary>
		/// Gibt einen neuen Font dessen Größe um die Angebebene Quote geändert wurde.
		/// </summary>
		/// <param name="f">Der alte Font.</param>
		/// <param name="fScale">Der Skalierungsfaktor.</param>
		/// <param name="newUnit">Die neue Einheit.</param>
		/// <returns>der neue Font.</returns>
		/// <exception cref="ArgumentOutOfRangeException">fScale muss größer 0 sein.</exception>
		public static Font Scale(this Font f, float fScale, GraphicsUnit newUnit)
		{
			if(fScale <= 0 || Single.IsNaN(fScale))
				throw new ArgumentOutOfRangeException("fScale", "muss größer 0 sein.");

			return GetWithNewSize(f, f.Size * fScale, newUnit);
		}

		/// <summary>
		/// Konvertiert die Fontgröße in eine andere Maßeinheit anhand des einfachen Maß.
		/// </summary>
		/// <param name="f">Der Font.</param>
		/// <param name="newUnit">in diese Einheit wird skaliert.</param>
		/// <returns>der neue Font.</returns>
		/// <remarks>Font-Obj. müssen nicht zwingend So im Zielautput vorkommen, es ist eher eine grobe Skalierung.
		///			 Für perfekte Abbildung müssen SpaceAfter etc angepasst werden, was hier explizit nicht gemacht wird.</remarks>
		///	<exception cref="ArgumentNullException">f darf nicht null sein.</exception>
		/// <exception cref="NotSupportedException">Bezieht sich nur auf die Quell- und die Zieleinheit, wird
		///				mit einer Exception verworfen falls die Quell- undoder die Ziel-Einheit 
		///				Pixel oder Welteinheiten ist (No static for World or depends on context for pixels).</exception>
		public static Font ScaleToUnit(this Font f, GraphicsUnit newUnit)
		{
			if(f == null)
				throw new ArgumentNullException("f");

			// World and Pixel have no fixed physical size, so a conversion from or to them is
			// rejected.
			if(f.Unit == GraphicsUnit.World || f.Unit == GraphicsUnit.Pixel)
				throw new NotSupportedException("f.Unit == GraphicsUnit.World || f.Unit == GraphicsUnit.Pixel");
			if(newUnit == GraphicsUnit.World || newUnit == GraphicsUnit.Pixel)
				throw new NotSupportedException("newUnit == GraphicsUnit.World || newUnit == GraphicsUnit.Pixel");


			// Only the em size is converted. Other metrics of the font are not adjusted.
			float fNewSize = SizeFloatConverter.ChangeUnit(f.Size, f.Unit, newUnit);

			// When the size is unchanged, the same Font instance is returned instead of a new one,
			// so callers must not dispose it as if it were a copy.
			if(fNewSize == f.Size)	// Mögliche Optimierung für newUnit == f.Unit
				return f;

			return GetWithNewSize(f, fNewSize, newUnit);
		}
	}
}
