using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// This enumeration specifies how text adapts its size to a defined area around its origin.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum IconTextFit
	{
		/// <summary>
		/// Text does not adapt (default).
		/// </summary>
		None = 0,

		/// <summary>
		/// Horizontal text adaption (width).
		/// </summary>
		Width = 1,

		/// <summary>
		/// Vertical text adaption (height).
		/// </summary>
		Height = 2,

		/// <summary>
		/// Horizontal and vertical adaption.
		/// </summary>
		Both = 3
	}
}
