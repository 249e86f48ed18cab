/*
 * Carries one paint pass: the graphics, clip, draw action and physical device bounds, plus a paint
 * stack, a component filter, partial-paint hooks and a throttled flush callback. Only the
 * clip-rectangle constructors set PerformLayout to true; the others leave it false. The print
 * constructor derives everything from the page data and rescales the bounds when the page unit is
 * not Display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.WindowlessComponents.Events;
using BriveVik.Common;
using BriveVik.Common.Logging;
using LTWFGDI = BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using BriveVik.Drawing.CommonSupport;

namespace BriveVik.WindowlessComponents
{
 public class PaintArgs: EventArgs
 {
  public PaintArgs(IGraphics     graphics,
                   Rectangle     clipRectangle,
                   DrawAction    action) : this(graphics, clipRectangle, action, Rectangle.Empty)
  { }

  public PaintArgs(IGraphics     graphics,
                   Rectangle     clipRectangle,
                   DrawAction    action,
                   Rectangle     physicalBounds)
  {
   Graphics      = graphics;
   ClipRectangle = clipRectangle;
   DrawAction    = action;
   m_PhysicalBounds = physicalBounds;
   PerformLayout = true;
  } // ctor

  public PaintArgs(IGraphics g)
  {
   Graphics      = g;
   ClipRectangle = Rectangle.Empty;
   DrawAction    = DrawAction.DrawNormal;
  } // ctor

  public PaintArgs(IGraphics     g,
                   DrawAction    action) : this(g, action, Rectangle.Empty)
  { }

  public PaintArgs(IGraphics     g,
                   DrawAction    action,
                   Rectangle     physicalBounds)
  {
   Graphics      = g;
   ClipRectangle = Rectangle.Empty;
   DrawAction    = action;
   m_PhysicalBounds = physicalBounds;
  } // ctor

  public PaintArgs(System.Drawing.Printing.PrintPageEventArgs pageArgs)
  {
   // The GDI+ graphics and page bounds are converted into this library's types.
   Graphics      = LTWFGDI.Extensions.FromGDI(pageArgs.Graphics);
   ClipRectangle = Rectangle.Empty;
   this.PrintPageEventArgs = pageArgs;
   DrawAction    = DrawAction.Print;

   m_PhysicalBounds = LTWFGDI.Extensions.FromGDI(pageArgs.PageBounds);

   if (pageArgs.Graphics.PageUnit != System.Drawing.GraphicsUnit.Display)
   {
    // Each axis gets its own factor from its own dpi, so a page with different X and Y resolutions
    // is scaled correctly.
    var unitxf = GraphicsUnitSupport.GetDestPerSrcUnits(GraphicsUnit.Display, (GraphicsUnit)pageArgs.Graphics.PageUnit, pageArgs.Graphics.DpiX);
    var unityf = GraphicsUnitSupport.GetDestPerSrcUnits(GraphicsUnit.Display,  (GraphicsUnit)pageArgs.Graphics.PageUnit, pageArgs.Graphics.DpiY);

    // Position is rounded, and size is rounded up, so a scaled width of 850.2 becomes 851 rather
    // than 850.
    m_PhysicalBounds.X = (int)Math.Round(m_PhysicalBounds.X * unitxf);
    m_PhysicalBounds.Y = (int)Math.Round(m_PhysicalBounds.Y * unityf);
    m_PhysicalBounds.Width = (int)Math.Ceiling(m_PhysicalBounds.Width * unitxf); //  Rundungsfehlerminimierung + Linienschwächungsverhinderung
    m_PhysicalBounds.Height = (int)Math.Ceiling(m_PhysicalBounds.Height * unityf);
   }
  } // ctor

  public IGraphics Graphics { get; }

  public Rectangle ClipRectangle { get ; }

  public DrawAction DrawAction { get; }

  public Rectangle PhysicalBounds
  {
   get { return m_PhysicalBounds; }
  } // PhysicalBounds

  private Rectangle m_PhysicalBounds;

  /// <summary>
  /// PhysicalBounds (device units) in the current world coordinates of Graphics, so they can be
  /// intersected with component bounds; empty when there are no physical bounds.
  /// </summary>
  public RectangleF ScaledPhysicalBounds
  {
   get
   {
    if (m_PhysicalBounds.IsEmpty || Graphics == null)
     return RectangleF.Empty;
    return ((RectangleF)m_PhysicalBounds).TransformRect(Graphics, Drawing.Drawing2D.CoordinateSpace.World, Drawing.Drawing2D.CoordinateSpace.Device);
   }
  }

  /// <summary>
  /// The stack is created per instance and is never replaced.
  /// </summary>
  public Stack<WindowlessComponent> PaintStack { get; } = new Stack<WindowlessComponent>();

  [DefaultValue( 1.0f )]
  public float MeasurementScaleKorrektur { get; set; } = 1f;

  public System.Drawing.Printing.PrintPageEventArgs PrintPageEventArgs { get; }

  public PaintState State { get; protected set; } = new PaintState();

  public bool OnceNoClip { get; set; }

  public bool AddMetafileComments { get; set; }

  public bool PerformLayout { get; set; }

  public PaintComponentCallback PaintComponentCallback { get; set; }

  /// <summary>
  /// With no filter set, every component is drawn.
  /// </summary>
  public bool ShouldDrawComponent(WindowlessComponent wc)
  {
   if (this.FilterDrawComponent == null)
    return true;

   return this.FilterDrawComponent(wc);
  } // ShouldDrawComponent

  public Func<WindowlessComponent, bool> FilterDrawComponent { get; set; }

  public PartialPaintSupport PartialPaintSupport { get; set; }

  public Func<PaintArgs, PaintPartialResults> PaintPartialFunc { get; set; }

  /// <summary>
  /// Throttles the handler. The first call after construction passes only once 500 ms have gone by,
  /// and later calls need 250 ms. Example: constructed at T, a call at T+300 is dropped, T+600
  /// fires, T+800 is dropped (600+250 is not below 800) and T+900 fires.
  /// </summary>
  public void Flush()
  {
   if ((this._LastFlush + _CurrentFlushInterval) < Environment.TickCount)
    this._LastFlush = Environment.TickCount;
   else
    return;

   this._CurrentFlushInterval = this._NextFlushInterval;
   this.FlushHandler?.Invoke(this);
  } // Flush

  /// <summary>
  /// With no handler set, Flush still advances its timer.
  /// </summary>
  internal Action<PaintArgs> FlushHandler { get; set; }
  private int _LastFlush = Environment.TickCount;
  private int _CurrentFlushInterval = 500;
  private int _NextFlushInterval    = 250;
 } // PaintArgs
} // BriveVik.WindowlessComponents
