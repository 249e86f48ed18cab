using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.SLD.Common
{
	/// <summary>
	/// Represents implementations of SLD NamedLayer.
	/// A SLD can contain one or more named style layers, where each named layer contains one or more styles.
	/// </summary>
	/// <remarks>
	/// Go <see href="http://docs.geoserver.org/latest/en/user/styling/sld-reference/namedlayer.html">here</see> for more information.
	/// </remarks>
	internal interface INamedLayer
	{
		#region Properties

		/// <summary>
		/// Reads the name of the named layer.
		/// </summary>
		String Name { get; }

		/// <summary>
		/// The user styles this named layer contains.
		/// </summary>
		IEnumerable<IUserStyle> UserStyles { get; }
		#endregion
	}
}
