#pragma warning disable 1573, 1591

namespace Easymap.AddIn.COM
{
    using System.Runtime.InteropServices;

    using System.Drawing;
    // EXTERNAL INTERFACE ILocation
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILocation {
        /// <summary>
        /// The InterfaceIsIDispatch setting means no early-bound vtable is exported, so a caller
        /// resolves each of these members through IDispatch at run time.
        /// </summary>
        double AngleAtOrigin { get; }
        double Area { get; }
        Easymap.AddIn.Common.Graphics.RectangleF Bounds { get; }
        bool Contains(Easymap.AddIn.Common.Graphics.PointF point);
        Easymap.AddIn.Common.Graphics.PointF[] Corners { get; }
        /// <summary>
        /// Flip, Mirror, Scale, Translate, Transform and Union all return a Location, so a dispatch
        /// client can chain them.
        /// </summary>
        Easymap.AddIn.Common.Graphics.Location Flip();
        Easymap.AddIn.Common.Graphics.PointF GetCenter(Easymap.AddIn.Common.Graphics.RectangleF rect);
        float Height { get; }
        bool IsEmpty { get; }
        bool IsNormalized { get; }
        Easymap.AddIn.Common.Graphics.RectangleF IsotropicFit(Easymap.AddIn.Common.Graphics.RectangleF master, Easymap.AddIn.Common.Graphics.RectangleF rt);
        Easymap.AddIn.Common.Graphics.RectangleF IsotropicFitEnlarge(Easymap.AddIn.Common.Graphics.RectangleF master, Easymap.AddIn.Common.Graphics.RectangleF rt);
        bool IsRectangle { get; }
        bool IsValid { get; }
        Easymap.AddIn.Common.Graphics.Location Mirror();
        void Normalize();
        Easymap.AddIn.Common.Graphics.Location Normalized { get; }
        Easymap.AddIn.Common.Graphics.PointF Origin { get; set; }
        Easymap.AddIn.Common.Graphics.PointF Pivot { get; set; }
        Easymap.AddIn.Common.Graphics.RectangleF Scale(Easymap.AddIn.Common.Graphics.RectangleF rt, float sx, float sy);
        /// <summary>
        /// Overloads the Scale method above. Dispatch binds by name, so COM export gives one of the
        /// two overloads a decorated name, and a script cannot reach both as plain Scale.
        /// </summary>
        Easymap.AddIn.Common.Graphics.Location Scale(float sx, float sy);
        Easymap.AddIn.Common.Graphics.Location StretchIntoRect(Easymap.AddIn.Common.Graphics.RectangleF rect);
        Easymap.AddIn.Common.Graphics.Location Transform(Easymap.AddIn.Common.Graphics.Matrix m);
        Easymap.AddIn.Common.Graphics.PointF TransformPoint(Easymap.AddIn.Common.Graphics.PointF pt, Easymap.AddIn.Common.Graphics.Matrix m);
        Easymap.AddIn.Common.Graphics.RectangleF TransformRect(Easymap.AddIn.Common.Graphics.RectangleF rect, Easymap.AddIn.Common.Graphics.Matrix m);
        Easymap.AddIn.Common.Graphics.Location Translate(float dx, float dy);
        Easymap.AddIn.Common.Graphics.Location Union(Easymap.AddIn.Common.Graphics.Location loc);
        float Width { get; }
    }

    // EXTERNAL INTERFACE IMatrix
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IMatrix {
        /// <summary>
        /// Elements is exposed as a read-only float array. To change the matrix, a caller uses
        /// Invert, Multiply, Reset, Scale and Translate, which all return void.
        /// </summary>
        float[] Elements { get; }
        void Invert();
        bool IsIdentity { get; }
        bool IsInvertible { get; }
        /// <summary>
        /// The order argument goes in next to the other matrix. Scale and Translate take the same
        /// order type.
        /// </summary>
        void Multiply(Easymap.AddIn.Common.Graphics.Matrix m, Easymap.AddIn.Common.Graphics.MatrixOrder order);
        float OffsetX { get; }
        float OffsetY { get; }
        void Reset();
        void Scale(float sx, float sy, Easymap.AddIn.Common.Graphics.MatrixOrder order);
        void Translate(float offsetX, float offsetY, Easymap.AddIn.Common.Graphics.MatrixOrder order);
        /// <summary>
        /// TransformSize maps a single length, while TransformRectangle and TransformPoint map
        /// whole geometry through the same matrix.
        /// </summary>
        float TransformSize(float size);
        Easymap.AddIn.Common.Graphics.RectangleF TransformRectangle(Easymap.AddIn.Common.Graphics.RectangleF rect);
        Easymap.AddIn.Common.Graphics.PointF TransformPoint(Easymap.AddIn.Common.Graphics.PointF point);
    }

    // EXTERNAL INTERFACE IMeasurement
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IMeasurement {
        float ScaleFactor { get; }
    }

    // EXTERNAL INTERFACE IMouseEventArgs
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IMouseEventArgs {
        /// <summary>
        /// Catched, Handled and ProcessChilds are the only settable members, so they are how a
        /// handler reports back. Point and Button can only be read.
        /// </summary>
        bool Catched { get; set; }
        bool Handled { get; set; }
        bool ProcessChilds { get; set; }
        Easymap.AddIn.Common.Graphics.PointF Point { get; }
        Easymap.AddIn.Common.MouseButtons Button { get;  }
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface INodeCollection {
        /// <summary>
        /// Dispatch id 0 makes the indexer the default member, so a dispatch client can write
        /// nodes(i) instead of naming the accessor.
        /// </summary>
        [DispId(0)]
        Easymap.AddIn.Common.LTComponent this[int index] { get; }
        int Count { get; }
        /// <summary>
        /// FindByCaption and FindByName offer lookup by text as well as by position.
        /// </summary>
        Easymap.AddIn.Common.LTComponent FindByCaption(string caption);
        Easymap.AddIn.Common.LTComponent FindByName(string name);
    }
}
