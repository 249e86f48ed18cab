using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Anchor is a semantic alignment.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum Anchors
	{
		/// <summary>
		/// Members without EnumMember are written to JSON by name, for example "Center". The corner
		/// members are written in lower case with hyphens, for example "top-left".
		/// </summary>
		None = 0,
		Center,
		Left,
		Right,
		Top,
		Bottom,
		[EnumMember(Value = "top-left")]
		TopLeft,
		[EnumMember(Value = "top-right")]
		TopRight,
		[EnumMember(Value = "bottom-left")]
		BottomLeft,
		[EnumMember(Value = "bottom-right")]
		BottomRight,

		/// <summary>
		/// Short name of <see cref="Center"/>.
		/// </summary>
		C = Center
	}
}
