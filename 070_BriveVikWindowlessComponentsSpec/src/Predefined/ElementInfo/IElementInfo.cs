/*
 * Describes a single element that can be addressed by key or by index, and links it to its layer
 * element, its windowless component and the stub it came from.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.ElementInfo
{
    public interface IElementInfo
    {
        IElementInfoStub Stub { get; }
        object Key { get; }
        int Index { get; }

        bool GetVisible();
        bool GetIsCreated();

        ILayerElement GetLayerElement();
        RectangleF GetBoundingBox();
        PointF GetRepresentativePoint();

        IWindowlessComponent GetWindowlessComponent();
        
    }
}
