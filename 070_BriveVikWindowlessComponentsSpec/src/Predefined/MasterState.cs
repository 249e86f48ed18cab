/*
 * Snapshots a container's geometry, parent and decoration so Lupe can reconfigure its master for
 * drawing and then put everything back with Restore.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
namespace BriveVik.WindowlessComponents.Special.Predefined;

class MasterState
    {
    ParallelogramF Location;
    ParallelogramF Viewport;
    ParallelogramF IntendedViewport;
    WindowlessContainer Parent;
    WindowlessContainer Container;
    WindowlessZoomableContainer ZoomableContainer;
    Pen Border;
    Pen Shadow;
    Brush Fill;

    /// <summary>
    /// The parallelograms are cloned so later changes to the live container cannot alter the
    /// snapshot; pens, brush and parent are kept by reference.
    /// </summary>
    public MasterState(WindowlessContainer wc)
        {
        Container = wc;
        ZoomableContainer = Container as WindowlessZoomableContainer;

        Location = wc.Location.CloneTyped();
        Viewport = wc.Viewport.CloneTyped();
        // IntendedViewport only exists on zoomable containers, so for other containers it stays
        // null and Restore skips it.
        if (ZoomableContainer != null)
            {
            IntendedViewport = ZoomableContainer.IntendedViewport.CloneTyped();
            }
        Parent = wc.Parent;
        Border = wc.Border;
        Fill = wc.Fill;
        Shadow = wc.Shadow;
        }

    public void Restore()
        {
        // Decoration and parent are restored before geometry, and the intended viewport is set
        // last, after Viewport.
        Container.Shadow = Shadow;
        Container.Fill = Fill;
        Container.Border = Border;
        Container.Parent = Parent;
        Container.Location = Location;
        Container.Viewport = Viewport;
        if (ZoomableContainer != null)
            {
            ZoomableContainer.IntendedViewport = IntendedViewport;
            }
        }
    }
