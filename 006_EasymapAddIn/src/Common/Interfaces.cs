/*
 * Declares COM-facing enumerations and small interfaces across several add-in namespaces: sorting
 * and view modes, display alignment, text encodings, report options, north-arrow and shape styles,
 * export formats, layer style categories and clip operations. Every enum here is ComVisible and
 * most give their members explicit numbers, so COM clients see fixed integer values that must not
 * be renumbered. IDocumentProperty is a dispatch-only interface exposing a Document, and the
 * internal ILogicalLayerComponent lets managed code reach an ILogicalLayer.
 */
namespace Easymap.AddIn.Common
{
    using System.Runtime.InteropServices;

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDocumentProperty
    {
        /// <summary>
        /// Because the interface is IDispatch-only, COM clients reach Document through late binding
        /// by this fixed dispatch id, so changing the number breaks callers bound to it.
        /// </summary>
        [DispId(6660666)]
        Document Document { get; }
    }
}
namespace Easymap.AddIn.Data
{
    using System.Runtime.InteropServices;

    #region Classification
    [ComVisible(true)]
    public enum SortDirection
    {
        /// <summary>
        /// No explicit values here: Ascending is 0 and Descending 1, so inserting a member above
        /// them shifts both.
        /// </summary>
        Ascending,
        Descending
    }

    #endregion

    [ComVisible(true)]
    public enum ViewMode
    {
        Default = 0,
        Aggregated = 1,
    }
}

namespace Easymap.AddIn.Data.DisplayFormat
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public enum DisplayFormatAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }
}
namespace Easymap.AddIn.Data.Provider
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public enum TextEncoding
    {
        Default = 0,
        ASCII = 1,
        Unicode = 2,
        UTF8 = 3,
    }
}

namespace Easymap.AddIn.Elements
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public enum ReportClipOptions
    {
        Hide = 0,
        Show = 1,
        ShowPartial = 2,
    }

    [ComVisible(true)]
    public enum ReportScaleModes
    {
        UseSameScale = 0,
        UseMaxScale = 1,
    }


    #region NorthArrows

    [ComVisible(true)]
    public enum NorthArrowStyle
    {
        Default = 0,

        // 15 available styles
        Arrow1 = 1,
        Arrow2 = 2,
        Arrow3 = 3,
        Arrow4 = 4,
        Arrow5 = 5,
        Arrow6 = 6,
        Arrow7 = 7,
        Arrow8 = 8,
        Arrow9 = 9,
        Arrow10 = 10,
        Arrow11 = 11,
        Arrow12 = 12,
        Arrow13 = 13,
        Arrow14 = 14,
    }

    #endregion NorthArrows

    #region Shapes

    /// <summary>
    /// Appearance of a shape.
    /// </summary>
    [ComVisible(true)]
    public enum ShapeAppearance
    {
        /// <summary>
        /// Rectangle.
        /// </summary>
        Rectangle = 0,

        /// <summary>
        /// Ellipse (Oval), when height!=width it is an ellipse, otherwise it is a circle.
        /// </summary>
        Ellipse = 1,

        /// <summary>
        /// Rectangle(like), when height!=width, it will would be a rectangle, otherwise it will be a quadrat.
        /// </summary>
        Quadrat = 2,

        /// <summary>
        /// Circle, both height and width will be adjusted.
        /// </summary>
        Circle = 3,

        /// <summary>
        /// Reserved0 and Reserved1 take 4 and 5, which keeps RoundedRectangle at 6.
        /// </summary>
        Reserved0 = 4,

        Reserved1 = 5,

        /// <summary>
        /// Rectangle with rounded corners.
        /// </summary>
        RoundedRectangle = 6
    }

    #endregion Shapes
}

namespace Easymap.AddIn.Export
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Numbers run from 0 without gaps; adding new formats after MapExtract keeps the existing
    /// values stable.
    /// </summary>
    [ComVisible(true)]
    public enum ImageFormat
    {
        PNG = 0,
        EMF = 1,
        EMFPlus = 2,
        JPG = 3,
        TIF = 4,
        BMP = 5,
        GeoTIF = 6,
        Tile = 7,
        PDF = 8,
        XPS = 9,
        MapExtract = 10,
    }

    [ComVisible(true)]
    public enum OfficeExportRoot
    {
        CurrentSheet = 0,
        CurrentDocument = 1,
        Report = 2
    }
}

namespace Easymap.AddIn.Mapping
{
    using System.Runtime.InteropServices;
    using BriveVik.Maps.Providers;


    #region Misc interfaces
    internal interface ILogicalLayerComponent
    {
        ILogicalLayer LogicalLayer
        { get; }
    }
    #endregion

    #region Layer

    [ComVisible(true)]
    public enum LayerStyleCategory
    {
        None = 0x00000000,
        /// <summary>
        /// Text and Symbol get 1 and 2 from implicit numbering after None, and Line states the next
        /// value, 3, explicitly.
        /// </summary>
        Text,
        Symbol,
        Line = 3
    }
    #endregion

    #region Clipping
    [ComVisible(true)]
    public enum ClipOperation
    {
        Remove = 0,
        Replace = 1,
        Union = 2,
        Intersection = 3,
        Inverse = 4,
    }

    #endregion
}
