using System;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Marks a type whose instances shall be skipped by the key equality check.
	/// </summary>
	public class DebugSkipKeyEqualityCheckAttribute : Attribute
	{
		/// <summary>
		/// Checks the DebugSkipKeyEqualityCheckAttribute for the specified object
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
		public static bool SkipKeyEqualityCheck(object obj)
		{
			// The check reads only attributes declared on the exact runtime type, not on its base
			// types. A null obj throws.
			bool b = obj.GetType().IsDefined(typeof(DebugSkipKeyEqualityCheckAttribute), false);
			return b;
		}
	}

	/// <summary>
	/// Arguments for IPickSupport.Pick() and IPickSupport.PickChanged()
	/// </summary>
	public class PickArgs
	{
		/// <summary>
		/// Point and styling context only: no measurement graphics source, no tolerance.
		/// </summary>
		public PickArgs(PointF fpt, BriveVik.Maps.Layout.Styles.IStylingContext displayContext)
			: this(fpt, displayContext, null, 0.0f, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PickArgs"/> class.
		/// </summary>
		/// <param name="fpt">The fpt.</param>
		/// <param name="displayContext">The display context.</param>
		/// <param name="mMeasurementGraphicsSource">The m measurement graphics source.</param>
		/// <param name="toleranz">The toleranz.</param>
		public PickArgs(PointF fpt, BriveVik.Maps.Layout.Styles.IStylingContext displayContext, BriveVik.Drawing.IMeasurementGraphicsSource mMeasurementGraphicsSource, float toleranz)
			: this(fpt, displayContext, mMeasurementGraphicsSource, toleranz, false)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PickArgs"/> class.
		/// </summary>
		/// <param name="fpt">The FPT.</param>
		/// <param name="displayContext">The display context.</param>
		/// <param name="mMeasurementGraphicsSource">The m measurement graphics source.</param>
		/// <param name="toleranz">The toleranz.</param>
		/// <param name="ignoreVisibility">if set to <c>true</c> [ignore visibility].</param>
		public PickArgs(PointF fpt, BriveVik.Maps.Layout.Styles.IStylingContext displayContext, BriveVik.Drawing.IMeasurementGraphicsSource mMeasurementGraphicsSource, float toleranz, bool ignoreVisibility)
		{
			// The arguments are stored as given, with no null or range checks. The four-argument
			// constructor sets ignoreVisibility to false.
			Point = fpt;
			StylingContext = displayContext;
			MeasurementGraphicsSource = mMeasurementGraphicsSource;
			IgnoreVisibility = ignoreVisibility;
			Toleranz = toleranz;
		}

		/// <summary>
		/// The Point in world coordinates
		/// </summary>
		/// <value>
		/// The point.
		/// </value>
		public PointF Point { get; private set; }

		/// <summary>
		/// The display context, that defines how to display the found data
		/// </summary>
		/// <value>
		/// The display context.
		/// </value>
		public BriveVik.Maps.Layout.Styles.IStylingContext StylingContext { get; private set; }

		/// <summary>
		/// Gets the m measurement graphics source.
		/// </summary>
		/// <value>
		/// The m measurement graphics source.
		/// </value>
		public BriveVik.Drawing.IMeasurementGraphicsSource MeasurementGraphicsSource { get; private set; }

		/// <summary>
		/// If true all elements in the visible range are evaluated. Otherwise only those which are visible for the current display context.
		/// </summary>
		/// <value>
		/// <c>true</c> if [ignore visibility]; otherwise, <c>false</c>.
		/// </value>
		public bool IgnoreVisibility { get; private set; }

		/// <summary>
		/// The tolerance used when picking around <see cref="Point"/>.
		/// </summary>
		/// <value>
		/// The toleranz.
		/// </value>
		public float Toleranz { get; private set; }

		/// <summary>
		/// Replaces the point.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <param name="newPoint">The new point.</param>
		/// <returns></returns>
		public static PickArgs ReplacePoint(PickArgs args, PointF newPoint)
		{
			// PickArgs is immutable, so moving the point means building a copy. The copy keeps
			// every other setting, including IgnoreVisibility and Toleranz. A null args throws.
			return new PickArgs(newPoint, args.StylingContext, args.MeasurementGraphicsSource, args.Toleranz, args.IgnoreVisibility);
		}
	}
}
