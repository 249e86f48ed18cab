/*
 * Classifies an Anchors value by side. Each test is true for its edge and that edge's two corners,
 * so TopRight counts as both top and right, and any other value counts as neither.
 */
namespace BriveVik.Maps.Layout.Styles
{
	public static class AnchorsExtension
	{
		public static bool IsRight(this Anchors anchor)
		{
			return anchor == Anchors.BottomRight || anchor == Anchors.TopRight || anchor == Anchors.Right;
		}

		public static bool IsLeft(this Anchors anchor)
		{
			return anchor == Anchors.BottomLeft || anchor == Anchors.TopLeft || anchor == Anchors.Left;
		}

		public static bool IsTop(this Anchors anchor)
		{
			return anchor == Anchors.TopLeft || anchor == Anchors.TopRight || anchor == Anchors.Top;
		}

		public static bool IsBottom(this Anchors anchor)
		{
			return anchor == Anchors.BottomLeft || anchor == Anchors.BottomRight || anchor == Anchors.Bottom;
		}
	}
}
