/*
 * Holds a column's grid appearance: optional text and header colours and styles, where null means
 * not set, plus implicit and explicit alignment and the property names under which these settings
 * are stored.
 */
namespace BriveVik.Data.Common.Columns
{
	using BriveVik.Drawing;

	public class ColumnStyle
	{
		/// <summary>
		/// None is an alias of Auto, so both share the value zero.
		/// </summary>
		public enum TextAlignmentEnum
		{
			Auto,
			Left,
			Right,
			Center,
			/// <summary>No explicit alignment (= Auto).</summary>
			None = Auto
		}

		public static readonly string TextColorPropertyName = "GridTextColor";
		public Color? TextColor { get; set; }
		/// <summary>
		/// BoldItalic equals Bold and Italic combined bitwise, 1 | 2 = 3.
		/// </summary>
		public enum TextStyleEnum
		{
			Normal = 0,
			Bold = 1,
			Italic = 2,
			BoldItalic = 3,
		}
		public static readonly string TextStylePropertyName = "GridTextStyle";
		public TextStyleEnum? TextStyle { get; set; }
		public TextAlignmentEnum TextAlignmentImplicit { get; set; } = TextAlignmentEnum.Left;
		/// <summary>
		/// Defaults to Auto, the enum's zero value, while the implicit alignment starts as Left.
		/// </summary>
		public TextAlignmentEnum TextAlignmentExplicit { get; set; }

		public static readonly string HeaderTextColorPropertyName = "GridHeaderTextColor";
		public Color? HeaderTextColor { get; set; }

		public static readonly string HeaderTextStylePropertyName = "GridHeaderTextStyle";
		public TextStyleEnum? HeaderTextStyle { get; set; }

		public static readonly string TextAlignmentPropertyName = "GridTextAlignment";
		public static readonly string HeaderTextAlignmentPropertyName = "GridHeaderTextAlignment";
		public TextAlignmentEnum HeaderTextAlignmentExplicit { get; set; }
	}
}
