using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD FeatureTypeStyle.
	/// The FeatureTypeStyle element defines a list of Rules that describe how to
	/// render and label features of a specific type (in other words,
	/// features based on a particular Feature Type).
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/featuretypestyle.html">here</see> for more information.
	/// </remarks>
	internal interface IFeatureTypeStyle
	{
		#region Properties

		/// <summary>
		/// Reads an arbitrary name for this FeatureTypeStyle, intended for reference and not display.
		/// </summary>
		String Name { get; }

		/// <summary>
		/// Reads the user-defined title for the FeatureTypeStyle.
		/// </summary>
		String Title { get; }

		/// <summary>
		///  Reads a list of named rule elements that specifies user-selectable rules.
		/// </summary>
		/// <seealso cref="IRule"/>
		IEnumerable<IRule> Rules { get; }

		#endregion
	}
}
