/*
 * Callback receiving a component, its EstimatedPaintDuration and a PaintComponentEvent stage.
 */
namespace BriveVik.WindowlessComponents
{
	public delegate void PaintComponentCallback(WindowlessComponent wc, EstimatedPaintDuration epd, PaintComponentEvent pce);
}
