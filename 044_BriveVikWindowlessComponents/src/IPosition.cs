/*
 * Exposes a single PointF position that can be read and written.
 */
using BriveVik.Drawing;


namespace BriveVik.WindowlessComponents {
	public interface IPosition {

		PointF Point { get; set; }
	}
}
