/*
 * Exposes a pen's drawing settings to COM clients through dispatch-only binding. Width, colour,
 * dash pattern, caps, joins, alignment and transform can all be read and written, while PenType is
 * read-only.
 */
namespace Easymap.AddIn.COM {
    using System.Drawing;
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common.Graphics;
    

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPen {
        PenAlignment Alignment { get; set;}
        /// <summary>
        /// Colour can be read or written three ways: as a packed ARGB integer, as a Color, and as
        /// an HTML colour string.
        /// </summary>
        int ARGBColor { get; set;}
        Color Color { get; set;}
        float[] CompoundArray { get; set;}
        DashCap DashCap { get; set;}
        float DashOffset { get; set;}
        float[] DashPattern { get; set;}
        DashStyle DashStyle { get; set;}
        LineCap EndCap { get; set;}
        string HTMLColor { get; set;}
        LineJoin LineJoin { get; set;}
        float MiterLimit { get; set;}
        PenType PenType { get;}
        LineCap StartCap { get; set;}
        Matrix Transform { get; set;}
        float Width { get; set;}
    }

}
