/*
 * Orders TransparentImage objects by FileName using Comparer.Default, with null sorting before any
 * image.
 */
using System.Collections;

namespace BriveVik.Common.Graphics.TransparentImage.Internal
{
	public class TransparentImageComparer : IComparer
	{
		public static TransparentImageComparer Instance = new TransparentImageComparer();


		public int Compare(object x, object y)
		{
			if (x == null && y == null) return 0;
			if (x == null) return -1;
			if (y == null) return 1;

			// Any argument that is not a TransparentImage fails the cast with
			// InvalidCastException.
			return Comparer.Default.Compare(((TransparentImage) x).FileName, ((TransparentImage) y).FileName);
		}
	}
}
