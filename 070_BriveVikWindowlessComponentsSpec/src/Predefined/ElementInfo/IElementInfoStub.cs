/*
 * A stub hands out element infos by key or by index and reports how many it holds. Its other
 * getters take the info to query as an argument and correspond to the getters on IElementInfo
 * itself.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers;


namespace BriveVik.WindowlessComponents.Special.Predefined.ElementInfo
{
    public interface IElementInfoStub
    {
        IElementInfoProvider Provider { get; }

        IElementInfo GetElementInfo(object key);
        IElementInfo GetElementInfo(int index);
        int GetCount();
        IWindowlessComponent GetWindowlessComponent(IElementInfo info);
        ILayerElement GetLayerElement(IElementInfo info);
        bool GetVisible(IElementInfo info);
        bool GetCreated(IElementInfo info);
        RectangleF GetBoundingBox(IElementInfo info);
        PointF GetRepresentativePoint(IElementInfo info);
    }
}
