/*
 * Inherits the borderless ellipse drawing unchanged and only reports Ratio 1.5 for callers that
 * reshape the size.
 */
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using Ratio = System.Single;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class BorderlessEllipticalGraphicOutputs : BorderlessCircularGraphicOutputs
	{
		public override float Ratio 
		{
			get
			{
				return 1.5f;
			}
		}
	}
}
