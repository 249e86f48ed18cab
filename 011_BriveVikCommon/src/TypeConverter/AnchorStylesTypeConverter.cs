/*
 * Gives the anchor position enum a fixed set of localized captions for editing: the constructor
 * hands over two arrays matched by position, so each value, from single edges through corner pairs
 * to None, goes with the caption at the same index.
 */
using BriveVik.Common.Chart;
using System.ComponentModel;

using BriveVik.Common.Properties;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter
{
	public class AnchorStylesTypeConverter : KlartextTypeConverter
	{
		public AnchorStylesTypeConverter()
			: base(new object[]{AnchorStyles.Left,AnchorStyles.Right,AnchorStyles.Top,
				AnchorStyles.Bottom,AnchorStyles.Top | AnchorStyles.Left,AnchorStyles.Bottom | AnchorStyles.Left,AnchorStyles.Top | AnchorStyles.Right,
				AnchorStyles.Bottom | AnchorStyles.Right,AnchorStyles.None}
			,new string[]{Resources.AnchorStylesLeft,Resources.AnchorStylesRight,Resources.AnchorStylesAbove,
				Resources.AnchorStylesBelow,Resources.AnchorStylesLeftAbove,Resources.AnchorStylesLeftBelow,
				Resources.AnchorStylesRightAbove,Resources.AnchorStylesRightBelow,Resources.AnchorStylesCentered})
		{
		}

	}
}
