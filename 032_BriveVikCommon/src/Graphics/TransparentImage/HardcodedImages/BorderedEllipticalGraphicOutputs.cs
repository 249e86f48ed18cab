/*
 * Draws exactly like the bordered circle output but reports Ratio 1.5, which callers read to make
 * shapes wider than tall.
 */
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using Ratio = System.Single;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class BorderedEllipticalGraphicOutputs : BorderedCircularGraphicOutputs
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
