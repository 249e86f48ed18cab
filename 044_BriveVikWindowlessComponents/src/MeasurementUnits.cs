#region usings
using System;

using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
#endregion

namespace BriveVik.WindowlessComponents
{
	#region MeasurementUnit enum
	///<summary>
	///The Unit used for Measuring for a WindowlessComponent.
	///</summary>
	public enum MeasurementUnit
	{
		/// <summary>
		/// A Default Unit, that means relies on the inner dimension unit.
		/// </summary>
		Default,

		///<summary>
		///The Measure-Unit is Cm.
		///</summary>
		Cm,

		///<summary>
		///The Measure-Unit is Mm.
		///</summary>
		Mm,

		///<summary>
		///The Measure-Unit is Point.
		///</summary>
		Point,

		///<summary>
		///The Measure-Unit is Pixel.
		///</summary>
		Pixel,

		/// <summary>
		/// The Measure-Unit is Meter.
		/// </summary>
		M,

		/// <summary>
		/// The Measure-Unit is Kilometer.
		/// </summary>
		Km,

		/// <summary>
		/// The Measure-Unit is Inch.
		/// </summary>
		Inch
	}
	#endregion // MeasurementUnit enum

	#region MeasurementUnitConverter Class
	/// <summary>
	/// Converts one Measure-Unit to an other
	/// </summary>
	public static class MeasurementUnitConverter
	{
		private static double GetUnitToCmFactor(MeasurementUnit mu)
		{
			// Each case gives the count of this unit per centimetre, not centimetres per unit: Mm
			// returns 10 and Km returns 0.00001. Default and Pixel have no fixed size and throw.
			switch(mu)
			{
				case MeasurementUnit.Cm:
					return 1;
				case MeasurementUnit.Mm:
					return 10;
				case MeasurementUnit.M:
					return 0.01;
				case MeasurementUnit.Km:
					return 0.00001;
				case MeasurementUnit.Point:
					// One point is 1/72 inch, so a centimetre holds 72 / 2.54 = 28.3464566... points;
					// the quotient is rounded to double precision.
					return 72 / 2.54;
				case MeasurementUnit.Inch:
					return 1 / 2.54;
			  default:
			  		throw new ArgumentException("Cannot Convert this MeasurementUnit");
			}
		}

		///<summary>
		///Returns the Factor for a conversion of one MeasurementUnit to another.
		///</summary>
		///<param name="muDst">The Measure Unit to convert to.</param>
		///<param name="muSrc">The Measure Unit to convert from.</param>
		///<returns>The Conversion Factor from one Mu to another.</returns>
		public static float GetConvertFactor(MeasurementUnit muDst, MeasurementUnit muSrc)
		{
			// Equal units return 1 without a lookup, so Default to Default and Pixel to Pixel
			// convert unchanged while any other pairing with them throws.
			if(muDst == muSrc)
				return 1;
			// Pixel has no fixed physical length, so it is rejected on either side before the
			// lookup, which would throw an ArgumentException instead.
			if(muDst == MeasurementUnit.Pixel || muSrc == MeasurementUnit.Pixel)
				throw new NotSupportedException("Kann metrische Maße nicht in Pixel umrechnen");
			// The returned value is how many destination units make one source unit's worth
			// divided in reverse: Convert divides by it, so for Cm to Mm the factor is 1/10 and 5
			// cm gives 5 / 0.1 = 50 mm.
			double toFactor = 1/GetUnitToCmFactor(muDst);
			double fromFactor = GetUnitToCmFactor(muSrc);
			return (float) (toFactor * fromFactor);
		}


		///<summary>
		///Converts a value from one MeasurementUnit to another.
		///</summary>
		///<param name="value">The value to convert.</param>
		///<param name="muDst">The destination MeasurementUnit.</param>
		///<param name="muSrc">The source MeasurementUnit.</param>
		///<returns>The converted value.</returns>
		public static float Convert( float value, MeasurementUnit muDst, MeasurementUnit muSrc)
		{
			// For Mm to Cm the factor is 10, so 50 mm gives 50 / 10 = 5 cm. A factor of zero
			// cannot occur because every table entry is non-zero.
			return value / GetConvertFactor(muDst, muSrc);
		}
	}
	#endregion // MeasurementUnitConverter class

	#region ScaleHelper classes
	///<summary>
	///Provides some additional scaling aware Functions.
	///</summary>
	public static class MeasurementScaleHelper
	{
		/// <summary>
		/// Centimetres per point, rounded to float; MeasurementScale is taken as centimetres per
		/// coordinate unit throughout this class.
		/// </summary>
		private const float c_fPointToCm = 0.035277776f;

		///<summary>
		///Returns the factor of the point to cm conversion constant.
		///</summary>
		public static float CmToPointFactor
		{
			get { return c_fPointToCm; }
		}

		///<summary>
		///Returns the number of points per cm.
		///</summary>
		public static float PointToCmFactor
		{
			// Reciprocal of the point constant: 1 / 0.035277776 ≈ 28.346458 points per cm.
			get { return 28.346458f; }
		}

		///<summary>
		///Returns the conversion factor from point to coords for a 
		///given WindowlessComponent,
		///</summary>
		///<param name="wc">The WindowlessComponent where the conversion should apply.</param>
		///<returns>The conversion factor from point to coords.</returns>
		public static float GetCoordsPerPoint(WindowlessComponent wc)
		{
			// A null component is treated as a scale of 1, meaning one coordinate unit is one
			// centimetre. With scale 2, one point is 0.0352778 / 2 ≈ 0.0176 coordinate units.
			return  c_fPointToCm / (wc == null ? 1 : wc.MeasurementScale);
		}

		///<summary>
		///Returns the conversion factor from coords to points for a 
		///given WindowlessComponent,
		///</summary>
		///<param name="wc">The WindowlessComponent where the conversion should apply.</param>
		///<returns>The conversion factor from coords to point.</returns>
		public static float GetPointsPerCoord(WindowlessComponent wc)
		{
			// With scale 1, one coordinate unit (1 cm) is 1 / 0.0352778 ≈ 28.35 points.
			return (wc == null ? 1 : wc.MeasurementScale) / c_fPointToCm;
		}

		///<summary>
		///Returns the Font in Point Units, taking into account the MesureScale Propety.
		///</summary>
		///<param name="f">the Font to translate.</param>
		///<param name="wc">the WindowlessComponent where the Font is meassured.</param>
		///<returns>The Font in Point Units.</returns>
		public static Font GetCoordsFontInPoints(Font f, WindowlessComponent wc)
		{
			try
			{
				float scale = GetPointsPerCoord(wc);
				return FontHelper.Scale(f, scale, GraphicsUnit.Point);
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				// On any failure the unscaled input font is returned, so callers cannot tell from
				// the result whether conversion happened.
				return f;
			}
		}

		///<summary>
		///Returns the Font in  WindowlessComponent Coords Units, taking into account 
		///the MesureScale Propety.
		///</summary>
		///<param name="f">the Font to translate. The font has to be in Point Units.</param>
		///<param name="wc">the WindowlessComponent where the Font is meassured.</param>
		///<returns>The Font in WindowlessComponent Coords Units.</returns>
		public static Font GetPointFontInCoords(Font f, WindowlessComponent wc)
		{
			try
			{
				float scale = GetCoordsPerPoint(wc);
				return FontHelper.Scale(f, scale, GraphicsUnit.World);
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				return f;
			}
		}

		///<summary>
		///Converts a Pen which has a with in WindowlessComponent coord Units to Point Units,
		///taking into account the MesureScale Propety.
		///</summary>
		///<param name="p">the Pen to translate. The Pen has to be in WindowlessComponent coord
		///Units.</param>
		///<param name="wc">the WindowlessComponent where the Pen is meassured.</param>
		///<returns>The Pen in Point Units.</returns>
		public static Pen GetCoordsPenInPoints(Pen p, WindowlessComponent wc)
		{
			try
			{
				// The clone is modified and returned so the caller's pen keeps its width; only the
				// error path returns the original pen.
				Pen tmp  = (Pen) p.Clone();
				// Unlike the factor helpers, a null component is not defaulted here: the
				// NullReferenceException is logged and the pen is returned unchanged.
				float width = p.Width * wc.MeasurementScale;
				width /= c_fPointToCm;
				tmp.Width = width;
				return tmp;
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				return p;
			}
		}

		///<summary>
		///Converts a Pen which has a with in Point Units to WindowlessComponent coord Units,
		///taking into account the MesureScale Propety.
		///</summary>
		///<param name="p">the Pen to translate. The Pen has to be in Point Units.</param>
		///<param name="wc">the WindowlessComponent where the Pen is meassured.</param>
		///<returns>The Pen in WindowlessComponent coord Units.</returns>
		public static Pen GetPointPenInCoords(Pen p, WindowlessComponent wc)
		{
			try
			{
				Pen tmp  = (Pen) p.Clone();
				float width = p.Width * c_fPointToCm;
				width /= wc.MeasurementScale;
				tmp.Width = width;
				return tmp;
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				return p;
			}
		}

		///<summary>
		///Scales an distance, given in WindowlessComponent sizes in Point Units,
		///taking into account the MesureScale Propety of the WindowlessComponent.
		///</summary>
		///<param name="d">the distance to scale.
		///The values have to be in WindowlessComponent coord Units.</param>
		///<param name="wc">the WindowlessComponent where the distance is meassured.</param>
		///<returns>The scaled distance.</returns>
		public static float GetCoordsDistanceInPoints(float d, WindowlessComponent wc)
		{
			try
			{
				// Coordinates become centimetres via the scale, then points: with scale 1, d = 1
				// gives about 28.35 points.
				return d * wc.MeasurementScale / c_fPointToCm;
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				return d;
			}
		}

		///<summary>
		///Scales an distance, given in WindowlessComponent sizes in Cm,
		///taking into account the MesureScale Propety of the WindowlessComponent.
		///</summary>
		///<param name="d">the distance to scale.
		///The values have to be in WindowlessComponent coord Units.</param>
		///<param name="wc">the WindowlessComponent where the distance is meassured.</param>
		///<returns>The scaled distance.</returns>
		public static float GetCoordsDistanceInCm(float d, WindowlessComponent wc)
		{
			try
			{
				return d * wc.MeasurementScale;
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				return d;
			}
		}

		///<summary>
		///Scales an distance, given in Point sizes to WindowlessComponent Coords,
		///taking into account the MesureScale Propety of the WindowlessComponent.
		///</summary>
		///<param name="d">the distance to scale.
		///The values have to be in Point Units.</param>
		///<param name="wc">the WindowlessComponent where the distance is meassured.</param>
		///<returns>The scaled distance.</returns>
		public static float GetPointDistanceInCoords(float d, WindowlessComponent wc)
		{
			try
			{
				// A MeasurementScale of zero gives infinity rather than an exception, since this
				// is float division, so the catch does not apply.
				return d * c_fPointToCm / wc.MeasurementScale;
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				return d;
			}
		}

		///<summary>
		///Scales an distance, given in Cm to WindowlessComponent Coords,
		///taking into account the MesureScale Propety of the WindowlessComponent.
		///</summary>
		///<param name="d">the distance to scale.
		///The values have to be in Cm.</param>
		///<param name="wc">the WindowlessComponent where the distance is meassured.</param>
		///<returns>The scaled distance.</returns>
		public static float GetCmDistanceInCoords(float d, WindowlessComponent wc)
		{
			try
			{
				return d  / wc.MeasurementScale;
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				return d;
			}
		}

		///<summary>
		///Returns the Point in Cm Units, taking into account the MesureScale Propety.
		///</summary>
		///<param name="fpt">the Point to translate.</param>
		///<param name="wc">the WindowlessComponent where the Point stands on.</param>
		///<returns>The Point in Cm Units.</returns>
		public static PointF GetCoordsPointInCm(PointF fpt, WindowlessComponent wc)
		{
			// Unlike the distance helpers, point conversion has no logging fallback and throws to
			// the caller.
			if(wc == null)
				throw new ArgumentNullException("wc");
			if(wc.Control == null)
				throw new InvalidOperationException("wc.Control == null");

			WindowlessComponent wcTarget = (WindowlessComponent)wc.Control.MeasurementTarget;
			Matrix m1 = wc.CompositeTransform;
			Matrix m2 = wcTarget.InverseCompositeTransform;
			// Append applies wc's transform first, then the inverse of the measurement target's,
			// mapping wc coordinates into the target's space.
			m1.Multiply(m2, MatrixOrder.Append);
			return m1.TransformPoint(fpt);
		}

		///<summary>
		///Returns the Point in WindowlessComponent Coords Units, taking into account 
		///the MesureScale Propety.
		///</summary>
		///<param name="fpt">the Point to translate. The Point has to be in Cm Units.</param>
		///<param name="wc">the WindowlessComponent where the Point stands on.</param>
		///<returns>The Point in WindowlessComponent Coords Units.</returns>
		public static PointF GetCmPointInCoords(PointF fpt, WindowlessComponent wc)
		{
			WindowlessComponent wcTarget = (WindowlessComponent)wc.Control.MeasurementTarget;
			Matrix m1 = wcTarget.CompositeTransform;
			Matrix m2 = wc.InverseCompositeTransform;
			// The reverse of GetCoordsPointInCm: the target's transform first, then wc's inverse.
			// This method does not check wc or wc.Control for null.
			m1.Multiply(m2, MatrixOrder.Append);
			return m1.TransformPoint(fpt);
		}
	}
	#endregion
}
