using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD Fill.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/fill.html">here</see> for more information.
	/// </remarks>
	internal interface IFill
	{
		/// <summary>
		/// Reads a collection of CssParameter used to determine the fill pattern.
		/// </summary>
		IEnumerable<ICssParameter> CssParameters { get; }
	}
}
