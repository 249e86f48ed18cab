/*
 * Draws an inset map by borrowing another zoomable container, the master, and painting it through
 * the inset's own location and viewport. For each paint it snapshots the master with MasterState,
 * then suspends its change events and re-parents and reconfigures it to match the inset. It then
 * draws the master and restores every setting in a finally block. While attached it listens to the
 * master's GeographicArea Changed event to reproject its view after projection changes. It also
 * listens to the master's host ComponentChanged event to turn invalidations inside the master into
 * invalidations of its own area. Transform calculation and map scale are derived from the master.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.Collections;
using System.Xml;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;

namespace BriveVik.WindowlessComponents.Special.Predefined;

[Cursor(typeof(Lupe), "Resources.CLogo.cur")]
[DefaultResourceClass(typeof(Resources))]
public class Lupe : WindowlessZoomableContainer, IMapScaleObject, IIconProvider
    {
    /// <summary>
    /// The container being shown; swapping it goes through the Master setter so event subscriptions
    /// follow the change.
    /// </summary>
    WindowlessZoomableContainer m_master;
    /// <summary>
    /// Name of the master whose viewport was last adopted; it is persisted in XML so a reloaded
    /// inset whose master keeps that name keeps its own viewport.
    /// </summary>
    string m_currMasterName = null;

    static Lupe()
        {
        // Runs once per type, registering Lupe with the property-spec description provider before
        // any instance is used.
        LtPropertySpecTypeDescriptionProvider.Register(typeof(Lupe));
        }

    ///<summary>
    ///Constructor for class object.
    ///</summary>
    public Lupe() : base()
        {
        Caption = Resources.Beikarte_Objekt_Defname;
        // A unit-square placeholder viewport until a master supplies one.
        Viewport = new ParallelogramF(new BriveVik.Drawing.RectangleF(0, 0, 1, 1));
        }
    /// <summary>
    /// Left empty, so no custom signature scaling controller is created for the inset.
    /// </summary>
    protected override void CreateCustomSignatureScalingController()
        {
        }

    public override void Dispose()
        {
        // Subscribers are cleared first so the Master = null assignment, which unsubscribes from
        // the master and host, raises MasterChanged to no one.
        MasterChanged = null;
        Master = null;
        base.Dispose();
        }


    [System.ComponentModel.TypeConverter(typeof(WindowlessComponentConverter))]
    [LTPropertyRes("Master")]
    [WindowlessComponentEnumerator("MasterEnumerator")]
    [System.ComponentModel.Editor(typeof(WindowlessComponentTypeEditor), typeof(LTTypeEditor))]
    public WindowlessZoomableContainer Master
        {
        get { return m_master; }
        set
            {
            // Same-reference assignments return early, so no events fire and no viewport is
            // adopted.
            if (m_master == value)
                return;

            // Detaching has to happen while m_master still holds the old master, because
            // DetachMaster removes handlers from it.
            DetachMaster();

            RaisePropertyChanged("Master", Master, value);

            m_master = value;

            if (Master != null && Master.Name != this.m_currMasterName)
                {
                // Viewport adoption only happens for a master with a different name than the
                // remembered one. The inset takes the master's viewport when none was remembered
                // or when its own area no longer overlaps the master's. Otherwise it keeps its
                // area as a new cloned instance. Setting null changes neither the viewport nor the
                // remembered name.
                if (!Viewport.IntersectsWith(Master.Viewport) || m_currMasterName == null)
                    Viewport = Master.Viewport;
                else
                    Viewport = (ParallelogramF)Viewport.Clone();

                m_currMasterName = Master.Name;
                }

            ResetTransformCache();


            // MasterChanged fires before the new master is attached, so listeners run before the
            // inset subscribes to the master's events.
            if (MasterChanged != null)
                MasterChanged(this, EventArgs.Empty);

            AttachMaster();
            }
        }

    /// <summary>
    /// Only ProjectionSettings changes matter; the event args are then cast unchecked, and the old
    /// and new spatial references pick the projection used to reproject the view.
    /// </summary>
    void Lupe_Changed(object sender, LTComponentChangedEventArgs e)
        {
        if (e.GetChangedProperty() != "ProjectionSettings")
            return;

        LTComponentPropertyChangedEventArgs args = (LTComponentPropertyChangedEventArgs)e;

        this.ReprojectView(ProjectionCache.Instance.Get(args.OldValue as SpatialReference, args.NewValue as SpatialReference));
        }


    ParallelogramF ReprojectViewport(ParallelogramF p, BriveVik.Projection.Projection proj)
        {
        // Only the axis-aligned bounds are transformed, so any rotation or skew of the
        // parallelogram is replaced by a plain rectangle before IsotropicFitEnlarge adjusts it
        // against the inset's location bounds.
        RectangleF rn = proj.TransformBounds(p.Bounds);

        rn = this.Location.Bounds.IsotropicFitEnlarge(rn);

        ParallelogramF newView = new ParallelogramF(rn);
        return newView;
        }

    public void ReprojectView(BriveVik.Projection.Projection proj)
        {
        BeforeNavigation();
        try
            {
            // The intended viewport is read before Viewport is replaced, so both are reprojected
            // from their values before the change; AfterNavigation runs even if a transform
            // throws.
            ParallelogramF intendedNewView = this.IntendedViewport;

            Viewport = ReprojectViewport(Viewport, proj);

            this.IntendedViewport = ReprojectViewport(intendedNewView, proj);
            }

        finally
            {
            AfterNavigation();
            }
        }

    public event EventHandler MasterChanged;

    /// <summary>
    /// Named by the WindowlessComponentEnumerator attribute on Master, so it supplies the choices
    /// the property editor offers.
    /// </summary>
    public IEnumerable MasterEnumerator { get; set; }

    void AttachMaster()
        {
        if (m_master is GeographicArea)
            (m_master as GeographicArea).Changed += Lupe_Changed;

        // The host is remembered at attach time so DetachMaster unsubscribes from the same control
        // even if the master has since moved to another one.
        m_currentConnectedHost = Master?.Control as WindowlessHostControl;
        if (m_currentConnectedHost == null)
            return;

        m_currentConnectedHost.ComponentChanged += Host_SomeComponent_Changed;
        }

    void DetachMaster()
        {
        if (m_master is GeographicArea)
            (m_master as GeographicArea).Changed -= Lupe_Changed;

        if (m_currentConnectedHost == null)
            return;

        m_currentConnectedHost.ComponentChanged -= Host_SomeComponent_Changed;
        }

    /// <summary>
    /// Called on every draw: when the master's current control differs from the host subscribed to,
    /// handlers are moved to the new host.
    /// </summary>
    void CheckChangeDetection()
        {
        if (m_master == null)
            return;
        if (m_currentConnectedHost == Master?.Control)
            return;

        DetachMaster();
        AttachMaster();
        }


    /// <summary>
    /// Re-entry guard: while the inset invalidates itself, further host notifications are ignored,
    /// so an invalidation it causes cannot loop back into another invalidation.
    /// </summary>
    int m_nInMasterInvalidated = 0;
    WindowlessHostControl m_currentConnectedHost;

    void Host_SomeComponent_Changed(object sender, LTComponentChangedEventArgs e)
        {
        // Only invalidation notifications that carry an area, from components inside the master,
        // are handled.
        if ((e.Category & ChangeCategory.WhcInvalidate) != ChangeCategory.WhcInvalidate)
            return;

        LtWindowlessComponentInvalidatedArgs wciargs = e as LtWindowlessComponentInvalidatedArgs;
        if (wciargs == null)
            return;

        WindowlessComponent wc = sender as WindowlessComponent;
        if (wc == null || m_nInMasterInvalidated > 0)
            return;

        if (!wc.IsChildOf(this.m_master))
            return;

        // The area's bounds go through the sender's inverse composite transform and are clipped to
        // this viewport's bounds; nothing is invalidated when they do not overlap or the inset has
        // no control.
        RectangleF r = wciargs.InvalidationArea.Bounds.TransformRect(wc.InverseCompositeTransform);
        r.Intersect(this.Viewport.Bounds);
        if (this.Control != null && !(r.IsEmpty))
            {
            m_nInMasterInvalidated++;
            try
                {
                this.Invalidate(r);
                }
            finally
                {
                m_nInMasterInvalidated--;
                }
            }
        }

    public override ParallelogramF DefaultViewport
        {
        get
            {
            // Without a master this is just the current viewport; with one it is the master's
            // default bounds fitted isotropically to the inset's location. Assigned values are
            // discarded.
            if (m_master == null)
                return Viewport;
            else
                return new ParallelogramF(
                    Location.Bounds.IsotropicFitEnlarge(m_master.DefaultViewport.Bounds));
            }
        set
            {
            //Überschreibt DefaultViewportValue  nicht 
            }
        }

    public override bool CanInsertInto(WindowlessContainer container)
        {
        // Any container except a GeographicArea is accepted, and a null container is accepted too.
        if (container is GeographicArea)
            return false;
        return true;
        }

    public override ParallelogramF DefaultIntendedViewport
        {
        get
            {
            if (m_master == null)
                return Viewport;
            else
                return new ParallelogramF(
                    Location.Bounds.IsotropicFitEnlarge(m_master.DefaultIntendedViewport.Bounds));
            }
        }

    ///<summary>
    ///Calculate Transform..
    ///</summary>
    public override Matrix CalculateTransform(ParallelogramF viewport, ParallelogramF location)
        {
        // Delegating keeps the inset's mapping the same as the master's own rules; only a
        // master-less inset uses the base calculation.
        if (Master != null)
            {
            return Master.CalculateTransform(viewport, location);
            }
        else
            {
            return base.CalculateTransform(viewport, location);
            }
        }

    protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
        // Returning false stops GetAt processing from descending into this inset's children.
        return false;
        }

    void DrawError(PaintArgs e, string errorText)
        {
        e.Graphics.Fill(this.Viewport, Drawing.SystemBrushes.ControlLight);

        // The font height is one thirtieth of the viewport height in pixels; for example, a
        // viewport 300 high gives a 10-pixel font.
        Drawing.Font f = new Drawing.Font("MicrosoftSansSerif", this.Viewport.Bounds.Height / 30.0f, GraphicsUnit.Pixel);

        // A negative fourth matrix element means the y axis is flipped, so the text is mirrored
        // around the viewport pivot to stay readable, and the mirroring is undone in finally.
        bool mirror = e.Graphics.Transform.Elements[3] < 0;
        Mirroring mir = new Mirroring();
        if (mirror)
            mir.BeginMirror(e.Graphics, this.Viewport.Pivot);


        try
            {
            e.Graphics.DrawString(errorText, f, Drawing.SystemBrushes.WindowText, new PointF(this.Viewport.Bounds.Left, this.Viewport.Bounds.Top));
            }
        finally
            {
            if (mirror)
                mir.EndMirror(e.Graphics);
            }
        }

    protected override void internalDrawChilds(PaintArgs e)
        {


        if (Master == null)
            {
            DrawError(e, Resources.WaehlenSieEineMasterKarte_Geklammert);
            return;
            }

        // An inset inside its own master would be drawn again while drawing the master, so that
        // case only shows the error text.
        if (this.IsChildOf(Master))
            {
            DrawError(e, Resources.MsgBeikarteInMaster);
            return;
            }

        CheckChangeDetection();


        MasterState masterState = new MasterState(Master);

        IForceVisible ifv = Master;

        // Change events are suspended and the master is put into init mode so the temporary
        // reconfiguration below does not announce itself; the finally block undoes these in
        // reverse order.
        Master.SuspendChangedEvent();
        Master.BeginInit();
        ifv.BeginForceVisible();

        PartialPaintSupport pps = e.PartialPaintSupport;
        // Partial painting is disabled while the master draws and the caller's setting is put back
        // afterwards.
        e.PartialPaintSupport = null;
        try
            {
            Master.Parent = this.Parent;
            Master.Location = this.Location;
            Master.Viewport = this.Viewport;
            // Border, fill and shadow are removed so only the map content appears inside the
            // inset's frame.
            Master.Border = null;
            Master.Fill = null;
            Master.Shadow = null;
            Master.PerformLayout();

            // EndViewport comes before the master draws and BeginViewport after it, the reverse of
            // the usual pairing, so the master draws with its own viewport setup and the inset's
            // is re-established for the rest of its drawing.
            EndViewport(e);

            Master.Draw(e);
            }
        finally
            {
            e.PartialPaintSupport = pps;

            BeginViewport(e);

            ifv.EndForceVisible();

            // Restoring the snapshot puts back parent, location, viewports and decoration before
            // layout runs again and events resume.
            masterState.Restore();

            Master.PerformLayout();
            Master.EndInit();
            Master.ResumeChangedEvent();
            }
        }

    public override void WriteXml(XmlWriter writer)
        {
        LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

        // Only the remembered master name is written here; the Master reference itself is not part
        // of this element.
        helper.WriteAttributeString("CurrMasterName", m_currMasterName);

        helper.WriteBaseClass(base.WriteXml);
        }

    public override void ReadXml(XmlReader reader)
        {
        LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

        helper.ReadAttribute("CurrMasterName", out m_currMasterName);


        helper.ReadElements(base.ReadXml);
        }

    private double MasterTransformScale
        {
        get
            {
            try
                {
                // The clone keeps the multiplication from changing the master's own transform. Any
                // exception, including a null Master, yields NaN.
                Matrix m = Master.CompositeTransform.Clone();
                // The ratio of the master's transform to this inset's (page units per map unit);
                // element 0 is its x scale.
                m.Multiply(this.InverseCompositeTransform, MatrixOrder.Append);
                return m.Elements[0];
                }
            catch
                {
                return double.NaN;
                }
            }
        }

    public double GetMapScale()
        {
        IMapScaleObject msobj = m_master as IMapScaleObject;
        if (msobj == null)
            return double.NaN;

        // Example: a master scale of 25000 and a transform ratio of 0.5 give 12500; a NaN from
        // either side carries through to the result.
        double z = msobj.GetMapScale();

        z *= MasterTransformScale;

        return z;

        }

    public void SetMapScale(double value, ScaleChangeMode scm)
        {
        MapScaleObjectImplementation.SetMapScale(this, value, scm);
        }

    /// <summary>
    /// Groesse des dargestellten Elements als Anteil an einer definierten Größe darstellen.
    /// </summary>
    /// <param name="ga">Das Bezugsobjekt</param>
    /// <param name="scm">Berechnungsmodus</param>
    public void PutOn(IMapScaleObject ga, ScaleChangeMode scm)
        {
        MapScaleObjectImplementation.PutOn(this, ga, scm);
        }

    /// <summary>
    /// Projektionsobjekt das zur Darstellung der Objekte verwendet wird.
    /// </summary>
    public BriveVik.Projection.Projection ProjectionObject
        {
        get
            {
            // Without a master that implements IMapScaleObject the inset has no projection and
            // returns null.
            IMapScaleObject msobj = m_master as IMapScaleObject;
            if (msobj == null)
                return null;

            return msobj.ProjectionObject;
            }
        }


    IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
        return GetStaticIcon(args);
        }

    /// <summary>
    /// The icon is built from the Beikarte XAML resource, keyed by the type's full name, at the
    /// requested size and back colour; the interface method just forwards here.
    /// </summary>
    public static IImage GetStaticIcon(IconProviderArgs args)
        {
        return IconHelper.GeticonFromXamlDef(typeof(Lupe).FullName, Resources.BeikarteXaml, args.Size, args.BackColor);
        }
    }
