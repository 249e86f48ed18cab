/*
 * Maps a container's own coordinate region (the viewport) onto its location and keeps the related
 * regions: the current viewport, an intended viewport, default values for both, and the previous
 * viewport. Setting Viewport validates the new value and rejects zero-sized, invalid or extremely
 * zoomed regions. It records the old value as the last viewport and resets the intended viewport
 * to the new one, then raises change notifications and invalidates. Transform is cached against
 * copies of viewport and location, and composite transforms are built by walking up the parent
 * chain. Navigation helpers nest through a counter, and XML reading applies the viewport before
 * the intended viewport.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using BriveVik.Common.Attributes;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using InvalidParallelogramFException = BriveVik.Drawing.Drawing2D.InvalidParallelogramFException;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents
{
  /// <summary> aids in building zoomable/scrollable/transformable container types. </summary>
  [DefaultResourceClass(typeof(WindowlessZoomableContainer_Resources))]
  public class WindowlessZoomableContainer: WindowlessContainer, IWindowlessZoomableContainer, IViewportBatchUpdate, IPreviewScale
  {
    /// <summary>
    /// A null field means "not set": the Viewport getter then falls back to DefaultViewport.
    /// </summary>
    protected ParallelogramF m_viewport;
    protected ParallelogramF m_defViewport;
    protected ParallelogramF m_lastViewport;
    /// <summary>
    /// Overwritten by every Viewport assignment, so callers that want to keep a different intended
    /// region must save it before setting Viewport and restore it afterwards.
    /// </summary>
    protected ParallelogramF m_intendedViewport;
    protected ParallelogramF m_defIntendedViewport;

    //seltsam, beim Hineinzoomen wird statt einem sich wiederholenden Bild die Hintergrundfarbe angezeigt, wenn man mehr als
    //2*10^7 Faktor zoomt. zoomt man noch mehr rein, wird wiederum das letzte Bild angezeigt
    private const float s_extremeScale = 4500000;

    /// <summary>
    /// Cache for Transform; it stays valid only while Viewport and Location equal the two saved
    /// clones below.
    /// </summary>
    private Matrix m_cachedTransformation = null;
    private ParallelogramF m_cachedTransformViewport;
    private ParallelogramF m_cachedTransformLocation;


    /// <summary>
    /// Has the EventHandler signature so it can be wired to a command or menu; it only has an
    /// effect when the host is interactive.
    /// </summary>
    public void OnMakeZoomContainer(object sender, EventArgs args)
    {
      if (Control is IInteractiveWindowlessHost)
        (Control as IInteractiveWindowlessHost).ZoomTarget = this;
    }

    public void OnReleaseZoomContainer(object sender, EventArgs args)
    {
      if (Control is IInteractiveWindowlessHost)
        (Control as IInteractiveWindowlessHost).ZoomTarget = null;      
    }
    public override CommandCollection Commands 
    {
      get
      {
        CommandCollection cc = base.Commands;
      return cc;
      }
    }
    #region come and go functions

    public WindowlessZoomableContainer() : base()
    {
    }
    #endregion come and go functions

    /// <summary> returned value modified by UsableArea; if not childless the usable area incorporates
    /// also the smart items; not only the "original" location of the container element. </summary>
    /// <value>The location.</value>
    public override ParallelogramF UsableArea 
    {
      get
      {
        return Viewport;
      }
    }

    public override void Dispose()
    {
      ViewportChanged = null;

      base.Dispose();
    }

    /// <summary> This method ensures that the zoom behaviour is constant acrossed all child windows. The childs
    /// must have a consant zoom behaviour too; but independently. </summary>
    /// <param name="sizeNew"></param>
    protected void AdaptViewportToLocation(ParallelogramF sizeNew)
    {
      // Saved first because the Viewport setter below replaces the intended viewport with the
      // fitted one; restoring it keeps the region the user asked for rather than the enlarged fit.
      ParallelogramF iOldVp = IntendedViewport;
      Viewport = new ParallelogramF(sizeNew.Bounds.IsotropicFitEnlarge(IntendedViewport.Bounds));
      IntendedViewport = iOldVp; //Korrigiert Viewport-Fehler bei Verschachteltung 
    }

    protected override void OnLocationInitialize(ParallelogramF sizeNew)
    {
      base.OnLocationInitialize(sizeNew);
    }

    protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
    {
      base.OnResize(sizeOld, sizeNew);

      // Null sizes and unchanged sizes (CompareTo returns 0) skip the refit.
      if (sizeOld == null || sizeNew == null) 
        return;

      if (sizeOld.CompareTo(sizeNew) == 0) 
        return;

      AdaptViewportToLocation(sizeNew);

      

    }

    public event EventHandler ViewportChanged;

    (float scaleWe, float scaleNs) IPreviewScale.CalcScalesForViewport(ParallelogramF viewport)
    {
      // The candidate viewport's transform is combined with the parent chain, so the scales
      // describe the zoom relative to the root, not just to the parent.
      Matrix t1 = this.CalculateTransform(viewport, Location);
      Matrix tc = Parent == null ? t1 : this.GetCompositeTransform(null, t1);

      // A null composite means the chain did not reach the target's root system, so unit scale is
      // reported.
      if (tc == null)
        return (1.0f, 1.0f);

      float scaleWe = Math.Abs(MatrixExtensions.GetScaleX(tc));
      float scaleNs = Math.Abs(MatrixExtensions.GetScaleY(tc));
      return (scaleWe, scaleNs);
    }

    float IPreviewScale.GetMaxSupportedScale()
    {
      return s_extremeScale;
    }

    protected override void WarnIfHasInvalidTransformation()
    {
      if (Viewport == null || Location == null)
        return;

      Matrix t = Transform;
      // The diagonal entries carry the scaling; zero or non-finite values make the transform
      // unusable.
      bool valid = t != null && t.M11 != 0f && MathEx.IsFinite(t.M11) && t.M22 != 0f && MathEx.IsFinite(t.M22);
      TraceHelper.Assert(valid, "Die Kombination aus Location und Viewport liefert eine ungültige Transform für das Objekt " 
        + Name + "(" + GetType().Name + ", " + Caption + ")", false);
    }

    private static void ThrowIfInvalid(ParallelogramF viewport)
    {
      // Null is allowed and means "fall back to the default" in the getters.
      if (viewport == null)
        return;

      // A zero width or height would produce a degenerate transformation, so it is refused with
      // BadViewportException.
      if (viewport.Width == 0 || viewport.Height == 0 || !viewport.IsValid())
        throw new BadViewportException();
    }

    /// <summary>
    /// Gets or sets the viewport matrix <see cref="Viewport"/>.
    /// It is used to extract the current transformation.
    /// </summary>
    [PropertyChangeActionNameRes("Fmt_AusschnittsaenderungIn_0_")]
    public override ParallelogramF Viewport
    {
      get
      {
        if(m_viewport != null)
          return m_viewport;
        else
          return DefaultViewport;
      }
      set
      {
        // object.Equals also treats two nulls as equal, so re-setting null is a no-op.
        if (object.Equals(m_viewport,value)) // much faster if only ICloneable types are compared
          return;

        // The scale check needs both regions; any failure while computing it is reported as
        // BadViewportException, before any state has changed.
        if (Location != null && value != null)
        {
          var (scaleWe, scaleNs) = (1f, 1f);
          try
          {
            (scaleWe, scaleNs) = ((IPreviewScale)this).CalcScalesForViewport(value);
          } catch (Exception ex) {
            throw new BadViewportException(ex);
          }

          if (scaleWe > s_extremeScale || scaleNs > s_extremeScale) {
            throw new BadViewportException();
          }
        }

        ThrowIfInvalid(value);
        // The change notification receives the old and new values before the field changes; the
        // old field value, possibly null, becomes the last viewport.
        RaisePropertyChanged("Viewport",m_viewport, value);
         SetLastViewport(m_viewport);
        m_viewport = value;
        // Keeps the intended viewport in step with every explicit viewport change.
        m_intendedViewport = value;

        WarnIfHasInvalidTransformation();
        
        // Notifications and invalidation run only after all fields hold the new value, so handlers
        // see a consistent state.
        if(ViewportChanged != null)
          ViewportChanged(this,new EventArgs());

        FireMeasurementScaleChanged();
        Invalidate();
        InvalidateLayout();
      }
    }

    /// <summary> Gets / sets the intended viewport of the container element. </summary>
    /// <value>The intended viewport.</value>
    public virtual ParallelogramF IntendedViewport
    {
      get 
      {
        // Falls back to the default when unset, so IntendedViewport is only null when the default
        // is too.
        if(m_intendedViewport != null)
          return m_intendedViewport;
        else
          return DefaultIntendedViewport; 
      }
      set 
      {
        ThrowIfInvalid(value);
        m_intendedViewport = value; 
      }
    }
    /// <summary> Gets/ sets the default value the Viewport. </summary>
    /// <value>The viewport default.</value>
    public virtual ParallelogramF DefaultViewport
    {
      // A plain stored value here; overrides may compute it instead.
      get { return m_defViewport; }
      set 
      { 
        ThrowIfInvalid(value);
        m_defViewport = value; 
      }
    }

    /// <summary> Gets/ sets the default value the IntendedViewport. </summary>
    /// <value>The intended viewport default; in <i>Component Coordinate System</i> describing
    /// the region that should be invisible after navigating to it.</value>
    public virtual ParallelogramF DefaultIntendedViewport
    {
      get { return m_defIntendedViewport; }
      protected set 
      { 
        ThrowIfInvalid(value);
        m_defIntendedViewport = value; 
      }
    }
    public virtual ParallelogramF LastViewport
    {
      get{return m_lastViewport;}
    }
    public virtual void SetLastViewport(ParallelogramF lastViewport)
    {
      m_lastViewport = lastViewport;
    }

    /// <summary> Clears the previously generated transformation. </summary>
    protected void ResetTransformCache() {
      m_cachedTransformation = null;
      m_cachedTransformViewport = null;
      m_cachedTransformLocation = null;
    }

    public virtual Matrix CalculateTransform(ParallelogramF viewport, ParallelogramF location)
    {
      // The whole mapping comes from the viewport itself, which is asked for the transformation
      // that maps it onto the location.
      return viewport.GetTransformation(location);
    }

    public override Matrix Transform
    {
      get 
      {
        if (Viewport == null || Location == null)
          return null;
        else 
        {
          // Recomputes only when viewport or location differ from the copies saved at the last
          // computation, so repeated reads cost only two comparisons.
          if (! Viewport.Equals(m_cachedTransformViewport) || ! Location.Equals(m_cachedTransformLocation))  {
            m_cachedTransformation = CalculateTransform(Viewport, Location);
            m_cachedTransformViewport = (ParallelogramF) Viewport.Clone();
            m_cachedTransformLocation = (ParallelogramF) Location.Clone();
          }

          // The cached matrix is handed out through Clone because GetCompositeTransform multiplies
          // into the matrices it receives.
          return m_cachedTransformation.Clone();
        }
      }
    }
      
    public override Matrix InverseTransform
    {
      get 
      {
        return Transform.Inverted();
      }
    }

    public override Matrix GetCompositeTransform(WindowlessComponent target)
    {
      return GetCompositeTransform(target, Transform);
    }

    /// <summary>
    /// Identity for the target itself; null when no parent exists, meaning the target lies in
    /// another root system; otherwise the parent's composite with the child-specific and own
    /// transforms prepended, so this container's transform ends up innermost.
    /// </summary>
    private Matrix GetCompositeTransform(WindowlessComponent target, Matrix transform)
    {
      if (target == this)
        return new Matrix();

      else if (this.Parent == null)
      {
        return null;
      }
      else
      {
        Matrix m = this.Parent.GetCompositeTransform(target);
        if (m != null)
        { // Das Target liegt im gleichen Wurzelsystem
          m.Multiply(this.Parent.GetChildSpecificTransform(this), MatrixOrder.Prepend);
          m.Multiply(transform, MatrixOrder.Prepend);
        }
        return m;
      }
    }

    #region navigate behaviour coding

    protected void BeforeNavigation()
    {
      // Nested begin/end pairs share one counter: only the outermost begin and the final end
      // invalidate the viewport.
      if (System.Threading.Interlocked.Increment(ref _Navigating) == 1)
        Invalidate(Viewport);
    }
    protected void AfterNavigation()
    {
      if (System.Threading.Interlocked.Decrement(ref _Navigating) == 0)
        Invalidate(Viewport);
    }
    private int _Navigating;

    void IViewportBatchUpdate.BeginChangeViewport()
    {
      BeforeNavigation();
    }
    void IViewportBatchUpdate.EndChangeViewport()
    {
      AfterNavigation();
    }

    /// <summary>
    /// Intended viewport is set after Viewport because the Viewport setter overwrites it.
    /// </summary>
    public  void ResetView()
    {
      BeforeNavigation();
      try
      {
        Viewport = DefaultViewport;
        IntendedViewport = DefaultIntendedViewport;
      }
      finally
      {
        AfterNavigation();
      }
    }
    
    public  void AdaptLocationToIntendedViewport()
    {
      // Computed from the current transform before the location changes: the default intended
      // region expressed in location coordinates.
      ParallelogramF p = DefaultIntendedViewport.Transform(Transform);

      if ( Control != null && Control is IInteractiveWindowlessHost)
        (Control as IInteractiveWindowlessHost).BeginComponentAction(WindowlessZoomableContainer_Resources.GroesseDenEbenenAnpassen); 

      BeforeNavigation();
      try
      {
        // BeginInit/EndInit bracket the location and viewport changes, and the host's component
        // action wraps the whole step.
        this.BeginInit();

        this.Location = p;
        Viewport = DefaultViewport;
        IntendedViewport = DefaultIntendedViewport;
      }
      finally
      {
        this.EndInit();

        AfterNavigation();

        if ( Control != null && Control is IInteractiveWindowlessHost)
          (Control as IInteractiveWindowlessHost).EndComponentAction();
      }
    }

    #endregion

    #region IXmlSerializable Members
    private const String Cnst_XmlNodeIntendedViewport = "prlgrIntendedViewport";

    public override void ReadXml(XmlReader reader)
    {
      // The three regions are only captured while the base class reads its elements, so they are
      // applied after the rest of the object is restored.
      LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
      ParallelogramF vp = null, ivp = null, dvp = null;

      rh.ReadDelayed(Cnst_XmlNodeIntendedViewport, delegate(ParallelogramF p){ivp = p;});
      rh.ReadDelayed("prlgrViewport", delegate(ParallelogramF p){vp = p;});

      rh.ReadDelayed("prlgrDefViewport", delegate(ParallelogramF p){dvp = p;});

      rh.ReadElements(base.ReadXml);

      System.Windows.Forms.IWin32Window wc = Control as System.Windows.Forms.IWin32Window;

      if (vp != null && (vp.Width == 0 || vp.Height == 0 || !vp.IsValid()))
      {
        if (wc != null)
          TraceHelper.DisplayError(wc.ToIWindow(), new InvalidParallelogramFException(
            string.Format("Viewport-Eigenschaft von Element {0} ist ungültig.\nDas Element wird unsichtbar geschaltet.", Caption)), true);
        else
          TraceHelper.TraceError(new InvalidParallelogramFException(
            string.Format("Viewport-Eigenschaft von Element {0} ist ungültig.\nDas Element wird unsichtbar geschaltet.", Caption)), true);
        
        Visible = false;// stop the error at this stage, since it causes further problems later
        // Assigning the field directly makes the following Viewport assignment see an equal value
        // and return early, bypassing the validation that would throw.
        m_viewport = vp;
      }

      // A null value clears the stored viewport so the getter falls back to the default.
      Viewport = vp;

      try
      {
        // A NotSupportedException from the setter is ignored, leaving the default as it was.
        DefaultViewport = dvp;
      }
      catch (NotSupportedException) {}

      // An invalid intended viewport would make its setter throw, so the element is hidden and the
      // value is dropped.
      if (ivp != null && (ivp.Width == 0 || ivp.Height == 0 || !ivp.IsValid()))
      {
        if (wc != null)
          TraceHelper.DisplayError(wc.ToIWindow(), new InvalidParallelogramFException(
            string.Format("IntendedViewport-Eigenschaft von Element {0} ist ungültig.\nDas Element wird unsichtbar geschaltet.", Caption)), true);
        else
          TraceHelper.TraceError(new InvalidParallelogramFException(
            string.Format("IntendedViewport-Eigenschaft von Element {0} ist ungültig.\nDas Element wird unsichtbar geschaltet.", Caption)), true);

        Visible = false;// stop the error at this stage, since it causes further problems later
        return;
      }

      // Applied last because the Viewport assignment above has overwritten the intended viewport.
      IntendedViewport = ivp;
    }

    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

      wh.WriteBaseClass(base.WriteXml);

      // The getters are written, so unset values are stored as their effective defaults.
      wh.Write("prlgrViewport", Viewport);
      wh.Write("prlgrDefViewport", DefaultViewport);
      wh.Write(Cnst_XmlNodeIntendedViewport, IntendedViewport);
    }
    #endregion IXmlSerializable Members
  }
}
