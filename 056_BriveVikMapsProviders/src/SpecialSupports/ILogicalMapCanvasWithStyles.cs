using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Arguments for IElementsInSupport.GetElements()
	/// </summary>
	public class ElementsInRectArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementsInRectArgs"/> class.
		/// </summary>
		/// <param name="bereich">The interesting window.</param>
		/// <param name="mMeasurementGraphicsSource">The <see cref="IMeasurementGraphicsSource"/>.</param>
		/// <param name="stylingContext">The display context.</param>
		public ElementsInRectArgs(RectangleF bereich, IMeasurementGraphicsSource mMeasurementGraphicsSource, IStylingContext stylingContext)
			: this(bereich, mMeasurementGraphicsSource, stylingContext, false)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementsInRectArgs"/> class.
		/// </summary>
		/// <param name="bereich">The interesting window.</param>
		/// <param name="mMeasurementGraphicsSource">The <see cref="IMeasurementGraphicsSource"/>.</param>
		/// <param name="stylingContext">The display context.</param>
		/// <param name="ignoreVisibility">If true all elements in the visible range are evaluated. Otherwise only those which are visible for the current display context.</param>
		public ElementsInRectArgs(RectangleF bereich, IMeasurementGraphicsSource mMeasurementGraphicsSource, IStylingContext stylingContext, bool ignoreVisibility)
			: this(bereich, mMeasurementGraphicsSource, stylingContext, ignoreVisibility, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementsInRectArgs"/> class.
		/// </summary>
		/// <param name="bereich">The interesting window.</param>
		/// <param name="mMeasurementGraphicsSource">The m measurement graphics source.</param>
		/// <param name="stylingContext">The display context.</param>
		/// <param name="ignoreVisibility">If true all elements in the visible range are evaluated. Otherwise only those which are visible for the current display context.</param>
		/// <param name="toleranz">The toleranz, which can be used to enlarge the <paramref name="bereich"/>.</param>
		public ElementsInRectArgs(RectangleF bereich, IMeasurementGraphicsSource mMeasurementGraphicsSource, IStylingContext stylingContext, bool ignoreVisibility, float toleranz)
		{
			// The arguments are stored as given. Bereich is not widened by Toleranz here, so each
			// implementation of GetIn decides how to apply the tolerance.
			Bereich = bereich;
			MeasurementGraphicsSource = mMeasurementGraphicsSource;
			StylingContext = stylingContext;
			// IgnoreVisibility is false by default through the shorter overloads. With false, only
			// elements visible in the styling context are returned.
			IgnoreVisibility = ignoreVisibility;
			// Toleranz is 0 when the shorter overloads are used, so the search window is exactly
			// Bereich.
			Toleranz = toleranz;
		}

		/// <summary>
		/// The interesting window
		/// </summary>
		/// <value>
		/// The bereich.
		/// </value>
		public RectangleF Bereich { get; private set; }

		/// <summary>
		/// Gets the graphic source to access the measurement graphics.
		/// </summary>
		/// <value>
		/// The m measurement graphics source.
		/// </value>
		public IMeasurementGraphicsSource MeasurementGraphicsSource { get; private set; }
		/// <summary>
		/// The extra tolerance, when searching for elements. This can be used to enlarge <see cref="Bereich"/>.
		/// </summary>
		/// <value>
		/// The toleranz.
		/// </value>
		public float Toleranz { get; private set; }

		/// <summary>
		/// If true all elements in the visible range are evaluated. Otherwise only those which are visible for the current display context.
		/// </summary>
		/// <value>
		/// <c>true</c> if [ignore visibility]; otherwise, <c>false</c>.
		/// </value>
		public bool IgnoreVisibility { get; private set; }

		/// <summary>
		/// Gets the display context.
		/// </summary>
		/// <value>
		/// The display context.
		/// </value>
		public IStylingContext StylingContext { get; private set; }
	}

	/// <summary>
	/// Simple extensions for <see cref="IGetElementsInSupport"/> to provide constructors for <see cref="ElementsInRectArgs"/>.
	/// </summary>
	public static class ElementsInSupportExtensions
	{
		/// <summary>
		/// Gets the elements in.
		/// </summary>
		/// <param name="elementInSupport">The element in support.</param>
		/// <param name="bereich">The Bereich.</param>
		/// <param name="mMeasurementGraphicsSource">The m measurement graphics source.</param>
		/// <param name="stylingContext">The display context.</param>
		/// <returns>The elements in the specified range.</returns>
		public static ILayerElements GetIn(this IGetElementsInSupport elementInSupport, RectangleF bereich, IMeasurementGraphicsSource mMeasurementGraphicsSource, IStylingContext stylingContext)
		{
			// This uses the three-argument constructor, so visibility is respected and the
			// tolerance is 0. Build ElementsInRectArgs directly to get any other setting.
			ElementsInRectArgs args = new ElementsInRectArgs(bereich, mMeasurementGraphicsSource, stylingContext);
			return elementInSupport.GetIn(args);
		}
	}
}
