/*
 * The two editors pair StringAlignment Near, Center and Far with alignment pictures from
 * Resources. The vertical editor shows top, centre and bottom, and the horizontal editor shows
 * left, centre and right. GenericXamlPictureEditor does the lookup and the drawing.
 */
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Graphics.TypeEditors
{
	public class VerticalStringAlignmentEditor : GenericXamlPictureEditor
	{
		public VerticalStringAlignmentEditor()
			: base( new object[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far, },
				new[] { Resources.AlignTop, Resources.AlignCenteredVertical, Resources.AlignBottom } )
		{
		}
	}

	public class HorizontalStringAlignmentEditor : GenericXamlPictureEditor
	{
		public HorizontalStringAlignmentEditor()
			: base( new object[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far, },
				new[] { Resources.AlignLeft, Resources.AlignCenteredHorizontal, Resources.AlignRight } )
		{
		}
	}
}
