/*
 * Declares a contract whose only member is an event carrying visibility request arguments.
 */
using System;

namespace BriveVik.Maps.Providers.SpecialSupports {
    public interface IZoomDependentPainter {
        event EventHandler<VisibilityRequestEventArgs> CurrentVisibilityRequested;
    }
}
