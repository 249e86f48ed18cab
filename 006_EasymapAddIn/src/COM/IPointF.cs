/*
 * Exposes a point's X and Y coordinates to COM clients as read-write floats.
 */
namespace Easymap.AddIn.COM {
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPointF {
        float X { get; set;}
        float Y { get; set;}
    }
}
