using System.Drawing;

namespace BriveVik.Drawing.Drawing2D
{
  /// <summary>
  /// Encapsulates a <see cref="Brush"/> that fills the interior of a
  /// <see cref="GraphicsPath"/> with colors that gradually change from
  /// one color to another.
  /// </summary>
  public class PathGradientBrush : Brush
  {
    #region Fields

    /// <summary>
    /// Contains the path that defines the contour of the gradient.
    /// </summary>
    private IGraphicsPath path;

    /// <summary>
    /// Specifies the positions and factors of a customized
    /// blend curve for the gradient.
    /// </summary>
    private Blend blend;

    /// <summary>
    /// Specifies the color at the center of the path gradient.
    /// </summary>
    private Color centercolor;

    /// <summary>
    /// Specifies the center of the path gradient.
    /// </summary>
    private PointF centerpoint;

    /// <summary>
    /// Specifies how the colors are distributed along the boundary
    /// of the gradient.
    /// </summary>
    private PointF focusscales;

    /// <summary>
    /// Specifies an array of colors and a corresponding set of positions
    /// along a gradient line.
    /// </summary>
    private ColorBlend interpolationcolors;

    /// <summary>
    /// Specifies the colors along the boundary of the gradient.
    /// </summary>
    private Color[] surroundcolors;

    /// <summary>
    /// Represents a geometric transformation for the brush.
    /// </summary>
    private Matrix transform = new Matrix();

    /// <summary>
    /// Specifies how the fill will be applied.
    /// </summary>
    private WrapMode wrapmode;

    #endregion

    #region Constructors

    public PathGradientBrush(PointF[] points)
      : base(true)
    {
      // One path type entry per point, left zero-filled; a null points array throws here before
      // any path is created.
      var typearray = new byte[points.Length];
      this.path = Factories.Instance.CreateGraphicsPath(points, typearray);
    }

    public PathGradientBrush(Point[] points)
      : base(true)
    {
      // One path type entry per point, left zero-filled, as in the PointF overload.
      var typearray = new byte[points.Length];
      this.path = Factories.Instance.CreateGraphicsPath(points, typearray);
    }

    public PathGradientBrush(IGraphicsPath path)
      : base(true)
    {
      // The path is stored by reference, not copied, so later edits to it by the caller show
      // through this brush.
      this.path = path;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the graphics path that defines the boundary of the path gradient brush.
    /// </summary>
    /// <value>The path.</value>
    public IGraphicsPath Path => this.path;

    public RectangleF Rectangle { get; }

    /// <summary>
    /// Gets or sets a blend object that specifies positions and factors that
    /// define a custom falloff for the gradient.
    /// </summary>
    public Blend Blend
    {
      // Copies are returned so a caller editing the result cannot change the brush without raising
      // Changed; null stays null.
      get { return (Blend)this.blend?.Clone(); }
      set
      {
        // Stored as a copy and always reported as changed, even when the new blend matches the old
        // one.
        this.blend = (Blend)value?.Clone();
        Changed();
      }
    }

    /// <summary>
    /// Gets or sets the color at the center of the path gradient.
    /// </summary>
    public Color CenterColor
    {
      get { return this.centercolor; }
      set
      {
        // Unchanged values return early so cached drawing resources are not rebuilt for nothing.
        if (this.centercolor == value)
          return;

        this.centercolor = value;
        Changed();
      }
    }

    /// <summary>
    /// Gets or sets the center of the gradient.
    /// </summary>
    public PointF CenterPoint
    {
      get { return this.centerpoint; }
      set
      {
        if (this.centerpoint == value)
          return;

        this.centerpoint = value;
        Changed();
      }
    }

    /// <summary>
    /// Gets or sets a PointF object that indicates the focus of the gradient.
    /// </summary>
    public PointF FocusScales
    {
      get { return this.focusscales; }
      set
      {
        if (this.focusscales == value)
          return;

        this.focusscales = value;
        Changed();
      }
    }

    /// <summary>
    /// Gets or sets a <see cref="ColorBlend"/> object that defines a multicolor linear gradient.
    /// </summary>
    public ColorBlend InterpolationColors
    {
      get { return (ColorBlend)this.interpolationcolors?.Clone(); }
      set
      {
        this.interpolationcolors = (ColorBlend)value?.Clone();
        Changed();
      }
    }

    /// <summary>
    /// Gets or sets the colors of the points, corresponding to the 
    /// <see cref="PathGradientBrush"/> point array.
    /// </summary>
    public Color[] SurroundColors
    {
      get { return (Color[])this.surroundcolors?.Clone(); }
      set
      {
        this.surroundcolors = (Color[])value?.Clone();
        Changed();
      }
    }

    /// <summary>
    /// Gets or sets a copy of the geometric transformation for this PathGradientBrush object.
    /// </summary>
    public Matrix Transform
    {
      // A fresh copy each time, so edits to the returned matrix never reach the brush.
      get { return new Matrix(this.transform); }
      set
      {
        if (Equals(this.transform, value))
          return;

        // Copied so that later edits to the caller's matrix bypass neither this check nor Changed.
        this.transform = new Matrix(value);
        Changed();
      }
    }

    /// <summary>
    /// Gets or sets a WrapMode enumeration that indicates the wrap mode for this PathGradientBrush object.
    /// </summary>
    public WrapMode WrapMode
    {
      get { return this.wrapmode; }
      set
      {
        if (this.wrapmode == value)
          return;

        this.wrapmode = value;
        Changed();
      }
    }

    #endregion

    public override object Clone()
    {
      // MemberwiseClone copies field references, so the clone shares the path, blend, colour
      // arrays and transform objects with this brush until a setter on either side replaces them.
      var result = (PathGradientBrush)this.MemberwiseClone();
      result.ResetCache();

      return result;
    }
  }
}
