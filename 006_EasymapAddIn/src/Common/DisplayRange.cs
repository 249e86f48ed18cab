/*
 * Plain data holder pairing a zoom level with visibility and a scale factor.
 */
namespace Easymap.AddIn.Common
{
	public class DisplayRange
	{
		public int ZoomLevel { get; set; }

		public bool Visible { get; set; }

		public double ScaleFactor { get; set; }
	}
}
