using System.Xml.Serialization;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles
{
	public interface IFullTextProviderStyle : ITextContentProvider, IStyle, ILinearPlacementOptionsProvider, IMutualTextualStyle2
	{
		/// <summary>
		/// Whether the text may be drawn more than once.
		/// </summary>
		bool AllowMultiplePrints { get; }
		float Padding { get; }

		/// <summary>
		/// The Anchor define the center alignment for the next placed copyright text
		/// </summary>
		Anchors Anchor { get; }

		/// <summary>
		/// Used to draw text boxes that are slightly displaced from the original position.
		/// This is intended to be used in combination with <see cref="BoxFill"/> and
		/// for non-monospace fonts like Arial. Useful for the Yahoo map.
		/// </summary>
		PointF TextOffset { get; set; }
	}
}
