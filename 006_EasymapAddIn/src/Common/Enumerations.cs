/*
 * Declares shared delegate signatures and enumerations for the add-in's events, drawing and hit
 * testing, with the pen and brush enums in a nested Graphics namespace. The
 * missing-XML-documentation warning CS1591 is switched off for the whole file and restored at its
 * end. Enums marked ComVisible(true) are exposed to COM, while the event delegates are marked
 * ComVisible(false). Flag enums give each member its own bit so callers can combine and test them
 * with bitwise operators.
 */
#pragma warning disable CS1591
namespace Easymap.AddIn.Common
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    #region General

    #region Components

    public delegate void LTComponentChangedHandler(object sender, LTComponentChangedArgs e);

    #endregion

    #endregion

    #region WindowEvents

    [ComVisible(false)]
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    [ComVisible(false)]
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    [ComVisible(false)]
    public delegate void WindowlessComponentEventHandler(object sender, WindowlessComponentEventArgs e);

    [ComVisible(false)]
    public delegate void DragDropHandler(object sender, DragDropArgs e);

    /// <summary>
    /// Low bits mark simple changes and the second byte groups structural ones; for example Insert
    /// | Moved is 0x0500, and (value &amp; Structure) != 0 tells it apart from a Caption change of
    /// 2.
    /// </summary>
    [Flags]
    [ComVisible(true)]
    public enum ChangeCategory
    {
        Nothing = 0,
        
        Name = 1,
        Caption = 2,
        Deleted = 4,
        Visible = 8,
        Selection = 0x10,
        
        /// <summary>
        /// Structure is a mask rather than one change: it spans Insert through StructureUnspecific
        /// plus the unnamed bits up to 0x8000, so test it with &amp; and not ==.
        /// </summary>
        Structure = 0xFF00,
        Insert = 0x0100,
        Remove = 0x0200,
        Moved = 0x0400,
        ChildInsert = 0x0800,
        StructureUnspecific= 0x1000,

        Icon = 0x010000,
        VisualOutput = 0x020000,
        Property = 0x040000,

        Unspecific = 0x10000000,
        Extended = 0x20000000,

        /// <summary>
        /// All sets every bit below 0x10000000, so it covers every named change up to Property but
        /// not Unspecific or Extended; All &amp; Extended is 0.
        /// </summary>
        All = 0x0FFFFFFF
    }

    [Flags]
    [ComVisible(true)]
    public enum DragDropEffects
    {
        /// <summary>
        /// 0x80000003 is Scroll | Move | Copy and leaves out Link; unchecked is needed because the
        /// value exceeds int.MaxValue and is stored as a negative int.
        /// </summary>
        All = unchecked((int) 0x80000003),
        Copy = 1,
        Link = 4,

        /// <summary>
        ///   <para>Indicates that the data is to be moved.</para>
        /// </summary>
        Move = 2,
        None = 0,

        /// <summary>
        ///   <para>Indicates that the drop target should be scrolled in the drag direction.</para>
        /// </summary>
        Scroll = unchecked((int) 0x80000000),
    }


    [Flags]
    [ComVisible(true)]
    public enum MouseButtons
    {
        None = 0,
        /// <summary>
        /// Each button is a single bit, so pressed buttons combine, e.g. Left | Right is 3145728.
        /// </summary>
        Left = 1048576,
        Right = 2097152,
        Middle = 4194304,
        XButton1 = 8388608,
        XButton2 = 16777216
    }


    public delegate void PaintEventHandler(object sender, PaintArgs e);

    #endregion

    #region Miscellaneous

    [ComVisible(true)]
    public enum HitTestAccuracy
    {
        Simple,
        Complex
    }

    [ComVisible(true)]
    public enum HitTestMode
    {
        /// <summary>
        /// With Default at -1, Contains and Touches take 0 and 1 by implicit numbering.
        /// </summary>
        Default = -1,

        Contains,
        Touches,
    }

    [ComVisible(true)]
    public enum DrawAction
    {
        DrawNormal,
        Print,
        Export,
    }

    [ComVisible(true)]
    public enum MoveMode
    {
        Fixed = 0,
        Moveable = 1,
    }

    #endregion

    #region Images

    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal interface IWrapperContext
    {
        object WrapperContext
        { get; set; }

        object Object
        { get; set; }
    }
    #endregion
}

namespace Easymap.AddIn.Common.Graphics
{
    using System;
    using System.Runtime.InteropServices;

    #region Pen
    /// <summary>
    /// The pen, matrix and gradient enums below use the same numbers as the
    /// System.Drawing.Drawing2D enums of the same names, so a direct cast keeps the meaning.
    /// </summary>
    [ComVisible(true)]
    public enum PenAlignment
    {
        Center = 0,
        Inset = 1,
        Left = 3,
        Outset = 2,
        Right = 4
    }

    [ComVisible(true)]
    public enum PenType
    {
        HatchFill = 1,
        LinearGradient = 4,
        PathGradient = 3,
        SolidColor = 0,
        TextureFill = 2
    }

    [ComVisible(true)]
    public enum LineJoin
    {
        Bevel = 1,
        Miter = 0,
        MiterClipped = 3,
        Round = 2
    }

    [ComVisible(true)]
    public enum DashCap
    {
        Flat = 0,
        Round = 2,
        Triangle = 3
    }

    [ComVisible(true)]
    public enum DashStyle
    {
        Custom = 5,
        Dash = 1,
        DashDot = 3,
        DashDotDot = 4,
        Dot = 2,
        Solid = 0,
    }


    [ComVisible(true)]
    public enum MatrixOrder
    {
        Append = 1,
        Prepend = 0,
    }
    #endregion


    #region Brush

    [ComVisible(true)]
    public enum BrushTypeEnum
    {
        Unknown = 0,

        Solid = 1,
        Hatch = 2,
        WideHatchBrush = 3,
        LinearGradient = 4,
    }


    [ComVisible(true)]
    public enum LinearGradientMode
    {
        BackwardDiagonal = 3,
        ForwardDiagonal = 2,
        Horizontal = 0,
        Vertical = 1
    }

    #endregion
}
#pragma warning restore CS1591
