namespace BriveVik.Maps.Layout.Styles.UI
{
	using System.Drawing.Drawing2D;
	using System.Resources;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using Common;
	using Common.Logging;
	using Common.Winforms;

	using BriveVik.Maps.Layout.Styles.StyleSet;

	/// <summary>
	/// Tells which edges of an item get a border line; None is zero, so it is the default value.
	/// </summary>
	public enum PaintBorderMode
	{
		None = 0,
		Top,
		Bottom,
		Both,
		// Other names the callers use for the values above.
		Left = Top,
		Right = Bottom,
		LeftRight = Both
	}
}
