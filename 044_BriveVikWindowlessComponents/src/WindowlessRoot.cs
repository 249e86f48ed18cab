using System;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents
{
  /// <summary> <see cref="WindowlessRoot"/> is the root of the viewport hierarchy.
  /// It connects the <see cref="WindowlessComponent"/>s with the <see cref="IWindowlessHost"/>. </summary>
  [HideNode, PreventDeletion]
  public class WindowlessRoot: WindowlessZoomableContainer, IGeometricFormatter, IMeasurementComponent
  {
    /// <summary> A control that hosts the <see cref="WindowlessRoot"/> and visualizes the modeled data.</summary> 
    private IWindowlessHost m_c;

    /// <summary> The default relative margin. It is concerned when automatically setting the Viewport and when determing the
    /// default viewport. </summary>
    private float m_defRelativeMargin = 0.01f;

    /// <summary> Defines the quantitative region enclosed by the root object it defaults to an empty 
    /// <see cref="ParallelogramF"/>. It is squared when settings its Location. </summary>
    /// <param name="c"> The control containing the root view.</param>
    public WindowlessRoot(IWindowlessHost c)
    {
      // The host is stored before anything else, because Control, Bounds and the default viewports
      // all read it.
      m_c = c;
      Caption = WindowlessComponent_Resources.Fenster;
      m_bRelayMeasurementScaleChanged = false;

      // The root must never be resizable by the user; SizeMode below always reports Unsizable, so
      // this assert should hold.
      TraceHelper.Assert( ! this.IsSizable(), false);
    }

    protected override void CreateCustomSignatureScalingController() {}
    protected override void CreateCustomVisibilityController() {}

    public override void Dispose()
    {
      WindowlessComponentTrace.TraceInformation("WindowlessRoot.Dispose()");

      base.Dispose();
      // Cleared only after base.Dispose, since the base teardown may still reach the host through
      // Control.
      m_c = null; // please always set this at the end of the dispose method.
    }
      
    /// <summary> contains the control </summary>
    public override BriveVik.WindowlessComponents.IWindowlessHost Control
    {
      get { return m_c; }
    }

    public override SizeMode SizeMode
    {
      get { return SizeMode.Unsizable; }
    }

    protected override bool MouseHitsBorder(BriveVik.Drawing.PointF pt) {
      return false;
    }
      public override BriveVik.WindowlessComponents.WindowlessRoot Root
    {
      get { return this; }
    }

    public override string Caption
    {
      get { return WindowlessComponent_Resources.Fenster; }
    }

    /// <summary> The root always has the empty path. </summary>
    public override string Path
    {
      get { return String.Empty; }
    }

    /// <summary> Forwards to <see cref="BriveVik.WindowlessComponents.WindowlessComponent.Location"/>. </summary>
    public override BriveVik.Drawing.Drawing2D.ParallelogramF RootLocation
    {
      get { return this.Location; }
      set { this.Location = value;}
    }

    public override BriveVik.Drawing.Drawing2D.Matrix GetCompositeTransform(BriveVik.WindowlessComponents.WindowlessComponent target)
    {
      // Identity for itself, the own Transform when asked for the host space, and null for any
      // other component, since the root has no parent to chain through.
      if (target == this)
        return new BriveVik.Drawing.Drawing2D.Matrix();
      else if (target == null)
        return Transform;
      else // Das Target liegt in einem anderen Wurzelsystem
        return null;
    }

    /// <summary> Gets or sets a value that determines the relative margin for this component. Setting this value
    /// does NOT change the appearance of visible elements. This value is concerned when automatically setting the 
    /// viewport in other container type elements. </summary>
    /// <value>The default relative margin.</value>
    /// <remarks>Currently you must change the DefaultViewport explicitely to cover this modification. </remarks>    
    public float DefaultRelativeMargin 
    {
      get { return m_defRelativeMargin; }
      set { m_defRelativeMargin = value;}
    }
    /// <summary> Invalidates everything beyond. Overrides IVisible.Invalidate. </summary>
    public override void Invalidate()
    {
      // Only interactive hosts can take a dirty region; other hosts and a disposed root (null
      // host) are skipped silently.
      if (Control == null || !(Control is IInteractiveWindowlessHost) )
        return;
      ((Control as IInteractiveWindowlessHost)).SetDirty(Location);
    }

    /// <summary> In case of no childs simply dispatches to base. If another window is the only child
    /// it simulates that the root is in the same place. </summary>
    /// <value>The viewport.</value>
    /// <exception cref="System.Exception">A  exception. UI code might choice to set the value though, if returned value is invalid.</exception>
    public override ParallelogramF Viewport
    {
      get
      {
        return base.Viewport;
      }
      set
      {
        // Equal values return early so no invalidation or change events are raised for a no-op
        // assignment.
        if (Viewport == value )
          return;

        // Invalidating before and after the change marks both the old and the new visible region
        // dirty.
        Invalidate();// we want the full viewport endabled region

        if (Childs.Count != 0)
        {
          base.Viewport = value;
        }
        else
          base.Viewport = value;
        Invalidate();// we need a invalidate here once again - because of the makeadaptive call that may take place somewhere
      }
    }

    /// <summary> gets the default viewport of the <see cref="WindowlessRoot"/>. </summary>
    /// <value>The default viewport.</value>
    [System.ComponentModel.DesignerSerializationVisibility
       (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public override ParallelogramF DefaultViewport
    {
      get 
      { 
        // With a child, the host rectangle (at least 1 by 1 so a minimized host never gives a zero
        // size) is fitted around the intended viewport, then scaled up by the margin; with the
        // default 0.01 the factor is 1 / 0.99, about 1.0101.
        if (Childs.Count != 0)
        {
          // CASE ROOT WITH TRANSFORMATION

          RectangleF r2 = new RectangleF(0.0f, 0.0f, Math.Max(1, Control.Bounds.Width), Math.Max(1, Control.Bounds.Height));
          RectangleF r1 = DefaultIntendedViewport.Bounds;
          ParallelogramF p =new ParallelogramF( r2.IsotropicFitEnlarge(r1));
          
          return p.Scale(1.0f / (1.0f - m_defRelativeMargin) );
        }
        else
          // NORMAL CASE (or a single Point/ Size in it, that we cannot layout)
          return DefaultIntendedViewport;
      }
       // The root's default viewport is always derived, so assigned values are discarded.
       set{}
    }

    /// <summary> gets the default viewportn that ensures the intended viewport to is visible. </summary>
    /// <value>The default viewport.</value>
    [System.ComponentModel.DesignerSerializationVisibility
       (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public override ParallelogramF DefaultIntendedViewport
    {
      get 
      { 
        // An empty host area yields a fixed 100 by 100 region so the viewport never has zero width
        // or height.
        if (Control.Bounds.IsAreaEmpty())
          return new ParallelogramF(new RectangleF(0.0f,0.0f,100.0f,100.0f));
        else
          if (Childs.Count != 0)
          {
            RectangleF r = Childs[0].Location.Bounds;
            // Each side grows by the margin fraction of its size; a 200 by 100 child with margin
            // 0.01 gains 2 and 1 on each side, giving 204 by 102.
            r.Inflate(r.Width*m_defRelativeMargin,r.Height*m_defRelativeMargin);
            return new ParallelogramF(r);
          }
          else
            return Location;
      }
    }

    /// <summary> As the root receives the dimensions of the host, it is resized when the host is resized. That is not however
    /// done by the root, but by the host. See <see cref="WindowlessControl.OnResize"/> and 
    /// <see cref="WindowlessPanel.OnResize"/>. Since the host do not inform the root explicitly about that resize operation
    /// we provide this function here (OnResize is called before for means of performance. It is translated to a callback to
    /// the host and than to this function. </summary>
    /// <param name="sizeOld"></param>
    /// <param name="sizeNew"></param>
    protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
    {
      // Nothing to adapt if the size did not really change or there is no first child to keep in
      // view.
      if (sizeOld.CompareTo(sizeNew) == 0 || Childs.Count < 1 || Childs[0] == null) 
        return;

      ParallelogramF iOldVp = IntendedViewport;
      RectangleF nb = iOldVp.Bounds;

      // Setting Viewport also overwrites IntendedViewport, so the old intended viewport is saved
      // first and restored afterwards.
      Viewport = new ParallelogramF(sizeNew.Bounds.IsotropicFitEnlarge(nb));
      IntendedViewport = iOldVp; //Korrigiert Viewport-Fehler bei Verschachteltung

    }

    #region no focus/select state

    /// <summary> returns false. </summary>
    public override bool CanFocus
    {
      get 
      { 
        return false;
      }
    }

    /// <summary> returns false </summary>
    public override bool CanSelect
    {
      get 
      { 
        return false;
      }
    }
    #endregion

    #region ItExtSupport

    #region IMeasurementSupport Members

    /// <summary> This <see cref="EventHandler`1"/> is fired, if the <see cref="M:GetMetricFor"/> returns a different value 
    /// for this component.  </summary>
    public event EventHandler MetricChanged;

    /// <summary> Calls all delegates added to <see cref="MetricChanged"/> </summary>
    private void RaiseMetricChanged()
    {
      if(MetricChanged != null)
        MetricChanged(this, EventArgs.Empty);
    }

    /// <summary> Calcs and returns an <see cref="IMetric"/> in the target context. The value of the metric must be valid under
    /// the sizemode of that object. If target is null the return value must be relative to a physical coordinate space; e.g.
    /// 'will be valid, if this object will be resized their to fit the metric. </summary>
    public IMetric GetMetricFor(WindowlessComponent wc)
    {
      float f = WindowlessComponentHelper.GetCoordinateTransformFactor(wc, this);

      // 96 is only a fallback; the DPI of a graphics context created from this component replaces
      // it.
      float nativeDpi=96; // set in construction to the dpi the window is created would be the best default

      using (IGraphics g = CreateGraphics())
        nativeDpi = g.DpiY;

      // f is the coordinate transform factor from wc to the root; a factor of 2 at 96 DPI gives
      // 0.5 times 96, which is 48 dots per unit.
      float inchPerPixel = 1.0f / f;
      float dots=inchPerPixel * nativeDpi; // inch = Dots per inch
      
      return new Metric(dots, Unit);
    }

    /// <summary>
    /// WindowlessRoot supports the Pixel rsp. Dot Unit, as we have no other information
    /// about the dpi - resolution of the information. Specials may declare phisical
    /// port information with an value of <see cref="MetricUnit.Point"/>.
    /// </summary>
    public MetricUnit Unit { get { return MetricUnit.Dot; } }

    #endregion

    #region IGeometricFormatter Members

    public string FormatPosition(PointF pt)
    {
      // Position and distance formatting are delegated to the first child when it can format,
      // otherwise to DefaultFormatter.
      if (Childs.Count > 0 && Childs[0] != null  && Childs[0] is IGeometricFormatter)
        return ((IGeometricFormatter) Childs[0]).FormatPosition(pt);
      else
        return DefaultFormatter.FormatPosition(pt);
    }

    public string FormatDistance(float d)
    {
      if (Childs.Count > 0 && Childs[0] != null && Childs[0] is IGeometricFormatter)
        return ((IGeometricFormatter) Childs[0]).FormatDistance(d);
      else
        return DefaultFormatter.FormatDistance(d);
    }

    #endregion IGeometricFormatter Members

    #endregion
    }
}
