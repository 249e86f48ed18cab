/*
 * Gives element access over any IIterationController by dispatching to the two controller types
 * that provide it. Each method checks GeographicLayerIterationController first and
 * VirtualChildLayerController second. Every method except SupportElementKeys throws
 * NotSupportedException for any other controller type, including null.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// Elementzugriff (Element n eines Layers) auf die Iterationssteuerungen, die Elemente liefern:
	/// <see cref="GeographicLayerIterationController"/> und <see cref="VirtualChildLayerController"/>.
	/// Die Report-Generatoren der einfachen Reports arbeiten darüber.
	/// </summary>
	public static class IterationControllerElementExtensions
	{
		/// <summary>
		/// The message names the controller's runtime type, or "null" when no controller is given.
		/// </summary>
		private static NotSupportedException NotSupported(IIterationController ic)
		{
			return new NotSupportedException((ic == null ? "null" : ic.GetType().Name) + " liefert keinen Elementzugriff.");
		}

		public static bool IsElementDisplayable(this IIterationController ic, uint n)
		{
			if (ic is GeographicLayerIterationController g)
				return g.IsElementDisplayable(n);
			if (ic is VirtualChildLayerController v)
				return v.IsElementDisplayable(n);
			throw NotSupported(ic);
		}

		public static RectangleF GetElementBounds(this IIterationController ic, uint n)
		{
			if (ic is GeographicLayerIterationController g)
				return g.GetElementBounds(n);
			if (ic is VirtualChildLayerController v)
				return v.GetElementBounds(n);
			throw NotSupported(ic);
		}

		public static PolyPolygonF GetElementShape(this IIterationController ic, uint n)
		{
			if (ic is GeographicLayerIterationController g)
				return g.GetElementShape(n);
			if (ic is VirtualChildLayerController v)
				return v.GetElementShape(n);
			throw NotSupported(ic);
		}

		/// <summary>
		/// The matrix may be null. ElementPageSupport then uses the element bounds untransformed.
		/// </summary>
		public static Matrix GetMatrixToMap(this IIterationController ic, GeographicArea ga)
		{
			if (ic is GeographicLayerIterationController g)
				return g.GetMatrixToMap(ga);
			if (ic is VirtualChildLayerController v)
				return v.GetMatrixToMap(ga);
			throw NotSupported(ic);
		}

		/// <summary>Ob die Steuerung Schlüssel ihrer Elemente liefert.</summary>
		public static bool SupportElementKeys(this IIterationController ic)
		{
			if (ic is GeographicLayerIterationController g)
				return g.SupportElementKeys;
			if (ic is VirtualChildLayerController v)
				return v.SupportElementKeys;
			// Unlike the other methods, this one returns false instead of throwing, so callers can
			// probe a controller before asking it for keys.
			return false;
		}

		/// <summary>Schlüssel des Elements; null, wenn die Steuerung keine Schlüssel liefert.</summary>

		public static object GetElementKey(this IIterationController ic, uint n)
		{
			if (ic is GeographicLayerIterationController g)
				return g.SupportElementKeys ? g.GetElementKey(n) : null;
			if (ic is VirtualChildLayerController v)
				return v.SupportElementKeys ? v.GetElementKey(n) : null;
			throw NotSupported(ic);
		}

		/// <summary>Name des Elements; null, wenn die Steuerung keine Namen liefert.</summary>
		public static string GetElementName(this IIterationController ic, uint n)
		{
			// Names follow the same pattern, gated by SupportElementNames instead of
			// SupportElementKeys.
			if (ic is GeographicLayerIterationController g)
				return g.SupportElementNames ? g.GetElementName(n) : null;
			if (ic is VirtualChildLayerController v)
				return v.SupportElementNames ? v.GetElementName(n) : null;
			throw NotSupported(ic);
		}
	}
}
