namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD Mark.
	/// The Mark element is used to specify how to draw a vector-graphic well-known shape
	/// (such as a square, circle, or triangle) to represent a point feature.
	/// The fill, stroke, stroke-width, and stroke-dasharray SvgParameters can be specified.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/mark.html">here</see> for more information.
	/// </remarks>
	internal interface IMark
	{
		#region Properties

		/// <summary>
		/// Reads the well known shape this mark should be drawn as.
		/// Here is an example of supported well known shapes (.NET names of well-known-types): 
		/// Circle, Square, Triangle, Star, Cross, TeardropUp, TeardropDown, TeardropLeft, TeardropRight.
		/// </summary>
		string WellKnownName { get; }

		/// <summary>
		/// Reads the <see cref="IStroke"/> of this mark.
		/// </summary>
		IStroke Stroke { get; }

		/// <summary>
		/// Reads the <see cref="IFill"/> of this mark.
		/// </summary>
		IFill Fill { get; }

		#endregion
	}
}
