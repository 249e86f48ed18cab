/*
 * Provides the base behaviour for components that are drawn and hit-tested inside a host control
 * without their own window handle. A component keeps its shape as a parallelogram (Location) in
 * its parent's coordinates, and the composite transforms built up the Parent chain map it to root
 * and device coordinates for painting, invalidation and hit testing. Draw runs a fixed sequence:
 * clip to the location, fill, content, children, content above, state, shadow, border, then
 * restore the clip. That sequence is steered by the partial-paint state carried in PaintArgs, so a
 * long paint can stop at one component and resume there later. Input arrives through
 * DispatchMessage and is turned into the public mouse, key and drag events, while selection,
 * focus, highlighting and capture are stored on the host. Appearance, location, anchor and the two
 * custom controllers round-trip through ReadXml and WriteXml.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Factories;
using BriveVik.WindowlessComponents.Theming;
using PointF=BriveVik.Drawing.PointF;
using SizeF=BriveVik.Drawing.SizeF;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using InvalidParallelogramFException = BriveVik.Drawing.Drawing2D.InvalidParallelogramFException;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

#pragma warning disable 618

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Base of all windowless components: it owns the location, the appearance pens and brush, and
    /// the visibility flag, and it implements the paint, hit-test, selection and input-dispatch
    /// logic that derived components customise through the protected virtual hooks.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay( "Caption = {Caption}, Location = {Location}, Type = {GetType()}" )]
    [BriveVik.Common.PropertyGrid.DefaultResourceClass(typeof(WindowlessComponent_Resources))]
    public class WindowlessComponent : LTComponent, IWindowlessComponent, ILTComponent, IXmlSerializable, IDisposable, ICloneable, System.IServiceProvider, ILTHideable, ISelectable, BriveVik.Common.CommandSupport.ICommandSupport, System.ComponentModel.ISupportInitialize, IMessageConsumer, System.Windows.Forms.IDataObject, IEditingMetaDescription, IForceVisible, ISupportsReleaseTemporaryObjects, IErrorState {
        /// <summary>
        /// Declared default for Visible, matching both the field initialiser and the DefaultValue
        /// attribute on the property.
        /// </summary>
        public const bool DefaultVisible = true;

        /// <summary>
        /// Raw visibility flag. BeginForceVisible and EndForceVisible write it directly, bypassing
        /// the Visible setter, so those writes neither invalidate nor raise events.
        /// </summary>
        protected bool m_bVisible = true;

        /// <summary>
        /// Created on the first BeginForceVisible call and kept afterwards; it holds the nesting
        /// count and the visibility to restore when the count returns to zero.
        /// </summary>
        private ForceVisibleData _ForceVisibleData;

        /// <summary>
        /// Location in the parent's coordinate system; it stays null until first assigned, and the
        /// Location getter may rebuild it from m_SavedRootLocation once a parent exists.
        /// </summary>
        protected BriveVik.Drawing.Drawing2D.ParallelogramF m_Location;
        protected bool m_bHighlighted;

        /// <summary>
        /// Commands offered by this component; Dispose disposes the collection and sets the field
        /// to null.
        /// </summary>
        protected BriveVik.Common.CommandSupport.CommandCollection m_Commands=new BriveVik.Common.CommandSupport.CommandCollection();

        private string m_comment;
        [BriveVik.Common.PropertyGrid.LTPropertyResAttribute( "Kommentar" )]
        [System.ComponentModel.Editor(typeof( BriveVik.Common.Graphics.TypeEditors.MultilineTextEditor ), typeof( BriveVik.Drawing.Design.LTTypeEditor ) )]
        [System.ComponentModel.TypeConverter(typeof( BriveVik.Common.TypeConverter.MultilineTextConverter ) )]
        public string Comment
        {
            get
            {
                return m_comment;
            }
            set
            {
                m_comment = value;
            }
        }

        /// <summary>
        /// Sets a pen width and ignores an ArgumentException, so a width the pen rejects leaves the
        /// old width unchanged instead of aborting a paint or rescale.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private void TrySetPenWidth(BriveVik.Drawing.Pen p, float fNewWidth)
        {
            try
            {
                p.Width = fNewWidth;
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Appearance state. InitLayout starts these as transparent, zero-width pens and a
        /// transparent brush; the Border and Shadow setters store clones of the pens they receive.
        /// </summary>
        protected BriveVik.Drawing.Pen m_borderStyle;
        protected BriveVik.Drawing.Brush m_fillStyle;
        protected BriveVik.Drawing.Pen m_shadowPen;

        /// <summary>
        /// Runs from the base constructor, so an override executes before the body of any derived
        /// constructor and cannot rely on fields that body sets.
        /// </summary>
        protected virtual void InitLayout()
        {
            this.m_borderStyle = new BriveVik.Drawing.Pen( BriveVik.Drawing.Color.Transparent, 0 );
            this.m_fillStyle = new BriveVik.Drawing.SolidBrush( BriveVik.Drawing.Color.Transparent );
            this.m_shadowPen = new BriveVik.Drawing.Pen( BriveVik.Drawing.Color.Transparent, 0 );
        }

        /// <summary>
        /// Used as the Condition of the appearance attributes on Border, Fill and Shadow; in this
        /// class it always returns 1, so those properties stay editable unless an override changes
        /// that.
        /// </summary>
        public virtual int AllowUserEditAppearance
        {
            get
            {
                return 1;
            }
        }

        [BriveVik.Common.PropertyGrid.CategoryResAttribute( "Darstellung" )]
        [BriveVik.Common.PropertyGrid.LTPropertyResAttribute( "Rand", Condition = "AllowUserEditAppearance" )]
        [System.ComponentModel.TypeConverter(typeof( BriveVik.Common.TypeConverter.PenRGBTypeConverter ) )]
        public virtual BriveVik.Drawing.Pen Border
        {
            get
            {
                return this.m_borderStyle;
            }
            // Invalidates before the swap to repaint the area the old border covered, then again
            // afterwards for the new one; the check compares references, so assigning the same pen
            // instance does nothing.
            set
            {
                if( this.m_borderStyle == value )
                {
                    return;
                }
                BriveVik.Drawing.Pen oldPen = this.m_borderStyle;
                this.Invalidate();

                // The pen is cloned, so later changes to the caller's instance do not reach this
                // component; Alignment is forced to Center because the border and shadow drawing
                // code inflates by half the pen width and relies on centred strokes.
                this.m_borderStyle = value == null ? null : ( BriveVik.Drawing.Pen ) value.Clone();
                if( this.m_borderStyle != null )
                {
                    this.m_borderStyle.Alignment = BriveVik.Drawing.Drawing2D.PenAlignment.Center;
                }
                this.Invalidate();
                this.RaisePropertyChanged( "Border", oldPen, this.m_borderStyle );
            }
        }

        [BriveVik.Common.PropertyGrid.CategoryResAttribute( "Darstellung" )]
        [BriveVik.Common.PropertyGrid.LTPropertyResAttribute( "Fuellung", Condition = "AllowUserEditAppearance" )]
        [System.ComponentModel.Editor(typeof( BriveVik.Common.TypeEditors.BrushEditor ), typeof( BriveVik.Drawing.Design.LTTypeEditor ) )]
        [System.ComponentModel.TypeConverter(typeof( BriveVik.Common.TypeConverter.BrushRGBTypeConverter ) )]
        public virtual BriveVik.Drawing.Brush Fill
        {
            get
            {
                return this.m_fillStyle;
            }
            // Unlike Border and Shadow, the brush is stored without cloning and the area is
            // invalidated only once, after the swap.
            set
            {
                if( this.m_fillStyle == value )
                {
                    return;
                }
                BriveVik.Drawing.Brush oldFill = this.m_fillStyle;
                this.m_fillStyle = value;
                this.Invalidate();
                this.RaisePropertyChanged( "Fill", oldFill, this.m_fillStyle );
            }
        }

        [BriveVik.Common.PropertyGrid.CategoryResAttribute( "Darstellung" )]
        [BriveVik.Common.PropertyGrid.LTPropertyResAttribute( "Schatten", Condition = "AllowUserEditAppearance" )]
        [System.ComponentModel.TypeConverter(typeof( BriveVik.Common.TypeConverter.PenRGBTypeConverter ) )]
        public virtual BriveVik.Drawing.Pen Shadow
        {
            get
            {
                return this.m_shadowPen;
            }
            set
            {
                // Object.Equals is used here instead of a reference comparison, so any pen that
                // reports equality to the current one is ignored.
                if( Object.Equals( this.m_shadowPen , value ))
                {
                    return;
                }
                BriveVik.Drawing.Pen oldShadow = this.m_shadowPen;
                this.Invalidate();
                this.m_shadowPen = ( value == null ) ? null : ( BriveVik.Drawing.Pen ) ( value ).Clone();
                if( this.m_shadowPen != null )
                {
                    this.m_shadowPen.Alignment = BriveVik.Drawing.Drawing2D.PenAlignment.Center;
                }
                this.Invalidate();
                this.RaisePropertyChanged( "Shadow", oldShadow, this.m_shadowPen );
            }
        }

        /// <summary>
        /// A shadow counts as visible only when the pen exists, has a positive width and a non-zero
        /// alpha; a zero-width or fully transparent shadow pen draws nothing.
        /// </summary>
        public bool IsShadowVisible
        {
            get
            {
                if (Shadow != null && Shadow.Width > 0)
                    return Shadow.Color.A > 0;
                return false;
            }
        }

        /// <summary>
        /// Only the alpha value is checked here, so a border with width 0 still counts as visible;
        /// GetRealPenWidth then treats it as a one-unit hairline.
        /// </summary>
        public bool IsBorderVisible
        {
            get
            {
                if ( Border != null)
                    return Border.Color.A > 0;
                return false;
            }
        }

        [BriveVik.Common.PropertyGrid.LTPropertyResAttribute( "Sichtbarkeit" )]
        [System.ComponentModel.TypeConverter(typeof( BriveVik.Common.TypeConverter.BoolDefaultTypeConverter ) )]
        [System.ComponentModel.DefaultValue( true )]
        [BriveVik.Common.Attributes.PropertyChangeActionNameRes("Fmt_AenderungDerSichtbarkeitVon_0_")]
        public virtual bool Visible
        {
            get
            {
                return this.m_bVisible;
            }
            // Invalidation before and after the change repaints the area both in the old and the
            // new state, because Invalidate itself returns early when the component is not
            // effectively visible.
            set
            {
                if( this.m_bVisible == value )
                {
                    return;
                }

                this.Invalidate();
                bool bOldValue = this.m_bVisible;
                this.m_bVisible = value;
                this.Invalidate();

                // Change notifications go out only when the host is an IWindowlessHostEventSink
                // and no BeginInit is pending. Temporary objects are released only on a
                // true-to-false transition.
                IWindowlessHostEventSink whes = this.Control as IWindowlessHostEventSink;
                if( whes != null && !Initializing )
                {
                    this.RaiseChanged( ChangeCategory.VisibilityFlag );
                    this.RaisePropertyChanged( "Visible", bOldValue, this.m_bVisible );
                    if( bOldValue && !this.m_bVisible && AutoReleaseTemporaryObjects() )
                        this.CheckReleaseTemporaryObjects();
                }
                // Runs even during initialisation, so hiding a component that holds the selection
                // target moves the target to a visible ancestor.
                this.ValidateSelectionTarget();
            }
        }

        /// <summary>
        /// Visibility as actually rendered. The component's own flag and ForceHide are checked
        /// first, then each ancestor in turn; the walk ends true at a WindowlessRoot and false when
        /// a component without a parent is reached.
        /// </summary>
        public virtual bool EffectiveVisible
        {
            get
            {
                if( !Visible )
                    return false;
                if( ForceHide() )
                    return false;
                if( this is WindowlessRoot )
                    return true;
                if( Parent == null )
                    return false;
                return Parent.EffectiveVisible;
            }
        }

        /// <summary>
        /// When this component, or a container holding the current selection target, becomes
        /// hidden, the target moves to the nearest visible ancestor, or to null when there is none.
        /// The lock is cleared first so that the reassignment is accepted.
        /// </summary>
        private void ValidateSelectionTarget()
        {
            if( Control == null || Control.SelectionTarget == null )
                return;
            if( Visible )
                return;
            bool b = Control.SelectionTarget == this;
            WindowlessContainer wc = this as WindowlessContainer;
            b |= (wc != null) && Control.SelectionTarget.IsChildOf( wc );
            if( !b )
                return;
            // Walks up from the direct parent and skips hidden containers; for example, with
            // target C inside hidden B inside visible A, the target becomes A.
            WindowlessContainer myParent = Parent;
            while( myParent != null && !myParent.Visible )
            {
                myParent = myParent.Parent;
            }
            Control.LockSelectionTarget = false;
            Control.SelectionTarget = myParent;
        }

        #region IForceVisible
        /// <summary>
        /// Nesting counter: only the first call saves the current flag and forces it to true. For
        /// example, two Begin calls raise the count to 2; the first End lowers it to 1 and changes
        /// nothing, and the second End restores the saved value.
        /// </summary>
        protected virtual void BeginForceVisible()
        {
            if (_ForceVisibleData == null)
                _ForceVisibleData = new ForceVisibleData();
            var newValue = System.Threading.Interlocked.Increment(ref _ForceVisibleData.RefCount);
            if (newValue == 1)
            {
                _ForceVisibleData.InitialVisible = m_bVisible;
                m_bVisible = true;
            }
        }
        /// <summary>
        /// Restores the saved flag only when the counter reaches zero; it expects a prior
        /// BeginForceVisible, because that call creates _ForceVisibleData.
        /// </summary>
        protected virtual void EndForceVisible()
        {
            var newValue = System.Threading.Interlocked.Decrement(ref _ForceVisibleData.RefCount);
            if (newValue == 0)
            {
                m_bVisible = _ForceVisibleData.InitialVisible;
            }
        }
        void IForceVisible.BeginForceVisible()
        {
            this.BeginForceVisible();
        }
        void IForceVisible.EndForceVisible()
        {
            this.EndForceVisible();
        }
        #endregion

        /// <summary>
        /// Only adds the property grid attribute; storage and behaviour stay in the base class.
        /// </summary>
        [BriveVik.Common.PropertyGrid.LTPropertyResAttribute( "Bezeichnung" )]
        public override string Caption
        {
            get
            {
                return base.Caption;
            }
            set
            {
                base.Caption = value;
            }
        }

        /// <summary>
        /// Builds a backslash-separated chain of captions from the topmost ancestor down. An
        /// ancestor with an empty path contributes nothing, so a root with an empty caption above
        /// children captioned A and B yields "A\B" for B.
        /// </summary>
        public virtual string Path
        {
            get
            {
                string parentPath = ( Parent == null ) ? null : Parent.Path;
                parentPath = ( string.IsNullOrEmpty( parentPath ) ) ? Caption : parentPath + "\\" + Caption;
                return parentPath;
            }
        }

        public virtual bool CanFocus
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanSelect
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanDrag
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Focus is stored on the host as ActiveComponent, so it only works with an
        /// IInteractiveWindowlessHost and when CanFocus allows it; otherwise the call returns
        /// without effect.
        /// </summary>
        public void Focus()
        {
            if( !CanFocus || !( Control is IInteractiveWindowlessHost ) )
                return;
            ( Control as IInteractiveWindowlessHost ).ActiveComponent = this;
        }

        public bool HasFocus
        {
            get
            {
                return Control is IInteractiveWindowlessHost && ( Control as IInteractiveWindowlessHost ).ActiveComponent == this;
            }
        }

        /// <summary>
        /// Returns whether the theme applies to this component; only then does InternalApplyTheme
        /// run the default theme application.
        /// </summary>
        protected virtual bool DoApplyTheme( ThemingArgs args )
        {
            return args.ApplyTheme( this );
        }

        protected virtual void InternalApplyTheme( ThemingArgs args, Matrix transformPixelToWorld )
        {
            if( DoApplyTheme( args ) )
                ThemingHelper.DefaultApplyTheme( this, args, transformPixelToWorld );
        }

        /// <summary>
        /// Uses the current inverse composite transform, which maps root coordinates into this
        /// component's coordinates; it throws when that transform is null, which happens for a
        /// component without a parent.
        /// </summary>
        public void ApplyTheme( ThemingArgs args )
        {
            this.ApplyTheme( args, InverseCompositeTransform );
        }

        /// <summary>
        /// Validates all inputs before dispatching, so overrides of InternalApplyTheme receive
        /// non-null args, args.Settings and a non-null matrix.
        /// </summary>
        internal void ApplyTheme( ThemingArgs args, Matrix inverseCompositeTransform )
        {
            if( args == null )
                throw new ArgumentNullException( "args" );
            if( args.Settings == null )
                throw new ArgumentException( "args" );

            if( inverseCompositeTransform == null )
                throw new ArgumentNullException( "inverseCompositeTransform" );
            InternalApplyTheme( args, inverseCompositeTransform );
        }

        public virtual BriveVik.Common.CommandSupport.CommandCollection Commands
        {
            get
            {
                return this.m_Commands;
            }
        }

        /// <summary>
        /// Relative tolerance used by AdaptLocation: a corrected location within this fraction of
        /// its larger side counts as unchanged.
        /// </summary>
        protected float UpdateLocationTolerance=0.001f;
        /// <summary>
        /// Layout defaults are set before the controllers are created, and each controller is
        /// created only when its factory exists and the component does not inherit that controller.
        /// </summary>
        public WindowlessComponent()
        {
            InitLayout();
            CreateCustomSignatureScalingController();
            CreateCustomVisibilityController();
        }

        /// <summary>
        /// Registers this type with the property-spec type description provider once, before any
        /// instance or static member is used.
        /// </summary>
        static WindowlessComponent()
        {
            BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(WindowlessComponent));
        }

        public static readonly DebugWriterSwitch Debug = new DebugWriterSwitch();
        /// <summary>
        /// Shared by all instances; HandleDrawError writes a draw error to the trace only when this
        /// reporter says its interval has elapsed, so repeated failures do not flood the log.
        /// </summary>
        static readonly TimeSpanErrorReporting s_tserDrawErrors = new TimeSpanErrorReporting( 30000 );

        /// <summary>
        /// Per-component graphics state; BeginViewport stores the clip it replaces here, and
        /// EndViewport and internalDrawShadow read it.
        /// </summary>
        protected WcGraphicsState m_WcGraphicsState;

        /// <summary>
        /// Pen widths saved by BeforeDrawBorder and restored by AfterDrawBorder; it is created on
        /// demand and set back to null when emptied.
        /// </summary>
        private Stack<float> m_previousBorderWiths;
        /// <summary>
        /// Depth counter for BeginDraw and EndDraw; a value above zero means a draw of this
        /// component is in progress and a new Draw call is rejected as reentrant.
        /// </summary>
        private int m_nDrawing = 0;

        /// <summary>
        /// Lazily loaded cache of the registry setting behind CurrentPolygonHandlerMode, shared by
        /// all components.
        /// </summary>
        static private PolygonHandlerMode? m_CurrentPolygonHandlerMode;

        /// <summary>
        /// The component is marked disposed before the teardown, so calls such as Invalidate made
        /// during disposal return early. Command collection, event handlers and any controllers
        /// this component owns are released before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            this.MarkDisposed();

            if (m_Commands != null)
            {
                m_Commands.Dispose();
                m_Commands = null;
            }

            LocationChanged = null;
            MeasurementScaleChanged = null;

            DrawContent = null;
            Invalidated = null;

            SelectionStateChanged = null;

            DragDrop = null;
            DragOver = null;
            LostFocus = null;
            GotFocus = null;
            KeyDown = null;
            KeyPress = null;
            KeyUp = null;
            MouseMove = null;
            MouseLeave = null;
            MouseEnter = null;
            MouseDown = null;
            MouseUp = null;
            Click = null;
            DblClick = null;
            MouseHover = null;
            GiveFeedback = null;
            QueryContinueDrag = null;

            PerformingLayout = null;

            // Only controllers held by this component are disposed; an inherited controller
            // belongs to the parent and must stay intact.
            if (false == this.InheritCustomSignatureScalingController)
            {
                var x = this.CustomSignatureScalingController;
                if (x != null)
                    x.Dispose();
            }
            if (false == this.InheritCustomVisibilityController)
            {
                var x = this.CustomVisibilityController;
                if (x != null)
                    x.Dispose();
            }

            // The handlers are cleared a second time after base.Dispose, which also drops any that
            // were attached while the base disposal ran.
            base.Dispose();

            this.Click = null;
            this.DblClick = null;
            this.DragDrop = null;
            this.DragOver = null;
            this.DrawContent = null;
            this.GiveFeedback = null;
            this.GotFocus = null;
            this.Invalidated = null;
            this.KeyDown = null;
            this.KeyPress = null;
            this.KeyUp = null;
            this.LocationChanged = null;
            this.LostFocus = null;
            this.MeasurementScaleChanged = null;
            this.MouseDown = null;
            this.MouseEnter = null;
            this.MouseHover = null;
            this.MouseLeave = null;
            this.MouseMove = null;
            this.MouseUp = null;
            this.QueryContinueDrag = null;
            this.SelectionStateChanged = null;
        }

        /// <summary>
        /// After the base handling, every change is forwarded to the host when it is an event sink,
        /// so the host can observe changes of all components it contains.
        /// </summary>
        protected override void InternalRaiseChanged(object sender, LTComponentChangedEventArgs args)
        {
            base.InternalRaiseChanged(sender, args);
            var whes = Control as IWindowlessHostEventSink;
            if (whes != null)
                whes.RaiseComponentChangedEvent(sender, args);
        }

        /// <summary>
        /// Resolved through the host's measurement target; it is null while the component has no
        /// host or the host has no measurement target.
        /// </summary>
        public virtual BriveVik.Common.Graphics.Metric.IMetric LayoutMetric
        {
            get
            {
                var msr = this.Control?.MeasurementTarget;
                if (msr == null)
                    return null;
                return msr.GetMetricFor(this);
            }
        }

        /// <summary>
        /// Answers its own types and the layout metric directly, and forwards every other request
        /// to the host. It returns null when there is no host; the host is cast to
        /// IServiceProvider, so a host that does not implement it makes this call throw.
        /// </summary>
        protected virtual object InternalGetService( Type serviceType )
        {
            if( serviceType == typeof(WindowlessComponent) )
                return this;
            if( serviceType == typeof(ILTComponent) )
                return this;
            if( serviceType == typeof(IMetric) )
                return this.LayoutMetric;
            if( this.Control != null )
            {
                return (this.Control as System.IServiceProvider).GetService( serviceType );
            }
            return null;
        }

        #region System.IServiceProvider Members

        public object GetService( Type serviceType )
        {
            return InternalGetService( serviceType );
        }

        #endregion

        public override bool Deleted
        {
            get
            {
                return base.Deleted;
            }
            // A selected component is deselected before the flag changes. The visibility is
            // captured beforehand, so only a component that was visible invalidates its area
            // afterwards.
            set
            {
                if( base.Deleted == value )
                    return;
                if( this.Selected )
                {
                    this.Selected = false;
                }
                bool bDirty = Visible;

                base.Deleted = value;
                if( bDirty )
                    this.Invalidate();
            }
        }

        public virtual bool AllowCopy
        {
            get
            {
                return true;
            }
        }

        [System.ComponentModel.Description("Legt eine tiefe Kopie des Objekts inkl. Kindobjekten an)")]
        public object Clone()
        {
          // A deep copy made by serialising and deserialising this object, so it includes
          // everything the XML round trip preserves, child objects among them.
          return SerializationBasedClone.CloneBySerialization(this, null);
        }

        /// <summary>
        /// Hook run when the component becomes hidden and AutoReleaseTemporaryObjects allows it;
        /// the base implementation does nothing.
        /// </summary>
        public virtual void CheckReleaseTemporaryObjects()
        {
        }

        protected virtual bool AutoReleaseTemporaryObjects()
        {
            return true;
        }



        /// <summary>
        /// A host supplies the graphics when present, otherwise the global drawing factory does,
        /// and either source returning null raises an exception. The result is set to point units
        /// with this component's composite transform, so drawing can use local coordinates
        /// directly; the caller owns and disposes it.
        /// </summary>
        public virtual IGraphics CreateGraphics()
        {
            IWindowlessHost host = this.Control;
            IGraphics g = null;
            if (host != null)
            {
                g = host.CreateGraphics();
                if (g == null)
                    throw new Exception("245860380: host.CreateGraphics liefert null.");
            }
            else
            {
                if (BriveVik.Drawing.Factories.Instance == null)
                    throw new Exception("245860381: BriveVik.Drawing.Factories.Instance==null.");
                g = BriveVik.Drawing.Factories.Instance.CreateGraphics();
                if (g == null)
                    throw new Exception("245860382: BriveVik.Drawing.Factories.Instance.CreateGraphics liefert null.");
            }

            try
            {
                g.PageUnit = GraphicsUnit.Point;
                BriveVik.Drawing.Drawing2D.Matrix m = this.CompositeTransform;
                if (m != null)
                {
                    g.Transform = this.CompositeTransform;
                }
                else
                {
                    // Without a host the composite transform is expected to be null, so the
                    // assertion only fires when a hosted component yields no transform.
                    TraceHelper.Assert(this.Control == null, false);
                }
            }
            catch (System.Exception)
            {
                g.Dispose();
                throw;
            }
            return g;
        }

        protected bool IsDrawing()
        {
            return this.m_nDrawing > 0;
        }

        protected virtual void BeginDraw(PaintArgs e)
        {
            m_nDrawing++;
        }

        protected virtual void EndDraw(PaintArgs e)
        {
            m_nDrawing--;
        }

        /// <summary>
        /// Trace output happens only for normal screen drawing and only when the shared reporter
        /// allows it. Any other draw action rethrows the error wrapped in a new exception, so
        /// callers see the failure.
        /// </summary>
        protected void HandleDrawError(System.Exception ex, PaintArgs e)
        {
            if (e.DrawAction == DrawAction.DrawNormal && s_tserDrawErrors.IsElapsed())
            {
                string msgfmt = "WindowlessComponent.Draw: DrawAction={0}, Msg={1}";
                string msg = string.Format(msgfmt, e.DrawAction, ex.Message);
                TraceHelper.TraceError(msg, ex, true);
                TraceHelper.TraceCallStack(ex);
            }
            if (e.DrawAction != DrawAction.DrawNormal)
                throw new System.Exception(ex.Message, ex);
            else //irgendetwas zeichnen, um anzuzeigen, dass auf dem host-Object weitergemacht werden kann.
            {
                if (e.Graphics != null)  
                {
                    e.Graphics.DrawLine(Pens.Transparent, 0, 0, 1, 1);
                }
            }
        }

        /// <summary>
        /// Returns true when there is no location, or when clipping is on and the bounds enlarged
        /// by the wider of border and shadow width lie outside the visible clip. For example, 10x10
        /// bounds with border width 2 and shadow width 3 are checked as 16x16.
        /// </summary>
        protected virtual bool IsInvisible(PaintArgs e)
        {
            if (this.Location == null)
                return true;
            if (this.ClipAtLocation == false)
                return false;
            var r = this.Location.Bounds;
            var stroke = 0.0F;
            if (Border != null)
            {
                stroke = Border.Width;
            }
            if (this.Shadow != null)
            {
                stroke = Math.Max(Shadow.Width, stroke);
            }
            r.Inflate(stroke, stroke);
            return e.Graphics.IsVisibleSafe(r) == false;
        }

        /// <summary>
        /// Entry point for painting one component and, through internalDrawChilds, its subtree. The
        /// guards run from cheapest to most specific, and the nested try blocks make sure every
        /// Begin step is matched by its End step even when drawing throws.
        /// </summary>
        public void Draw(PaintArgs e)
        {
            if (Visible == false || this.Deleted == true) return;
            if (ForceHide()) return;
            // A pending layout request is handled once per PaintArgs: the flag is cleared here, so
            // components drawn later in the same pass do not lay out again.
            if (e.PerformLayout)
            {
                IWindowlessHost host = this.Control;
                if (host != null)
                    host.DoPerformLayout();
                e.PerformLayout = false;
            }
            if (Location == null) return;

            // The component is skipped when the paint args exclude it, when output was
            // interrupted, when partial painting can skip it, or when its area is outside the
            // clip.
            if (e.ShouldDrawComponent(this) == false) return;
            if (e.IsOutputInterrupted()) return;
            if (CanSkipGraphicsOutput(e, true)) return;
            if (IsInvisible(e)) return;

            // A reentrant call is logged with its stack trace and ignored, because a nested draw
            // would reuse the saved clip and pen widths of the draw already running.
            if (IsDrawing())
            {
                var stack = new System.Diagnostics.StackTrace();
                string msg = string.Format("Reentranter Call von WindowlessComponent.Draw ({0})\r\nStack:\r\n{1}", Caption, stack.ToString());
                WindowlessComponentTrace.TraceError(msg);
                return;
            }
            TraceHelper.Assert(e.Graphics.PageUnit == GraphicsUnit.Point || e.Graphics.PageUnit == GraphicsUnit.Pixel, false);
            // A user abort is recorded instead of rethrown at once, so the clip, the state and the
            // draw counter are cleaned up first; it is rethrown at the very end.
            bool userAbortException = false;
            BeginDraw(e);
            try
            {
                // internalBeginDraw paints the fill and internalEndDraw paints shadow and border,
                // so the fill lies below the content and the border lies above it.
                internalBeginDraw(e);
                try
                {
                    BeginViewport(e);
                    BeginState(e);
                    try
                    {
                        // An empty clip means nothing can be visible, so no content hooks run; the
                        // fill and border steps still run, but their output is clipped away.
                        if (e.Graphics.ClipBounds.IsEmpty == false)
                        {
                            internalBeginDrawContent(e);
                            try
                            {
                                internalDrawContent(e);

                                // Each later stage checks for an interruption again, because a
                                // child or content hook may have stopped the paint.
                                if (!e.IsOutputInterrupted())
                                    internalDrawChilds(e);

                                if (!e.IsOutputInterrupted())
                                    internalDrawContentAbove(e);

                                if (!e.IsOutputInterrupted())
                                    DrawState(e);

                            }
                            finally
                            {
                                internalEndDrawContent(e);
                            }
                            // Pending output is flushed only after content drawing finished
                            // without an exception; an exception jumps past this call.
                            e.Flush();
                        }
                    }
                    catch (System.Exception exOuter)
                    {
                        // Other exceptions go to HandleDrawError, which only traces them on screen
                        // and rethrows them otherwise.
                        if (exOuter is UserAbortDrawException)
                            userAbortException = true;
                        else
                            HandleDrawError(exOuter, e);
                    }
                    finally
                    {
                        // State is finalised before the viewport ends, the reverse of
                        // BeginViewport followed by BeginState, so the clip is restored last.
                        FinalizeState(e);
                        EndViewport(e);
                    }
                }
                finally
                {
                    internalEndDraw(e);
                }
            }
            finally
            {
                EndDraw(e);
            }

            // The partial-paint check runs after this component's output finished, so an
            // interruption lands between complete components.
            if( e.IsOutputInterrupted() == false && ShouldPerformPaintPartial() )
                PerformPaintPartial( e , true);

            if (userAbortException)
                throw new BriveVik.WindowlessComponents.UserAbortDrawException();
        }

        /// <summary>
        /// Comment text written into metafile output, when the paint args ask for it, to mark where
        /// this component's drawing starts.
        /// </summary>
        protected virtual string GetBeginDrawComment()
        {
            return string.Format("Action=BeginDraw;Name={0};Caption={1};Type=Layer;Class={2}",
                this.Name, this.Caption, this.GetType().Name);
        }

        protected virtual string GetEndDrawComment()
        {
            return string.Format("Action=EndDraw;Name={0};Caption={1};Type=Layer;Class={2}",
                this.Name, this.Caption, this.GetType().Name);
        }

        /// <summary>
        /// Encodes the text as UTF-16 little-endian bytes, the form AddMetafileComment receives.
        /// </summary>
        public static byte[] ToMetafileComment(string s)
        {
            return System.Text.Encoding.Unicode.GetBytes(s);
        }

        /// <summary>
        /// Skipped entirely while partial painting suppresses output; otherwise the begin marker is
        /// written and the fill painted before any content.
        /// </summary>
        protected virtual void internalBeginDraw(PaintArgs e)
        {
            if (false == this.DoGraphicsOutput(e))
                return;
            if (e.AddMetafileComments)

                e.Graphics.AddMetafileComment(ToMetafileComment(GetBeginDrawComment()));
            internalDrawFill(e);
        }

        /// <summary>
        /// Shadow is painted before border, so a border overlapping the shadow lies on top of it.
        /// </summary>
        protected virtual void internalEndDraw(PaintArgs e)
        {
            if (false == this.DoGraphicsOutput(e))
                return;
            internalDrawShadow(e);
            internalDrawBorder(e);
            if (e.AddMetafileComments)
                e.Graphics.AddMetafileComment(ToMetafileComment(GetEndDrawComment()));
        }

        /// <summary>
        /// When true, the component's own drawing is clipped to its clip area, and IsInvisible may
        /// skip it when that area is off-screen.
        /// </summary>
        protected virtual bool ClipAtLocation
        {
            [DebuggerStepThrough]
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The area BeginViewport intersects the clip with; derived components can return a
        /// different parallelogram.
        /// </summary>
        protected virtual BriveVik.Drawing.Drawing2D.ParallelogramF GetClipArea(PaintArgs e)
        {
            return this.Location;
        }

        /// <summary>
        /// The current clip is saved before intersecting, so EndViewport can restore exactly what
        /// the caller had.
        /// </summary>
        protected virtual void BeginViewport(PaintArgs e)
        {
            if (this.ClipAtLocation)
            {
                this.m_WcGraphicsState.SavedClip = GraphicsStateHelper.SaveClip(e.Graphics);
                var p = this.GetClipArea(e).Normalized;                

                // OnceNoClip skips the intersection for this single component and resets the flag,
                // so following components are clipped again.
                if (e.OnceNoClip)
                    //Limitierung des herzustellenden Clipbereichs für dieses Control aufheben. Siehe WindowsFormsHost.
                {
                    e.OnceNoClip = false;
                }
                else
                {
                    BriveVik.Common.Graphics.Clipping.ClippingOps.IntersectClip(e.Graphics, p);
                }
            }
        }

        /// <summary>
        /// Restores the saved clip or, when none was saved, resets the clip, then clears the saved
        /// value so a later EndViewport does not restore it twice.
        /// </summary>
        protected virtual void EndViewport(PaintArgs e)
        {
            if (this.ClipAtLocation)
            {
                if (this.m_WcGraphicsState.SavedClip != null)
                    GraphicsStateHelper.RestoreClip(e.Graphics, this.m_WcGraphicsState.SavedClip);
                else
                    e.Graphics.ResetClip();
                this.m_WcGraphicsState.SavedClip = null;
            }
        }

        /// <summary>
        /// The three state hooks run inside the clip: BeginState before content, DrawState after
        /// the content above, FinalizeState in cleanup.
        /// </summary>
        protected virtual void BeginState(PaintArgs e)
        {
        }

        protected virtual void DrawState(PaintArgs e)
        {
        }

        protected virtual void FinalizeState(PaintArgs e)
        {
        }

        /// <summary>
        /// Passed to the paint progress callback at start and end of the content drawing; the base
        /// class declares every component quick.
        /// </summary>
        public virtual EstimatedPaintDuration EstimatedPaintDuration
        {
            get
            {
                return EstimatedPaintDuration.Quick;
            }
        }

        /// <summary>
        /// Reports the start to the progress callback and records whether errors existed before the
        /// content was drawn. The key is built from Name, so components sharing a Name share the
        /// entry.
        /// </summary>
        protected virtual void internalBeginDrawContent(PaintArgs e)
        {
            if (e.PaintComponentCallback != null)
                e.PaintComponentCallback(this, this.EstimatedPaintDuration, PaintComponentEvent.Start);

            e.State.Items[this.Name + "_HasErrors"] = ((IErrorState)this).HasErrors();
        }

        public event PaintHandler DrawContent;
        /// <summary>
        /// Exceptions from DrawContent handlers are traced and swallowed, so a failing handler does
        /// not stop children or the border from being drawn.
        /// </summary>
        protected virtual void internalDrawContent(PaintArgs e)
        {
            try
            {
                if (DrawContent != null)
                    DrawContent(this, e);
            }
            catch (System.Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Inhalte (AKA Children), die vor (über) dem Symbol gezeichnet sind. Nicht zu verwechseln mit Parent/Child Zeichnung.
        /// </summary>
        protected virtual void internalDrawContentAbove(PaintArgs e)
        {
        }

        /// <summary>
        /// Empty in this class; containers draw their children here, between the content and the
        /// content above.
        /// </summary>
        protected virtual void internalDrawChilds(PaintArgs e)
        {
        }

        /// <summary>
        /// Raises ErrorStateChanged only when errors exist now but did not before drawing, for
        /// example when a handler added errors during the paint; if the entry is missing, nothing
        /// is raised.
        /// </summary>
        protected virtual void internalEndDrawContent(PaintArgs e)
        {
            if (e.PaintComponentCallback != null)
                e.PaintComponentCallback(this, this.EstimatedPaintDuration, PaintComponentEvent.End);
            object oHasErrors;
            if (e.State.Items.TryGetValue(this.Name + "_HasErrors", out oHasErrors))
            {
                var hasErrors = (bool)oHasErrors;
                if (((IErrorState)this).HasErrors() && !hasErrors)
                    this.RaiseErrorStateChanged();
            }
        }

        /// <summary>
        /// Draws the shadow as a stroke just outside the bordered shape, offset by the shadow
        /// width, with the shape itself excluded from the clip so the shadow shows only beside and
        /// behind it.
        /// </summary>
        protected virtual void internalDrawShadow(PaintArgs e)
        {
            if (this.IsShadowVisible == false)
                return;

            // Scales both pen widths for the signature scale; the matching AfterDrawBorder in the
            // finally block restores them.
            this.BeforeDrawBorder(e);
            var s = GraphicsStateHelper.SaveClip(e.Graphics);
            try
            {
                // The sign of the transform's vertical scale flips the vertical offset, so the
                // shadow lands on the same screen side whether the y-axis points up or down. With
                // shadow width 2 and a negative vertical scale, the offset is (2, -2).
                int shifX = Math.Sign(e.Graphics.Transform.Elements[3]);

                // A missing or fully transparent border adds no width, so the shadow then starts
                // directly at the location edge.
                var borderWith = (this.m_borderStyle == null) ? 0.0F : this.m_borderStyle.Width;
                if (this.m_borderStyle == null || this.m_borderStyle.Color.A == 0)
                    borderWith = 0;

                var loc = this.ScaledLocation;
                if (loc == null)
                    return;

                // The border width was already signature scaled in BeforeDrawBorder, matching the
                // scaled location, so it is used as is for inflating.

                var outerShRect = loc.Inflate(borderWith);

                // Shifts the bordered outline by the shadow width, then shrinks it by half that
                // width; with a centred pen the outer edge of the stroke then coincides with the
                // shifted outline.
                TraceHelper.Assert(this.m_shadowPen.Alignment == PenAlignment.Center , false);
                var shadowRect = outerShRect.Translate(this.m_shadowPen.Width, this.m_shadowPen.Width * shifX);
                var shadowHalf = shadowRect.Inflate(-this.m_shadowPen.Width / 2);

                // With a saved clip, the current clip is the location-limited one from
                // BeginViewport, so it is replaced by the saved outer clip minus the shape; this
                // lets the shadow extend beyond the component's own clip.
                if (this.m_WcGraphicsState.SavedClip?.Clip != null)
                {
                    e.Graphics.ResetClip();
                    e.Graphics.ExcludeClip(outerShRect.ToRgn( ((IHasDrawingFactory)e.Graphics).DrawingFactory ) );
                    e.Graphics.IntersectClip(this.m_WcGraphicsState.SavedClip.Clip);
                }
                else
                {
                    e.Graphics.ExcludeClip(outerShRect.ToRgn( ((IHasDrawingFactory)e.Graphics).DrawingFactory ) );
                }

                ParallelogramFExtensions.Draw(e.Graphics, shadowHalf, this.m_shadowPen);

            }
            finally
            {
                // The clip is restored before the pen widths, in reverse order of how they were
                // changed.
                GraphicsStateHelper.RestoreClip(e.Graphics, s);
                this.AfterDrawBorder(e);
            }
        }

        /// <summary>
        /// Saves the border width and then the shadow width on the stack, and multiplies both by
        /// the signature scale adaption when it is not 1. For example, border 1 and shadow 2 with
        /// factor 1.5 become 1.5 and 3 until AfterDrawBorder.
        /// </summary>
        protected virtual void BeforeDrawBorder(PaintArgs e)
        {

            // Nothing is saved or scaled for a missing or transparent border, and AfterDrawBorder
            // makes the same check, so the push and pop calls stay balanced as long as the border
            // does not change in between.
            if (this.m_borderStyle == null || this.m_borderStyle.Color.A == 0)
                return;
            if (this.m_previousBorderWiths == null)
            {
                this.m_previousBorderWiths = new Stack<float>();
            }
            this.m_previousBorderWiths.Push(this.m_borderStyle.Width);
            if (this.m_shadowPen != null)
                this.m_previousBorderWiths.Push(m_shadowPen.Width);

            float ssa = WindowlessComponentHelper.GetSignatureScaleAdaption(this);
            if (ssa != 1F)
            {
                this.TrySetPenWidth(this.m_borderStyle, this.m_borderStyle.Width * ssa);
                if (this.m_shadowPen != null)
                    this.TrySetPenWidth(this.m_shadowPen, this.m_shadowPen.Width * ssa);
            }
        }

        /// <summary>
        /// Pops in reverse order of the pushes, shadow width first when a shadow pen exists, then
        /// the border width. A width is only written back when it differs.
        /// </summary>
        protected virtual void AfterDrawBorder(PaintArgs e)
        {
            if (this.m_borderStyle == null || this.m_borderStyle.Color.A == 0)
                return;
            if (this.m_previousBorderWiths == null)
            {
                // Reached when AfterDrawBorder runs without a preceding BeforeDrawBorder for a
                // visible border.
                throw new InvalidOperationException("AfterDrawBorder ohne BeforeDrawBorder");
            }

            if (this.m_shadowPen != null)
            {
                var uPrev = this.m_previousBorderWiths.Pop();
                if (uPrev != this.m_shadowPen.Width)
                    this.TrySetPenWidth(this.m_shadowPen, uPrev);
            }

            var uOldWidth = this.m_previousBorderWiths.Pop();
            if (uOldWidth != this.m_borderStyle.Width)
                this.TrySetPenWidth(this.m_borderStyle, uOldWidth);

            // The stack is discarded when empty, so the next BeforeDrawBorder creates a fresh one.
            if (this.m_previousBorderWiths.Count == 0)
            {
                this.m_previousBorderWiths = null;
            }
        }

        /// <summary>
        /// Draws the border around the scaled location using the temporarily scaled pen width.
        /// </summary>
        protected virtual void internalDrawBorder(PaintArgs e)
        {
            if (this.m_borderStyle == null)
                return;
            if (this.m_borderStyle.Color.A == 0)
                return;

            this.BeforeDrawBorder(e);
            try
            {
                var loc = this.ScaledLocation;
                if (loc == null)
                    return;

                TraceHelper.Assert(this.m_borderStyle.Alignment == PenAlignment.Center, false);
                // Inflating by half the pen width puts the centred stroke entirely outside the
                // location; a width of 2 inflates by 1, so the stroke covers the band from the
                // edge to 2 units out.
                var outerRect = loc.Inflate(this.m_borderStyle.Width / 2); 
                ParallelogramFExtensions.Draw(e.Graphics, outerRect, m_borderStyle);
            }
            finally
            {
                this.AfterDrawBorder(e);
            }
        }

        /// <summary>
        /// Fills the scaled location with the fill brush; a missing brush or a fully transparent
        /// SolidBrush draws nothing.
        /// </summary>
        protected virtual void internalDrawFill(PaintArgs e)
        {
           
            if (this.m_fillStyle == null)
                return;
            SolidBrush sb = this.m_fillStyle as SolidBrush;
            if (sb != null)
                if (sb.Color.A == 0)
                    return;
            var loc = this.ScaledLocation;
            if (loc == null)
                return;

            SmoothingMode oldSm = e.Graphics.SmoothingMode;
            if (this.m_borderStyle != null)
                if (this.m_borderStyle.Color.A > 0)
                {
                    // Under a visible border, the fill grows by one device unit expressed in world
                    // units, taken from the larger of the two axis scales so the gap below the
                    // border closes; with a scale of 4 on both axes it grows by 0.25.
                    float fScale = Math.Min(1 / e.Graphics.Transform.Elements[0], 1 / e.Graphics.Transform.Elements[3]);
                    loc = loc.Inflate(fScale);
                }
            // Axis-aligned shapes go through the pixel-oriented rectangle fill; other
            // parallelograms let the brush prepare for the bounds first, and that preparation is
            // undone when the scope is disposed.
            if (loc.IsRectangle())
            {
                PixGraphics.FillRectangle(e.Graphics, this.m_fillStyle, loc.Bounds);
            }
            else
            {
                using (var bruPrep = new PrepareBrushInplaceScope( this.m_fillStyle ))
                {
                    bruPrep.PrepareForDrawing( e.Graphics , loc.Bounds );
                    ParallelogramFExtensions.Fill(e.Graphics, loc, bruPrep.Brush );
                }
            }

            // The smoothing mode is restored only when it changed during the fill.
            if (e.Graphics.SmoothingMode != oldSm)
                e.Graphics.SmoothingMode = oldSm;
        }

        /// <summary>
        /// Draws fill, content, children and border without clipping to the location, without the
        /// state hooks, the content above or partial-paint checks, and without the layout step that
        /// Draw performs.
        /// </summary>
        public virtual void DrawElementUnscaled(PaintArgs e)
        {
            if (Visible == false || this.Deleted == true) return;

            if (IsInvisible(e)) return;
            if (e.IsOutputInterrupted()) return;

            if (IsDrawing())
            {
                var stack = new System.Diagnostics.StackTrace();
                string msg = string.Format("Reentranter Call von WindowlessComponent.Draw ({0})\r\nStack:\r\n{1}", Caption, stack.ToString());
                WindowlessComponentTrace.TraceError(msg);
                return;
            }
            BeginDraw(e);
            try
            {
                internalBeginDraw(e);
                try
                {
                    internalBeginDrawContent(e);
                    try
                    {
                        internalDrawContent(e);
                        internalDrawChilds(e);
                    }
                    finally
                    {
                        internalEndDrawContent(e);
                    }
                }
                finally
                {
                    internalEndDraw(e);
                }
            }
            finally
            {
                EndDraw(e);
            }
        }



        /// <summary>
        /// Walks up the Parent chain toward target, prepending each parent's child-specific
        /// transform. Point in this component's coordinates then pass through the innermost
        /// transform first. With a child transform translating by (5,0) and an outer scale of 2,
        /// the point (1,1) maps to (12,2). It returns identity at the target and null when the
        /// chain ends without reaching it.
        /// </summary>
        public virtual BriveVik.Drawing.Drawing2D.Matrix GetCompositeTransform( WindowlessComponent target )
        {
            if( target == this )
                return new Matrix();
            if( Parent == null )
                return null;
            Matrix result = Parent.GetCompositeTransform( target );         
            Matrix ct = Parent.GetChildSpecificTransform( this );
            // An identity child transform is skipped, and a null result from the parent stays
            // null.
            if( result != null && ! ct.IsIdentity )
            {
                result.Multiply( ct, MatrixOrder.Prepend );
            }
            return result;
        }

        /// <summary>
        /// Composite transform from this component's coordinates up to the top of the chain (target
        /// null); it is null when no transform can be built, for example without a parent.
        /// </summary>
        public BriveVik.Drawing.Drawing2D.Matrix CompositeTransform
        {
            get
            {
                return this.GetCompositeTransform(null);
            }
        }
        /// <summary>
        /// The inverse maps root coordinates back into this component's coordinates; a null
        /// composite gives a null inverse.
        /// </summary>
        public BriveVik.Drawing.Drawing2D.Matrix InverseCompositeTransform
        {
            [DebuggerStepThrough]
            get
            {
                var m = this.CompositeTransform;
                if (m != null)
                    return m.Inverted();
                else
                    return null;
            }
        }
        /// <summary>
        /// Maps Location, which is given in parent coordinates, to root coordinates; without a
        /// parent, identity is returned.
        /// </summary>
        public BriveVik.Drawing.Drawing2D.Matrix OuterCompositeTransform
        {
            get
            {
                if (this.Parent == null)
                    return new Matrix();
                return this.Parent.CompositeTransform;
            }
        }
        public BriveVik.Drawing.Drawing2D.Matrix OuterInverseCompositeTransform
        {
            get
            {
                if (this.Parent == null)
                    return new Matrix();
                return this.Parent.InverseCompositeTransform;
            }
        }

        /// <summary>
        /// Draws selection feedback when this component is part of the selection context, then
        /// calls the hook for its role: selection target, selected child of the target, or
        /// container through which the selection is reached.
        /// </summary>
        public void DrawSelection( PaintArgs e )
        {
            if (Visible == false || this.Deleted == true) return;

            if( IsInvisible( e ) ) return;
            IWindowlessHost theControl = this.Control;

            if( theControl == null || theControl.SelectionTarget == null )
                return;
            // A container takes part when the selection target lies inside it, is its parent, or
            // is the container itself; any other component takes part only when its parent is the
            // selection target.
            WindowlessContainer thisWC = this as WindowlessContainer;
            if( thisWC != null )
            {
                if( !theControl.SelectionTarget.IsChildOf( thisWC ) )
                {
                    if( Parent != theControl.SelectionTarget )
                    {
                        if( this != theControl.SelectionTarget )
                        {
                            return;
                        }
                    }
                }
            }
            else
                if( Parent != theControl.SelectionTarget )
                    return;

            // Among the direct children of the target, only selected components draw selection
            // feedback.
            if( Parent == theControl.SelectionTarget )
            {
                if( !Selected )
                {
                    return;
                }
            }

            // Shares the reentrancy guard with Draw, so selection drawing during a draw of the
            // same component is logged and skipped.
            if( this.IsDrawing() )
            {
                var stack = new System.Diagnostics.StackTrace();
                string msg = string.Format("Reentranter Call von WindowlessComponent.DrawSelection ({0})\nStack:\n{1}", Caption, stack.ToString());
                WindowlessComponentTrace.TraceError(msg);
                return;
            }
            this.BeginDraw(e);
            try
            {
                BeginViewport( e );
                try
                {
                    if (this == theControl.SelectionTarget)
                    {
                        this.internalDrawSelectionTarget(e);
                    }
                    // A child of the target draws its own selection marks; any other participant
                    // passes the call on to its children.
                    if( Parent == theControl.SelectionTarget )
                    {
                        this.internalDrawSelection( e );
                    }
                    else
                    {
                        this.internalDrawChildsSelection( e );
                    }
                }
                catch( Exception ex )
                {
                    TraceHelper.TraceError( ex, true );
                    TraceHelper.TraceCallStack( ex );
                }
                finally
                {
                    EndViewport( e );
                }
            }
            finally
            {
                EndDraw( e );
            }
        }

        protected virtual void internalDrawSelection( PaintArgs e )
        {
        }

        protected virtual void internalDrawSelectionTarget( PaintArgs e )
        {
        }

        protected virtual void internalDrawChildsSelection( PaintArgs e )
        {
        }

        /// <summary>
        /// The transform is reset and the location transformed by the saved matrix, so the outline
        /// is drawn in device coordinates with the pen unscaled: the highlight keeps its width at
        /// any zoom.
        /// </summary>
        protected virtual void internalDrawHighlighted( IGraphics g )
        {
            BriveVik.Drawing.IGraphicsStateEx s = GraphicsStateHelper.SaveTransform(g, true);
            try
            {
                g.ResetTransform();
                var p = this.ScaledLocation;
                if (p != null)
                    ParallelogramFExtensions.Draw(g, p.Transform(s.Matrix), this.Control is IInteractiveWindowlessHost ? (this.Control as IInteractiveWindowlessHost).HighlightPen : Pens.Red);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, s);
            }

        }

        /// <summary>
        /// Draws the highlight of this component without painting its ancestors, re-entering each
        /// ancestor's viewport and child setup so the clip and transforms match a normal paint.
        /// </summary>
        public void DrawHighlightedNonrecursive(PaintArgs pa)
        {
            if (Visible == false || this.Deleted == true) return;

            bool b = true;
            // ParentStack has the outermost ancestor on top, so the loop enters containers from
            // the root inward and pushes them onto m, which later unwinds them innermost first.
            var l = ParentStack;
            Stack<WindowlessContainer> m = new Stack<WindowlessContainer>();
            BriveVik.Drawing.Drawing2D.GraphicsState s = pa.Graphics.Save(); // old style, keine Beachtung Custom States
            try
            {
                while (l.Count > 0)
                {
                    WindowlessContainer o = l.Pop();
                    o.BeginDraw(pa);
                    o.BeginViewport(pa);
                    o.BeforeDrawChilds(pa);
                    m.Push(o);
                    // One hidden ancestor is enough to suppress the highlight, while the viewports
                    // are still set up and torn down symmetrically.
                    b &= o.Visible;
                }
                if (b)
                {
                    try
                    {
                        // Failures while drawing the highlight are ignored, so the ancestor
                        // teardown below still runs.
                        this.internalDrawHighlighted(pa.Graphics);
                    }
                    catch (Exception)
                    {

                    }
                }
                while (m.Count > 0)
                {
                    var o = m.Pop();
                    o.AfterDrawChilds(pa);
                    o.EndDraw(pa);
                    o.EndViewport(pa);
                }
            }
            finally
            {
                // Restoring the saved graphics state resets any transform or clip the ancestors
                // left behind.
                pa.Graphics.Restore(s);
            }
        }

        /// <summary>
        /// Asks the paint args whether to continue or break; without a callback the paint simply
        /// continues.
        /// </summary>
        protected PaintPartialResults PaintPartial(PaintArgs e)
        {
            if (e.PaintPartialFunc != null)
                return e.PaintPartialFunc(e);
            return PaintPartialResults.Continue;
        }

        /// <summary>
        /// Components that may interrupt a paint after their own output override this to return
        /// true; Draw checks it after drawing.
        /// </summary>
        protected virtual bool ShouldPerformPaintPartial()
        {
            return false;
        }

        /// <summary>
        /// Before asking to break, a pending resume of this component is activated so that output
        /// resumes here instead of being suppressed.
        /// </summary>
        protected PaintPartialResults PerformPaintPartial(PaintArgs e, bool autoActivatePaint)
        {
            if (autoActivatePaint)
                this.ActivateBrokenPaintThereafter(e);
            var result = PerformPaintPartial(e);
            return result;
        }

        /// <summary>
        /// Consults the break callback at most once per PartialPaintEventInterval, measured with
        /// the tick counter. With the last event at 1000 and an interval of 200, a tick count of
        /// 1150 continues without asking and 1250 asks. A negative difference, for example after
        /// the counter wrapped, also asks.
        /// </summary>
        protected virtual PaintPartialResults PerformPaintPartial(PaintArgs e)
        {
            PartialPaintSupport pps = e.PartialPaintSupport;
            if (pps == null)
                return PaintPartialResults.Continue;
            TraceHelper.Assert(e.DrawAction == DrawAction.DrawNormal
                , "PartialPaint sollte niemals beim Drucken oder Grafikexport verwendet werden und wird hier auch ignoriert."
                , false);
            // Partial painting only applies to normal screen drawing; other actions continue even
            // when the assertion fires.
            if (e.DrawAction != DrawAction.DrawNormal)
                return PaintPartialResults.Continue;

            // Once interrupted, later components report Break without asking; in continued mode
            // they report Continue.
            if (pps.InterruptedPaintMode == InterruptedPaintModes.Interrupted)
                return PaintPartialResults.Break;
            if (pps.InterruptedPaintMode == InterruptedPaintModes.Continued)
                return PaintPartialResults.Continue;
            int tickCount = Environment.TickCount;
            int delta = tickCount - pps.LastPartialPaintEvent;
            if (delta >= 0 && delta < pps.PartialPaintEventInterval)
                return PaintPartialResults.Continue;
            pps.LastPartialPaintEvent = tickCount;
            var result = this.PaintPartial(e);
            // A break records this component as the resume point, without private data, and
            // suspends graphics output so the rest of the pass draws nothing.
            if (result == PaintPartialResults.Break)
            {
                pps.InterruptedPaintMode = InterruptedPaintModes.Interrupted;
                pps.InterruptedPaintState = new InterruptedPaintState(this, null);
                if (e.Graphics != null) // printing context does not have graphics context here
                    e.Graphics.SuspendOutput();
            }
            return result;
        }

        /// <summary>
        /// Lets a component that broke the paint attach its own progress data to the recorded
        /// resume point, so it can pick up there later.
        /// </summary>
        protected void SetBrokenPaintData(PaintArgs e, object privateData)
        {
            PartialPaintSupport pps = e.PartialPaintSupport;
            if (pps == null)
                return;
            TraceHelper.Assert(pps.InterruptedPaintMode == InterruptedPaintModes.Interrupted, false);
            pps.InterruptedPaintState = new InterruptedPaintState(this, privateData);

        }

        /// <summary>
        /// Returns the private data only while resuming and only to the component recorded as the
        /// break point; with autoActivatePaint the paint then switches back to normal output.
        /// </summary>
        protected object GetBrokenPaintData(PaintArgs e, bool autoActivatePaint)
        {
            PartialPaintSupport pps = e.PartialPaintSupport;
            if (pps == null || pps.InterruptedPaintMode != InterruptedPaintModes.Continued)
                return null;
            if (pps.InterruptedPaintState == null || (object)pps.InterruptedPaintState.BreakAt != (object)this)
                return null;
            if (autoActivatePaint)
                this.ActivateBrokenPaint(e);
            return pps.InterruptedPaintState.PrivateData;
        }

        /// <summary>
        /// Activates a pending resume for this component; the data is expected to be null here
        /// because the plain Draw path does not attach private data.
        /// </summary>
        private void ActivateBrokenPaintThereafter(PaintArgs e)
        {
            var privData = this.GetBrokenPaintData(e, true);
            BriveVik.Common.Logging.TraceHelper.Assert(privData == null, false);
        }

        /// <summary>
        /// Switches the interrupted pass back to normal output, restarts the interval timing and
        /// resumes the output suspended at the break.
        /// </summary>
        private void ActivateBrokenPaint(PaintArgs e)
        {
            PartialPaintSupport pps = e.PartialPaintSupport;
            if (pps == null)
                return;
            TraceHelper.Assert(pps.InterruptedPaintMode == InterruptedPaintModes.Continued, false);
            pps.InterruptedPaintMode = InterruptedPaintModes.Default; // noch aktiv
            pps.LastPartialPaintEvent = Environment.TickCount;
            TraceHelper.Assert(e.Graphics == null || e.Graphics.IsOutputSuspended(), false);
            if (e.Graphics != null)
                e.Graphics.ResumeOutput();
        }

        /// <summary>
        /// Fill and border are drawn only when there is no partial-paint support or its mode is
        /// Default; both Continued and Interrupted suppress them.
        /// </summary>
        private bool DoGraphicsOutput(PaintArgs e)
        {
            PartialPaintSupport pps = e.PartialPaintSupport;
            if (pps == null)
                return true;
            if (pps.InterruptedPaintMode == InterruptedPaintModes.Default)
                return true;
            if (pps.InterruptedPaintMode == InterruptedPaintModes.Continued)
                return false;
            return false;
        }

        /// <summary>
        /// Decides whether Draw can skip this component. Default mode skips nothing, Interrupted
        /// skips everything, and in Continued mode only the path to the break point is drawn.
        /// </summary>
        protected bool CanSkipGraphicsOutput(PaintArgs e, bool autoActivatePaint)
        {
            PartialPaintSupport pps = e.PartialPaintSupport;
            if (pps == null)
                return false;
            switch (pps.InterruptedPaintMode)
            {
            case InterruptedPaintModes.Default:
                {
                    return false;
                }
            case InterruptedPaintModes.Interrupted:
                {
                    return true;
                }
            default:
                {
                    TraceHelper.Assert(pps.InterruptedPaintMode == InterruptedPaintModes.Continued, false);
                    WindowlessComponent breakAt = (pps.InterruptedPaintState == null) ? null : pps.InterruptedPaintState.BreakAt;
                    TraceHelper.Assert(breakAt != null, false);
                    if (breakAt == null)
                        return true;
                    // The break point without private data resumes normal output but still skips
                    // itself, since its own drawing finished before the break; with private data
                    // it draws again and resumes from that data.
                    if (breakAt == this) // hierauf müssen wir antworten, nachdem vorrangig die Kinder gezeichnet wurden.
                    {
                        if (pps.InterruptedPaintState.PrivateData == null)
                        {
                            if (autoActivatePaint)
                                this.ActivateBrokenPaintThereafter(e);
                            return true;
                        }
                        else
                            return false;
                    }
                    // Any other component is skipped unless it is a container holding the break
                    // point, so the paint descends only along that path.
                    WindowlessContainer wc = this as WindowlessContainer;
                    bool isChildOf = wc == null || !IsChildOf(breakAt, wc);
                    return isChildOf;
                }
            }
        }

        public event InvalidateEventHandlerF Invalidated;

        /// <summary>
        /// Raises the local event and forwards the invalidated area to the host; the parallelogram
        /// is passed through as given, in root coordinates when called from Invalidate.
        /// </summary>
        protected void RaiseInvalidated(ParallelogramF par)
        {
            if( Invalidated != null )
                Invalidated( this, new InvalidateEventArgsF( par ) );
            var whes = Control as IWindowlessHostEventSink;
            if (whes != null)
                whes.RaiseComponentChangedEvent(this, new LtWindowlessComponentInvalidatedArgs(par));
        }

        public void Invalidate( BriveVik.Drawing.RectangleF frt )
        {
            this.Invalidate( new ParallelogramF( frt ) );
        }

        /// <summary>
        /// Converts an area from this component's coordinates to root coordinates and marks it
        /// dirty on the host. The call does nothing during initialisation, without an interactive
        /// host, after disposal, when the component is not effectively visible, or when no
        /// composite transform exists.
        /// </summary>
        public void Invalidate( ParallelogramF p )
        {
            if( Initializing || Control == null || ( ! ( Control is IInteractiveWindowlessHost ) ) || p == null || IsDisposed || !EffectiveVisible)
                return;

            var m = this.CompositeTransform;
            if (m == null)
                return;

            p = p.Transform( CompositeTransform );
            ( Control as IInteractiveWindowlessHost ).SetDirty( p );
            this.RaiseInvalidated( p );
        }

        /// <summary>
        /// Width 0 stands for a one-unit hairline, so it is converted into parent coordinates
        /// through the parent's inverse transform; with a parent scale of 4, a hairline counts as
        /// 0.25. Without parent or host it counts as 0.
        /// </summary>
        protected virtual float GetRealPenWidth(Pen p)
        {
            if (p == null)
                return 0;
            if (p.Width != 0)
                return p.Width;
            if (this.Parent == null || this.Control == null)
                return 0;
            var mt = this.Parent.InverseCompositeTransform;
            return mt.TransformSize(1.0F);                
        }

        /// <summary>
        /// Invalidates the area including border and shadow, expressed in parent coordinates; it
        /// therefore calls the parent's parallelogram overload, which applies the parent's
        /// transform.
        /// </summary>
        public virtual void Invalidate()
        {
            if( Parent == null || Initializing || IsDisposed || Location == null || Parent.EffectiveVisible == false)
                return;
            ParallelogramF r = null;
            try
            {
                // A failure computing the area is reported and leaves r null, so nothing is
                // invalidated.
                r = this.BruttoScaledLocation;                
            }
            catch( Exception ex )
            {
                TraceHelper.TraceAndReportError( ex, true , true );
            }
            TraceHelper.Assert( r != null && r.IsValid(), false  );
            if (r != null)
                Parent.Invalidate( r );
        }
        #region PerformLayout
        public event EventHandler PerformingLayout;

        /// <summary>
        /// Raises PerformingLayout and reports that no layout change occurred; overrides return
        /// true when they changed the layout.
        /// </summary>
        protected virtual bool OnPerformLayout()
        {
            // Im Normalfall nichts tun.
            if( PerformingLayout != null )
                PerformingLayout( this, EventArgs.Empty );
            return false;
        }

        /// <summary>
        /// Forwards the request to the host, which handles layout for the whole tree; without a
        /// host it does nothing.
        /// </summary>
        public void InvalidateLayout()
        {
            IWindowlessHost host = this.Control;
            if (host == null)
                return;
            host.InvalidateLayout();
        }

        /// <summary>
        /// Deleted components do not lay out; exceptions from the layout code are reported and give
        /// false.
        /// </summary>
        public bool PerformLayout()
        {
            if (this.Deleted)
                return false;
            var result=false;
            try
            {
                result=this.OnPerformLayout();
            }
            catch (System.Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true , true);
            }
            return result;
        }

        /// <summary>
        /// The base class has no errors; overrides yield the current error items, and HasErrors
        /// only checks whether any exist.
        /// </summary>
        protected virtual IEnumerable<ErrorStateItem> InternalGetErrors()
        {
            yield break;
        }

        bool IErrorState.HasErrors()
        {
            return !this.InternalGetErrors().IsEmpty();
        }
        IEnumerable<ErrorStateItem> BriveVik.Common.ComponentModel.IErrorState.GetErrors()
        {
            return InternalGetErrors();
        }

        /// <summary>
        /// Reported as an error change through the regular change event.
        /// </summary>
        private void RaiseErrorStateChanged()
        {
            RaiseChanged(BriveVik.Common.ComponentModel.ChangeCategory.Error);
        }

        #endregion
        /// <summary>
        /// Highlighting is stored on the host. A single highlight clears all others first, while
        /// multiselect adds to them; setting an unchanged state returns early without repainting.
        /// </summary>
        public virtual void Highlight(bool value, bool multiselect)
        {
            var theControl = this.Control as IInteractiveWindowlessHost;
            if (theControl == null)
                return;
            if (theControl.HighlightedObjects.Contains(this) == value)
                return;
            if (value && !multiselect)
                theControl.ResetHighlighting();
            if (value)
                theControl.HighlightedObjects.Add(this);
            else
                theControl.HighlightedObjects.Remove(this);
            theControl.Invalidate();
        }

        public virtual bool Highlighted
        {
            get
            {
                return this.Control as IInteractiveWindowlessHost != null && (this.Control as IInteractiveWindowlessHost).HighlightedObjects.Contains(this);
            }
        }

        /// <summary>
        /// The mode is read from the registry on first use, 0 if missing, and cached for the whole
        /// process; setting it updates both the cache and the registry.
        /// </summary>
        public static PolygonHandlerMode CurrentPolygonHandlerMode
        {
            get
            {
                if (!m_CurrentPolygonHandlerMode.HasValue)
                    m_CurrentPolygonHandlerMode = (PolygonHandlerMode)Common.Registry.Registry.Default.ReadValue("Settings", "PolygonHandlerMode", 0);
                return m_CurrentPolygonHandlerMode.Value;
            }
            set
            {
                m_CurrentPolygonHandlerMode = value;
                Common.Registry.Registry.Default.WriteValue("Settings", "PolygonHandlerMode", (int)value);
            }
        }

        /// <summary>
        /// Mode Contains: a component matches when the mask contains its whole shape. A null mask
        /// matches everything, and a component without a shape falls back to the pivot test.
        /// </summary>
        public static bool ContainsPolygonHandler(BriveVik.Geometry.PolyPolygonF mask, IGetInPolygonContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (mask == null)
                return true;
            var shape = context.GetShape();
            if (shape == null)
                return DefaultGetInPolygonHandler(mask, context);
            return mask.Contains(shape);
        }


        /// <summary>
        /// Mode Touches: a component matches when its shape touches the mask, with the same null
        /// handling as ContainsPolygonHandler.
        /// </summary>
        public static bool TouchesPolygonHandler(BriveVik.Geometry.PolyPolygonF mask, IGetInPolygonContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (mask == null)
                return true;
            var shape = context.GetShape();
            if (shape == null)
                return DefaultGetInPolygonHandler(mask, context);
            return mask.Touches(shape);
        }

        /// <summary>
        /// Default mode: a component matches when its pivot, possibly outside its shape, lies in
        /// the mask; an empty pivot never matches.
        /// </summary>
        public static bool DefaultGetInPolygonHandler(BriveVik.Geometry.PolyPolygonF mask, IGetInPolygonContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (mask == null)
                return true;
            var pt = context.GetPivot(false);
            return !(pt.IsEmpty) && mask.Contains(pt);
        }


        /// <summary>
        /// Like the default handler, but asks for a pivot inside the shape.
        /// </summary>
        public static bool InnerPointGetInPolygonHandler(BriveVik.Geometry.PolyPolygonF mask, IGetInPolygonContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (mask == null)
                return true;
            var pt = context.GetPivot(true);
            return !(pt.IsEmpty) && mask.Contains(pt);
        }        

        /// <summary>
        /// Resolves the handler for the current mode on every call, so a mode change applies to
        /// later hit tests at once.
        /// </summary>
        public static bool CurrentPolygonHandler(BriveVik.Geometry.PolyPolygonF mask, IGetInPolygonContext context)
        {
            var d = WindowlessComponent.GetCurrentPolygonHandlerDelegate();
            if (d == null)
                throw new InvalidOperationException();

            return d(mask, context);
        }


        /// <summary>
        /// Area that reacts to clicks: the scaled location grown by the full border width, not
        /// half, when the border is visible.
        /// </summary>
        public virtual BriveVik.Drawing.Drawing2D.ParallelogramF SensitveLocation
        {
            [DebuggerStepThrough]
            get
            {
                var b = this.IsBorderVisible ? this.Border.Width : 0;
                if (b == 0)
                    return this.ScaledLocation;
                else
                    return (this.ScaledLocation == null) ? null : this.ScaledLocation.Inflate(b);
            }
        }

        /// <summary>
        /// Unknown mode values fall back to the pivot test.
        /// </summary>
        public static GetInPolygonHandler GetCurrentPolygonHandlerDelegate()
        {
            switch (CurrentPolygonHandlerMode)
            {
            case PolygonHandlerMode.Touches:
                return TouchesPolygonHandler;
            case PolygonHandlerMode.Contains:
                return ContainsPolygonHandler;
            default:
                return DefaultGetInPolygonHandler;
            }

        }

        /// <summary>
        /// Default minimum width of the clickable area; HitTest converts it to pixels and enlarges
        /// narrower shapes to it.
        /// </summary>
        private static readonly BriveVik.Common.Graphics.Metric.MetricFloat _defaultMinimumSensitiveLocationWidth
            = new BriveVik.Common.Graphics.Metric.MetricFloat(1.5F, MetricUnit.Millimeter);
        public static BriveVik.Common.Graphics.Metric.MetricFloat DefaultMinimumSensitiveLocationWidth
        {
            [DebuggerStepThrough]
            get { return _defaultMinimumSensitiveLocationWidth; }
        }

        protected virtual BriveVik.Common.Graphics.Metric.MetricFloat GetMinimumSensitiveLocationWidth()
        {
            return DefaultMinimumSensitiveLocationWidth;
        }

        /// <summary>
        /// Converts the minimum width to device pixels through the host's output resolution.
        /// </summary>
        protected float MinimumSensitiveLocationPixelWidth
        {
            get
            {
                var minWidth = this.GetMinimumSensitiveLocationWidth();
                // A width given in pixels (e.g. map objects) is already the pixel width.
                if (minWidth.GetCurrentUnit() == MetricUnit.Pixel)
                    return minWidth.ToScalar(MetricUnit.Pixel);
                // 1.5 mm are about 0.059 inch, which gives about 5.7 pixels at 96 dpi.
                var mmWidth = minWidth.ToScalar(MetricUnit.Inch);
                var drs = this.Control?.GetOutputResolution().Width ?? 96F;

                // Example: 1.5 mm at a resolution of 96 dpi. The width in inches times the
                // resolution gives the pixel width; with no host, 96 is assumed.
                var mmPixelWidth = mmWidth * drs;
                return mmPixelWidth;
            }
        }

        /// <summary>
        /// Minimum width in parent coordinates, converted through the parent's inverse transform.
        /// </summary>
        protected float MinimumSensitiveLocationWorldWidth
        {
            get
            {
                var wWidth = this.OuterInverseCompositeTransform.TransformSize(this.MinimumSensitiveLocationPixelWidth);
                return wWidth;
            }
        }

        /// <summary>
        /// When true, every hit test reports a hit regardless of the point.
        /// </summary>
        public virtual bool HitsOutsiteLocation
        {
            [DebuggerStepThrough]
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Tests the point from args against the sensitive location in this component's
        /// coordinates. The args are moved into component coordinates first and are always moved
        /// back before returning.
        /// </summary>
        public virtual bool HitTest(HitTestArgs args)
        {
            if (args == null)
                throw new System.ArgumentNullException("201403131628: args == null");
            // Components excluded by the args are rejected before any transformation, so no
            // Retransform is needed there.
            if (args.IgnoreWindowlessComponent(this))
                return false;
            if (this.HitsOutsiteLocation == true)
                return true;
            args.Transform(this, TransformMethod.ToComponent);
            PointF p = args.Point;
            var sl = SensitveLocation;
            if (sl == null)
            {
                args.Retransform();
                return false;
            }
            // wir verschieben den p soweit, dass er im Nullpunkt liegt, wenn große Koordinaten drin sind, das vermeidet signifikanzverlust.
            if (Math.Abs(p.X) > 10000 || Math.Abs(p.Y) > 10000)
            {
                sl = sl.Translate(-p.X, -p.Y);
                p = PointF.Empty;
            }
            // The minimum width applies only when the args carry a default size. A shape narrower
            // than the minimum is stretched along that axis; a width of 2 with a minimum of 6 is
            // scaled by 3, while zero-width shapes such as lines stay unchanged.
            var fMinWidth = 0.0F;
            if (args.DefaultSizeValid)
                fMinWidth = args.DefaultSize.Width * this.MinimumSensitiveLocationPixelWidth;
            // Größe der Sensitive Location erzwingem. Maßstab und Rahmen sind verrechnet.
            if (sl.Width < fMinWidth && sl.Width != 0)
                sl = sl.Normalized.Scale(fMinWidth / sl.Width, 1);
            if (sl.Height < fMinWidth && sl.Height != 0)
                sl = sl.Normalized.Scale( 1, fMinWidth / sl.Height);
            try
            {
                return sl.Contains(p);
            }
            finally
            {
                args.Retransform();
            }
        }

        /// <summary>
        /// Region test used for rubber-band selection. Hidden, deleted or force-hidden components
        /// never match, and the decision is left to the handler with a context for this component;
        /// the accuracy argument is not used here.
        /// </summary>
        public virtual bool HitTest(GetInPolygonHandler handler , PolyPolygonF poly ,  HitTestAccuracy accuracy)
        {
            if (!m_bVisible || m_deleted)
                return false;
            if (this.ForceHide())
                return false;
            if (this.HitsOutsiteLocation == true)
                return true;            
            return handler(poly, new DefaultGetInPolygonContext(this));
        }

        /// <summary>
        /// Shape used for region hit tests: the four corners of the unscaled location.
        /// </summary>
        protected virtual PolyPolygonF GetHitTestShape()
        {
            return new PolygonF(this.Location.Corners);
        }

        protected virtual PointF GetHitTestRepresentativePoint()
        {
            var loc = this.Location;
            if (loc != null)
                return loc.Pivot;
            return PointF.Empty;
        }

        /// <summary>
        /// Gives polygon handlers access to the component's shape, pivot and transform, all
        /// computed on demand from the current location.
        /// </summary>
        public class DefaultGetInPolygonContext : IGetInPolygonContext
        {
            private WindowlessComponent m_wc;           
            public DefaultGetInPolygonContext(WindowlessComponent wc)
            {
                m_wc = wc;
            }

            /// <summary>
            /// Throws when the component has no location, because the corners are read without a
            /// null check.
            /// </summary>
            public PolyPolygonF GetShape() { return new PolygonF(m_wc.Location.Corners); }

            /// <summary>
            /// The forceInShape flag is ignored here, so the inner-point handler and the default
            /// handler test the same pivot.
            /// </summary>
            public PointF GetPivot(bool forceInShape) 
            {
                if (m_wc.Location != null)
                    return m_wc.Location.Pivot;
                else
                    return PointF.Empty;
            }

            public Matrix GetCompositeTransform() { return m_wc.CompositeTransform; }
        }

        public delegate bool GetInPolygonHandler(PolyPolygonF mask, IGetInPolygonContext context);
        public interface IGetInPolygonContext
        {
            PolyPolygonF GetShape();
            PointF GetPivot(bool forceInShape);
            Matrix GetCompositeTransform();
        }
        /// <summary>
        /// Uses the mode chosen in CurrentPolygonHandlerMode.
        /// </summary>
        public bool HitTest(PolyPolygonF poly ,  HitTestAccuracy accuracy)
        {
            return this.HitTest(new GetInPolygonHandler(CurrentPolygonHandler), poly, accuracy);
        }

        /// <summary>
        /// Turns the parallelogram into a one-polygon shape and tests it in the current mode.
        /// </summary>
        public bool HitTest(BriveVik.Drawing.Drawing2D.ParallelogramF par , HitTestAccuracy accuracy)
        {
            PolyPolygonF poly=new PolygonF(par.Corners);
            return this.HitTest(poly, accuracy);
        }



        /// <summary>
        /// Data export for drag and drop and the clipboard is delegated to DataObjectHelper; the
        /// autoConvert overloads ignore the flag.
        /// </summary>
        object IDataObject.GetData( Type format )
        {
            object result = DataObjectHelper.GetData( this, format );            
            return result;
        }

        object IDataObject.GetData( string format)
        {
            object result = DataObjectHelper.GetData( this, format );
            return result;
        }

        object IDataObject.GetData( string format, bool autoConvert)
        {
            object result = (this as IDataObject).GetData( format);
            return result;
        }

        bool IDataObject.GetDataPresent( Type format )
        {
            bool b = DataObjectHelper.GetDataPresent( this, format );
            return b;
        }

        bool IDataObject.GetDataPresent( string format )
        {
            return DataObjectHelper.GetDataPresent( this, format );
        }

        bool IDataObject.GetDataPresent( string format, bool autoConvert)
        {
            return (this as IDataObject).GetDataPresent( format);
        }

        string[] IDataObject.GetFormats()
        {
            return DataObjectHelper.GetFormats( this );
        }

        string[] IDataObject.GetFormats( bool autoConvert)
        {
            return (this as IDataObject).GetFormats();
        }

        /// <summary>
        /// Writing data into the component through IDataObject is not supported; each SetData
        /// overload throws.
        /// </summary>
        void IDataObject.SetData( object data )
        {
            throw new System.Exception( "The method or operation is not implemented." );
        }

        void IDataObject.SetData( Type format, object data )
        {
            throw new System.Exception( "The method or operation is not implemented." );
        }

        void IDataObject.SetData( string format, object data )
        {
            throw new System.Exception( "The method or operation is not implemented." );
        }

        void IDataObject.SetData( string format, bool autoConvert, object data )
        {
            throw new System.Exception( "The method or operation is not implemented." );
        }

        /// <summary>
        /// Description offered to editing tools; the base class returns the caption.
        /// </summary>
        protected virtual string GetObjectDescription()
        {
            return Caption;
        }

        string IEditingMetaDescription.ObjectDescription
        {
            get
            {
                return this.GetObjectDescription();
            }
        }

        protected virtual string GetObjectEditHints()
        {
            return null;
        }

        string IEditingMetaDescription.EditHints
        {
            get
            {
                return this.GetObjectEditHints();
            }
        }

        /// <summary>
        /// Nesting counter: while it is above zero, invalidation, location events, visibility
        /// notifications and selection events are suppressed.
        /// </summary>
        public virtual void BeginInit()
        {
            m_Init++;
        }

        /// <summary>
        /// An unbalanced EndInit triggers the assertion, and the counter is clamped back to zero.
        /// </summary>
        public virtual void EndInit()
        {
            m_Init--;
            TraceHelper.Assert( m_Init >= 0, false );
            if( m_Init < 0 )
                m_Init = 0;
        }

        protected int m_Init = 0;
        protected bool Initializing
        {
            [DebuggerStepThrough]
            get
            {
                return m_Init > 0;
            }
        }

        public event EventHandler LocationChanged;

        /// <summary>
        /// Suppressed while initialising, so building a component does not raise events for the
        /// intermediate locations.
        /// </summary>
        protected void FireLocationChanged()
        {

            if( LocationChanged != null && !Initializing )
                LocationChanged( this, EventArgs.Empty );
        }

        public event EventHandler MeasurementScaleChanged;

        public virtual void FireMeasurementScaleChanged()
        {
            if( MeasurementScaleChanged != null && !Initializing )
                MeasurementScaleChanged( this, EventArgs.Empty );
        }

        /// <summary>
        /// Called by the Location setter after a change from one non-null location to another, with
        /// the old and new values.
        /// </summary>
        protected virtual void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {

        }
        /// <summary>
        /// Called instead of OnResize when the location is set for the first time.
        /// </summary>
        protected virtual void OnLocationInitialize(ParallelogramF sizeNew)
        {

        }

        /// <summary>
        /// Formats a message with caption, type and the offending size, reports it and throws; a
        /// null location throws ArgumentNullException first.
        /// </summary>
        private void ThrowInvalidParallelogramFException(ParallelogramF proposedLocation)
        {
            if ( proposedLocation== null)
                throw new ArgumentNullException( "proposedLocation" );
            var n = (Caption == null ? "<unbenannt>" : Caption);
            var msg = string.Format("Es wurde versucht, für das Element '{0}' vom Typ '{1}' eine ungültige Größe ({2}x{3}) zu setzen.",
                n, this.GetType().Name, proposedLocation.Width, proposedLocation.Height);
            var ex = new BriveVik.Drawing.Drawing2D.InvalidParallelogramFException(msg);
            TraceHelper.TraceAndReportError(ex, true, true);
            throw ex;
        }

        protected void ThrowIfSettingNullLocation(ParallelogramF newLocation)
        {
            if ( newLocation== null)
                throw new System.ArgumentNullException(WindowlessComponent_Resources.LocationDarfNichtNullSein );
        }

        /// <summary>
        /// Rejects invalid parallelograms and normalizes the value in place, so the caller's
        /// instance is changed. With a parent, negative sizes throw and a zero width or height is
        /// only traced as a warning.
        /// </summary>
        protected void ThrowIfSettingInvalidLocation(ParallelogramF value)
        {
            if (value != null && (!value.IsValid()))
            {
                ThrowInvalidParallelogramFException(value);
            }
            if (value.IsNormalized == false)
                value.Normalize();
            if ((Parent != null) && (value == null))
                throw new System.ArgumentNullException("value");
            if ((Parent != null))
            {
                if (value.Width < 0 || value.Height < 0)
                {
                    ThrowInvalidParallelogramFException(value);
                }
            }
            if ((Parent != null))
            {
                if (value.Width == 0 || value.Height == 0)
                    WindowlessComponentTrace.TraceWarning("Leere Location gesetzt");
            }
        }

        protected virtual void WarnIfHasInvalidTransformation()
        {
        }

        /// <summary>
        /// Location in parent coordinates. The getter rebuilds the value from the saved root
        /// location when the component got a parent after RootLocation was set; the setter
        /// validates, notifies and repaints.
        /// </summary>
        [BriveVik.Common.Attributes.PropertyChangeActionNameRes("Fmt_VerschiebenVon_0_" )]
        public virtual ParallelogramF Location
        {
            get
            {
                // Only the saved root location can fill a missing location, and only once a parent
                // exists to convert it.
                if (this.m_Location == null)
                {
                    if (this.m_parent != null)
                    {
                        if (this.m_SavedRootLocation != null)
                            this.RootLocation = this.m_SavedRootLocation;
                    }
                }
                return this.m_Location;
            }
            // The change is announced before the field is written, with the Initialize flag on a
            // first assignment. The old area is invalidated before the swap and the new one after
            // it, and the location and measurement-scale events follow last.
            set
            {
                var oldLocation = m_Location;
                if (Object.Equals(oldLocation, value) == true)
                    return;

                ThrowIfSettingNullLocation(value);
                ThrowIfSettingInvalidLocation(value);
                PropertyChangeFlags pcf = 0;
                if (oldLocation == null)
                    pcf |= PropertyChangeFlags.Initialize;
                RaisePropertyChanged("Location", oldLocation, value, pcf);

                if (oldLocation != null)
                    Invalidate();
                m_Location = value;
                if (oldLocation != null)
                    OnResize(oldLocation, m_Location);
                else
                    OnLocationInitialize(m_Location);
                this.WarnIfHasInvalidTransformation();
                Invalidate();
                FireLocationChanged();
                FireMeasurementScaleChanged();
            }
        }
        /// <summary>
        /// Used as the Condition of the Anchor attribute; it returns 1 in this class.
        /// </summary>
        protected virtual int AllowUserEditAnchor
        {
            get
            {
                return 1;
            }
        }
        private Anchor m_anchor;
        [BriveVik.Common.PropertyGrid.CategoryResAttribute("Verhalten")]
        [BriveVik.Common.PropertyGrid.LTPropertyResAttribute("Anker", Condition = "AllowUserEditAnchor")]
        [System.ComponentModel.Editor(typeof(BriveVik.WindowlessComponents.TypeEditor.AnchorEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(BriveVik.WindowlessComponents.TypeConverter.AnchorConverter))]
        public Anchor Anchor
        {
            get
            {
                return this.m_anchor;
            }
            // Equal values return early; otherwise the change is reported with old and new anchor.
            set
            {
                if (value == this.Anchor)
                    return;
                Anchor anchorOld = this.m_anchor;
                this.m_anchor = value;
                this.RaisePropertyChanged("Anchor", anchorOld, this.m_anchor);
            }
        }


        /// <summary>
        /// Above zero while AdaptLocation assigns a corrected location, so code reacting to the
        /// change can tell automatic resizing from user edits.
        /// </summary>
        protected int AutomaticResizing;

        /// <summary>
        /// Fixed keeps the position of par but the size of the current location, AutoIsotrop lets
        /// the current location decide through IsotropicFitEnlarge, and every other mode returns
        /// par unchanged.
        /// </summary>
        static ParallelogramF GetCorrectedLocation(ParallelogramF par, ParallelogramF currentLocation, SizeMode sizeMode)
        {
            if (sizeMode == SizeMode.Fixed)
            {
                var r = par.CloneTyped();
                r.Width = currentLocation.Width;
                r.Height = currentLocation.Height;
                return r;
            }
            else if (sizeMode == SizeMode.AutoIsotrop)
            {
                return currentLocation.IsotropicFitEnlarge(par);
            }
            else
                return par;
        }
        /// <summary>
        /// Applies the size mode using the unscaled Location as reference.
        /// </summary>
        public virtual ParallelogramF GetCorrectedLocation(ParallelogramF par)
        {
            var r = GetCorrectedLocation(par, Location, this.SizeMode);
            return r;
        }

        /// <summary>
        /// Same correction, using the scaled location as reference.
        /// </summary>
        public virtual ParallelogramF GetCorrectedScaledLocation(ParallelogramF par)
        {
            var r = GetCorrectedLocation(par, ScaledLocation, this.SizeMode);
            return r;
        }

        /// <summary>
        /// Brings Location in line with the size mode. Only changes beyond the tolerance are
        /// applied, and the corrected shape is repositioned so the anchored side stays in place.
        /// </summary>
        protected virtual void AdaptLocation()
        {
            if ( Location == null)
                return;

            ParallelogramF slipTo;

            slipTo = GetCorrectedLocation(Location);
            // The tolerance scales with the shape; for a 200x100 location it is 0.2 units.
            float fEpsilon = Math.Max(slipTo.Width, slipTo.Height) * UpdateLocationTolerance;
            if (Location.Equals(slipTo, fEpsilon))
                return;
            
            slipTo = Location.PreserveAnchor(slipTo, this.Anchor, OuterCompositeTransform);

            // Change events are suspended and the counter raised during the assignment, and both
            // are undone in finally even when the setter throws.
            SuspendChangedEvent();
            AutomaticResizing++;
            try
            {
                this.Location = slipTo;
            }
            finally
            {
                AutomaticResizing--;
                ResumeChangedEvent();
            }
        }

        /// <summary>
        /// Area available for content; the base class uses the whole location.
        /// </summary>
        public virtual ParallelogramF UsableArea
        {
            get
            {
                return Location;
            }
        }
        /// <summary>
        /// Visible area; in this class it equals the location, and setting it throws
        /// NotSupportedException.
        /// </summary>
        public virtual ParallelogramF Viewport
        {
            get
            {
                return Location;
            }
            set
            {
                throw new NotSupportedException("Der Viewport kann nur für WindowlessZoomableContainer gesetzt werden");
            }
        }
        /// <summary>
        /// Location in root coordinates. Without a parent or location, the last value set here is
        /// returned; with a parent, the location is converted through the parent's composite
        /// transform.
        /// </summary>
        public virtual ParallelogramF RootLocation
        {
            get
            {
                if (this.Parent == null || this.Location == null)
                    return m_SavedRootLocation;
                return this.Location.Transform(this.OuterCompositeTransform);
            }
            // The value is always kept, so a component without a parent can receive a root
            // location and convert it once attached.
            set
            {
                m_SavedRootLocation = value;
                if (this.Parent != null)
                    this.Location = m_SavedRootLocation.Transform(this.OuterInverseCompositeTransform);
            }
        }

        private BriveVik.Drawing.Drawing2D.ParallelogramF m_SavedRootLocation;



        /// <summary>
        /// Hilfsmethode legt das Skalierungsverhalten bei Veränderung der Signaturskalierung fest.
        /// </summary>
        protected virtual bool SignatureScaleAdaptionAffectsLocation()
        {
            return false;
        }

        /// <summary>
        /// Public access to the protected rule for whether signature scaling changes the location.
        /// </summary>
        public bool GetScaleAdaptionAffectsLocation()
        {
            return this.SignatureScaleAdaptionAffectsLocation();
        }

        /// <summary>
        /// Returns Location unchanged when signature scaling does not affect the location;
        /// otherwise it scales the given parallelogram by the adaption factor.
        /// </summary>
        private ParallelogramF ScaleParallelogram(ParallelogramF p)
        {
            if (!this.SignatureScaleAdaptionAffectsLocation())
                return this.Location;
            float ssa = WindowlessComponentHelper.GetSignatureScaleAdaption(this);
            return p.Scale(ssa);
        }

        protected virtual ParallelogramF InternalGetScaledLocation()
        {
            var result = this.ScaleParallelogram(this.Location);
            return result;
        }

        /// <summary>
        /// Inverse of the scaling above: it divides by the adaption factor, so setting
        /// ScaledLocation stores the unscaled value in Location.
        /// </summary>
        private ParallelogramF UnscaleParallelogram(ParallelogramF p)
        {
            var result = p;
            if (result != null && this.SignatureScaleAdaptionAffectsLocation())
            {
                float ssa = 1F / WindowlessComponentHelper.GetSignatureScaleAdaption(this);
                result = result.Scale(ssa);
            }
            return result;
        }

        protected virtual void InternalSetScaledLocation(ParallelogramF p)
        {
            this.Location = this.UnscaleParallelogram(p);
        }

        /// <summary>
        /// Location after signature scaling; drawing, mouse handling and invalidation use this
        /// value.
        /// </summary>
        public ParallelogramF ScaledLocation
        {
            get
            {
                return this.InternalGetScaledLocation();
            }
            set
            {
                this.InternalSetScaledLocation(value);
            }
        }

        /// <summary>
        /// Grows the location by the real border and shadow widths. With border 1 and shadow 2, a
        /// 10x10 location becomes 16x16; without visible strokes a clone is returned, so callers
        /// may change the result.
        /// </summary>
        private ParallelogramF TuBruttoLocation(ParallelogramF location)
        {
            if (location == null)
                return null;
            float sw = 0F;
            if (this.IsBorderVisible)
            {
                sw += GetRealPenWidth(m_borderStyle);
            }
            if (this.IsShadowVisible)
            {
                sw += GetRealPenWidth(m_shadowPen);
            }
            if (sw > 0)
                location = location.Normalized.Inflate(sw);
            else
                location = (ParallelogramF)location.Clone();
            return location;
        }

        /// <summary>
        /// Reverse of TuBruttoLocation. A shape too small to hold twice the stroke width on each
        /// axis throws; for example, with a total stroke of 3, a width below 6 throws.
        /// </summary>
        private ParallelogramF FromBruttoLocation(ParallelogramF location)
        {
            float sw = 0F;
            if (this.IsBorderVisible)
            {
                sw += GetRealPenWidth(m_borderStyle);
            }
            if (this.IsShadowVisible)
            {
                sw += GetRealPenWidth(m_shadowPen);
            }
            var result = location.Normalized;
            if (2 * sw > result.Width || 2 * sw > result.Height)
                throw new InvalidParallelogramFException("Parallelogram zu klein.");
            if (sw != 0)
                result = result.Inflate(-sw).Normalized;
            return result;
        }

        [System.ComponentModel.Description("Location inkl. Rahmen und Schatten")]
        public virtual BriveVik.Drawing.Drawing2D.ParallelogramF BruttoLocation
        {
            get
            {
                return this.TuBruttoLocation(this.Location);
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                this.Location = this.FromBruttoLocation(value);
            }
        }
        [System.ComponentModel.Description("ScaledLocation inkl. Rahmen und Schatten")]
        public virtual BriveVik.Drawing.Drawing2D.ParallelogramF BruttoScaledLocation
        {
            get
            {
                return this.TuBruttoLocation(this.ScaledLocation);
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                this.ScaledLocation = this.FromBruttoLocation(value);
            }
        }
        [System.ComponentModel.Description("Minimale erlaubte Größe der Brutto-Location, damit genügend Platz für Rahmen und Schatten ist. Wenn eine BruttoLocation mit weniger Platz angegeben sird, wird eine Exception geworfen.")]
        public virtual BriveVik.Drawing.SizeF BruttoLocationMinimumSize
        {
            get
            {
                float sw = 0F;
                // The small factor keeps the reported minimum just above the strict limit in
                // FromBruttoLocation; a total stroke of 3 reports 6.0006.
                float fU = 1.0001F;
                if (this.IsBorderVisible)
                {
                    sw += this.GetRealPenWidth(m_borderStyle);
                }
                if (this.IsShadowVisible)
                {
                    sw += this.GetRealPenWidth(m_shadowPen);
                }
                
                sw *= fU;
                return new SizeF(2*sw, 2*sw);
            }
        }


        /// <summary>
        /// Adds this component to the result when a simple hit test succeeds; selection queries
        /// also require InternalQueryShouldSelect.
        /// </summary>
        public virtual void GetAt( GetAtEventArgs e )
        {
            if (this.HitTest(new HitTestArgs(HitTestAccuracy.Simple, e)))
            {
                InternalGetAtAdd(e);
            }
        }

        protected virtual void InternalGetAtAdd(GetAtEventArgs e)
        {
            if (e.MessageType == MessageTypes.Select && !InternalQueryShouldSelect(e))
                return;
            e.Objects.Add(this);
        }



        /// <summary>
        /// Routes a host message to the matching handler, casting the args to the type that message
        /// carries. Hidden or deleted components ignore all messages, and Paint and Gesture_Notify
        /// are accepted without action.
        /// </summary>
        public virtual void DispatchMessage( MessageTypes msgType, WindowlessComponentEventArgs e )
        {
            if( m_bVisible == false || m_deleted == true )
                return;

            switch( msgType )
            {
            case MessageTypes.Mouse_Move:
                this.InternalProcessMouseMove( ( MouseEventArgsF ) e );
                break;

            case MessageTypes.Mouse_Leave:
                this.InternalProcessMouseLeave( e );
                break;

            case MessageTypes.Mouse_Down:
                this.InternalProcessMouseDown( ( MouseEventArgsF ) e );
                break;

            case MessageTypes.Mouse_Up:
                this.InternalProcessMouseUp( ( MouseEventArgsF ) e );
                break;

            case MessageTypes.Select:
                this.InternalProcessMouseSelect( ( MouseEventArgsF ) e );
                break;

            case MessageTypes.Mouse_Click:
                this.InternalProcessMouseClick( ( MouseEventArgsF ) e );
                break;

            case MessageTypes.Mouse_DoubleClick:
                this.InternalProcessMouseDblClick( ( MouseEventArgsF ) e );
                break;

            case MessageTypes.Mouse_Hover:
                this.InternalProcessMouseHover( ( MouseEventArgsF ) e );
                break;

            case MessageTypes.DragDrop:
                InternalProcessDragDrop( ( DragEventArgsF ) e );
                break;

            case MessageTypes.DragOver:
                InternalProcessDragOver( ( DragEventArgsF ) e );
                break;

            case MessageTypes.GiveFeedback:
                InternalProcessGiveFeedback( ( GiveFeedbackEventArgsF ) e );
                break;

            case MessageTypes.QueryContinueDrag:
                InternalProcessQueryContinueDrag( ( QueryContinueDragEventArgsF ) e );
                break;

            case MessageTypes.KeyDown:
                InternalProcessKeyDown( ( KeyEventArgsF ) e );
                break;

            case MessageTypes.KeyUp:
                InternalProcessKeyUp( ( KeyEventArgsF ) e );
                break;

            case MessageTypes.KeyPress:
                InternalProcessKeyPress( ( KeyPressEventArgsF ) e );
                break;

            case MessageTypes.GotFocus:
                InternalProcessGotFocus( e );
                break;

            case MessageTypes.LostFocus:
                InternalProcessLostFocus( e );
                break;

            case MessageTypes.TooltipRequested:
                this.InternalProcessTooltipRequested( ( TooltipEventArgsF ) e );
                break;

            case MessageTypes.LinkRequested:
                this.InternalProcessLinkRequested( ( LinkEventArgsF ) e );
                break;

            case MessageTypes.Update_Cursor:
                {
                    InternalProcessUpdateCursor((MouseEventArgsF)e);
                }
                break;
            case MessageTypes.Paint:
            case MessageTypes.Gesture_Notify:
                break;
            }
        }

        /// <summary>
        /// Raises MouseEnter and MouseMove while the point is inside the scaled location or this
        /// component holds the mouse capture. Leaving, or a move already handled, raises MouseLeave
        /// once, tracked through mouseWasOver.
        /// </summary>
        private void InternalProcessMouseMove(MouseEventArgsF e)
        {
            if (e.Handled == false)
                if (this.ScaledLocation.Contains(e.Point) || (this.Control is IInteractiveWindowlessHost && (this.Control as IInteractiveWindowlessHost).CapturedComponent == this))
                {
                    if (this.mouseWasOver == false)
                    {
                        this.mouseWasOver = true;
                        this.FireMouseEnter(e);
                    }
                    this.FireMouseMove(e);
                    return;
                }
            if (this.mouseWasOver == true)
            {
                this.mouseWasOver = false;
                this.FireMouseLeave(e);
            }
        }

        /// <summary>
        /// Hover uses the same area and capture rule as mouse move.
        /// </summary>
        private void InternalProcessMouseHover(MouseEventArgsF e)
        {
            if (e.Handled == false)
                if (this.ScaledLocation.Contains(e.Point) || (this.Control is IInteractiveWindowlessHost && (this.Control as IInteractiveWindowlessHost).CapturedComponent == this))
                {
                    this.FireMouseHover(e);
                }
        }

        /// <summary>
        /// Raises MouseLeave only when the pointer was previously over the component, so the
        /// message can arrive repeatedly without duplicate events.
        /// </summary>
        private void InternalProcessMouseLeave(WindowlessComponentEventArgs e)
        {
            if (this.mouseWasOver == true)
            {
                this.mouseWasOver = false;
                this.FireMouseLeave(e);
            }
        }


        /// <summary>
        /// A handled mouse down captures the mouse for this component unless another component
        /// already holds the capture, so moves outside the area still arrive here.
        /// </summary>
        private void InternalProcessMouseDown(MouseEventArgsF e)
        {
            if (e.Handled == false)
                if (this.SensitveLocation.Contains(e.Point))
                {
                    this.FireMouseDown(e);
                    if (e.Handled == true && (this.Control is IInteractiveWindowlessHost && (this.Control as IInteractiveWindowlessHost).CapturedComponent == null))
                    {
                        (this.Control as IInteractiveWindowlessHost).CapturedComponent = this;
                    }
                }

        }

        /// <summary>
        /// A mouse up inside the area releases a capture held by this component and marks the
        /// message handled.
        /// </summary>
        private void InternalProcessMouseUp(MouseEventArgsF e)
        {
            if (e.Handled == false)
                if (this.SensitveLocation.Contains(e.Point))
                {
                    this.FireMouseUp(e);
                    if (this.Control is IInteractiveWindowlessHost && (this.Control as IInteractiveWindowlessHost).CapturedComponent == this)
                    {
                        (this.Control as IInteractiveWindowlessHost).CapturedComponent = null;
                        e.Handled = true;
                    }
                }
        }

        private void InternalProcessUpdateCursor(MouseEventArgsF e)
        {
            if (e.Handled == false)
                if (this.SensitveLocation.Contains(e.Point))
                {
                    this.FireUpdateCursor(e);
                }
        }

        /// <summary>
        /// The base rule selects when the component can be selected and the mouse hit it.
        /// </summary>
        protected virtual bool InternalMouseShouldSelect(MouseEventArgsF e, bool MouseHit)
        {

            if (true == (CanSelect & MouseHit))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selection for region queries only depends on CanSelect.
        /// </summary>
        protected virtual bool InternalQueryShouldSelect (GetAtEventArgs e)
        {
            if (CanSelect)
                return true;
            return false;
        }

        /// <summary>
        /// Handles a left click not yet caught. With Ctrl, only children of the current selection
        /// target are affected, and a locked target restricts selection to that target's children.
        /// Ctrl on a selected component deselects it; otherwise it is selected, adding to the
        /// selection when Ctrl is held.
        /// </summary>
        protected virtual bool InternalMouseSelect(MouseEventArgsF e, bool MouseHit)
        {
            if( e.Button == MouseButtons.Left && e.Catched == false)
            {
                if( this.InternalMouseShouldSelect( e, MouseHit ) )
                {
                    IWindowlessHost host = Control;
                    if (host == null)
                        return false;

                    if (host.SelectedObjects.Count >= 0 )
                    {
                        if( Control.SelectionTarget != this.Parent )
                        {
                            // ModifierKeys must equal Control exactly, so Ctrl combined with Shift
                            // or Alt counts as no Ctrl here.
                            if( System.Windows.Forms.Control.ModifierKeys == Keys.Control )
                                return false;
                        }
                    }
                    if( Control.LockSelectionTarget )
                    {
                        if( Control.SelectionTarget != this.Parent )
                        {
                            return false;
                        }
                    }
                    if( !Selected || System.Windows.Forms.Control.ModifierKeys != Keys.Control )
                    {
                        Select(System.Windows.Forms.Control.ModifierKeys == Keys.Control);
                        e.Handled = true;
                    }
                    else
                    {
                        this.UnSelect();
                    }
                    e.Handled=true;
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Focuses on a left click that hit the component, was not caught and happened among
        /// children of the current selection target; the result is always true.
        /// </summary>
        protected virtual bool InternalMouseFocus(MouseEventArgsF e, bool MouseHit)
        {
            if (CanFocus & MouseHit)
                if (e.Button == MouseButtons.Left)
                    if (e.Catched == false)
                        if (this.Control.SelectionTarget == this.Parent)
                        {
                            Focus();
                        }
            return true;
        }

        /// <summary>
        /// Uses the complex hit test, so selection honours the enlarged sensitive area; focus is
        /// handled before selection.
        /// </summary>
        private void InternalProcessMouseSelect(MouseEventArgsF e)
        {
            if (e.Handled == false)
            {
                bool bHoverActive = this.HitTest(new HitTestArgs(HitTestAccuracy.Komplex, e));
                this.InternalMouseFocus(e, bHoverActive);
                if (this.InternalMouseShouldSelect(e, bHoverActive))
                    this.InternalMouseSelect(e, bHoverActive);
            }
        }


        /// <summary>
        /// Click and double click use the sensitive location, which includes the border width.
        /// </summary>
        private void InternalProcessMouseClick(MouseEventArgsF e)
        {
            if (e.Handled == false)
                if (this.SensitveLocation.Contains(e.Point))
                {
                    this.FireClick(e);
                }
        }


        private void InternalProcessMouseDblClick(MouseEventArgsF e)
        {
            if (e.Handled == false)
                if (this.SensitveLocation.Contains(e.Point))
                {
                    this.FireDblClick(e);
                }
        }


        public event DragEventHandlerF DragDrop;

        /// <summary>
        /// Drop and drag-over use the simple hit test instead of the sensitive location.
        /// </summary>
        private void InternalProcessDragDrop(DragEventArgsF e)
        {
            if (this.HitTest( new HitTestArgs( HitTestAccuracy.Simple , e)))
            {
                FireDragDrop(e);
            }
        }

        public event DragEventHandlerF DragOver;

        private void InternalProcessDragOver(DragEventArgsF e)
        {
            if (this.HitTest(new HitTestArgs(HitTestAccuracy.Simple, e)))
            {
                FireDragOver(e);
            }
        }

        /// <summary>
        /// Feedback and continue-drag queries are forwarded without a hit test, since they concern
        /// the drag as a whole.
        /// </summary>
        private void InternalProcessGiveFeedback(GiveFeedbackEventArgsF e)
        {
            FireGiveFeedback(e);
        }

        private void InternalProcessQueryContinueDrag(QueryContinueDragEventArgsF e)
        {
            FireQueryContinueDrag(e);
        }

        // LostFocus und GotFocus nicht ausgewertet in HitTest, daher ggf. nicht wirklich auf eine Komponente bezogen.
        public event EventHandler LostFocus;

        private void InternalProcessLostFocus(WindowlessComponentEventArgs e)
        {
            if (this.LostFocus != null)
                LostFocus(this, e);
        }
        public event EventHandler GotFocus;

        private void InternalProcessGotFocus(WindowlessComponentEventArgs e)
        {
            if (this.GotFocus != null)
                this.GotFocus(this, e);
        }
        public event KeyEventHandlerF KeyDown;

        private void InternalProcessKeyDown(KeyEventArgsF e)
        {
            if (this.KeyDown != null)
                KeyDown(this, e);
        }

        public event KeyPressEventHandlerF KeyPress;

        private void InternalProcessKeyPress(KeyPressEventArgsF e)
        {
            if (this.KeyPress != null)
                KeyPress(this, e);
        }

        public event KeyEventHandlerF KeyUp;

        private void InternalProcessKeyUp(KeyEventArgsF e)
        {
            if (this.KeyUp != null)
                KeyUp(this, e);
        }

        public event TooltipEventHandlerF TooltipRequested;

        protected void InternalProcessTooltipRequested(TooltipEventArgsF e)
        {
            if (this.TooltipRequested != null)
                TooltipRequested(this, e);
        }

        public event LinkEventHandlerF LinkRequested;

        protected void InternalProcessLinkRequested(LinkEventArgsF e)
        {
            if (this.LinkRequested != null)
                LinkRequested(this, e);
        }

        public event MouseEventHandlerF MouseMove;

        /// <summary>
        /// Each Fire method below returns without invoking handlers when the args are already
        /// handled, so only the first component to claim an event sees it.
        /// </summary>
        private void FireMouseMove(MouseEventArgsF e)
        {
            if (e.Handled)
                return;
            if (this.MouseMove != null)
                MouseMove(this, e);
        }

        public event WindowlessComponentEventHandler MouseLeave;

        private void FireMouseLeave(WindowlessComponentEventArgs e)
        {
            WindowlessComponentTrace.TraceInformation("MouseLeave: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            if (this.MouseLeave != null)
                MouseLeave(this, e);
        }

        public event MouseEventHandlerF MouseEnter;

        protected void FireMouseEnter(MouseEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("MouseEnter: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            if (this.MouseEnter != null)
                MouseEnter(this, e);
        }

        public event MouseEventHandlerF MouseDown;

        protected void FireMouseDown(MouseEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation(string.Format("MouseDown: {0}: {1}: {2},{3}: {4}", this.Name, this.Caption, e.Point.X, e.Point.Y, e.Handled));
            if (e.Handled)
                return;
            if (this.MouseDown != null)
                MouseDown(this, e);
        }

        public event MouseEventHandlerF MouseUp;

        protected void FireMouseUp(MouseEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation(string.Format("MouseUp: {0}: {1}: {2},{3}: {4}", this.Name, this.Caption, e.Point.X, e.Point.Y, e.Handled));
            if (e.Handled)
                return;
            if (this.MouseUp != null)
                MouseUp(this, e);
        }
        public event MouseEventHandlerF Click;

        protected void FireClick(MouseEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("Click: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            if (this.Click != null)
                Click(this, e);
        }

        public event MouseEventHandlerF DblClick;

        protected void FireDblClick(MouseEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("DblClick: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            if (this.DblClick != null)
                DblClick(this, e);
        }


        public event MouseEventHandlerF MouseHover;

        private void FireMouseHover(MouseEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("MouseHover: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            if (this.MouseHover != null)
                MouseHover(this, e);
        }

        public event MouseEventHandlerF UpdateCursor;

        private void FireUpdateCursor(MouseEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("UpdateCursor: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            if (UpdateCursor != null)
                UpdateCursor(this, e);
        }

        /// <summary>
        /// A handled drop clears the drag-over highlighting on the host.
        /// </summary>
        protected void FireDragDrop(DragEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("DragDrop: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            if (this.DragDrop != null)
                DragDrop(this, e);
            if (e.Handled)
                if (this.Control != null && this.Control is IInteractiveWindowlessHost)
                    (this.Control as IInteractiveWindowlessHost).ResetHighlighting();
        }

        /// <summary>
        /// The drop effect is reset to None before the handlers run, so a component only accepts
        /// when its handler sets an effect; acceptance then highlights it alone.
        /// </summary>
        protected void FireDragOver(DragEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("DragOver: " + this.Name + ": " + this.Caption);
            if (e.Handled)
                return;
            e.DragEventArgs.Effect = DragDropEffects.None;
            if (this.DragOver != null)
                DragOver(this, e);
            if (e.Handled)
                if (e.DragEventArgs.Effect != DragDropEffects.None)
                    Highlight(true, false);
        }

        public event GiveFeedbackEventHandlerF GiveFeedback;

        protected void FireGiveFeedback(GiveFeedbackEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("GiveFeedback: " + this.Name + ": " + this.Caption);
            if (this.GiveFeedback != null)
                this.GiveFeedback(this, e);
        }

        public event QueryContinueDragEventHandlerF QueryContinueDrag;

        protected void FireQueryContinueDrag(QueryContinueDragEventArgsF e)
        {
            WindowlessComponentTrace.TraceInformation("QueryContinueDrag: " + this.Name + ": " + this.Caption);
            if (QueryContinueDrag != null)
                QueryContinueDrag(this, e);
        }

        /// <summary>
        /// wird aufgerufen, wenn eine Änderung am selektierten Zustand stattfindet.
        /// </summary>

        protected void FireSelectionStateChanged(SelectionStateChangedArgs args = null)
        {
            // The host is told before local handlers run, and both steps are suppressed while
            // initialising; the external change is raised in either case.
            if (!Initializing)
                this.Control.RaiseSelectionStateChangedEvent(args);
            if (this.SelectionStateChanged != null && !Initializing)
                this.SelectionStateChanged(this, new EventArgs());
            this.RaiseChangedExternal(ChangeCategory.Selection);
        }

        /// <summary>
        /// Removes this component from the host's selection. A component that was not selected
        /// raises nothing and returns false; otherwise the old area is repainted outside
        /// initialisation.
        /// </summary>
        public virtual bool UnSelect()
        {
            if( this.Control == null )
                return false;
            bool bResult = this.Control.SelectedObjects.Remove( this );
            if( bResult == false )
                return false;
            this.FireSelectionStateChanged(new SelectionStateChangedArgs() { AffectedComponent = this });

            IWindowlessHost whost = Control;
            if (this.Initializing == false && whost is IInteractiveWindowlessHost)           
                (whost as IInteractiveWindowlessHost).InvalidateExtra(this.RootLocation);
            return true;
        }

        /// <summary>
        /// Selektiert das Objekt und action die SelectionStateChanged-Behaviours.
        /// </summary>
        public virtual bool Select()
        {
            return this.Select(false);
        }

        /// <summary>
        /// Selektiert das Objekt und action die SelectionStateChanged-Behaviours.
        /// </summary>
        public virtual bool Select(bool multiselect)
        {
            // Hidden, deleted or unhosted components cannot be selected, and selecting the single
            // already selected component returns true at once.
            if (this.Visible == false || this.Deleted == true)
                return false;
            IWindowlessHost theControl = Control;
            if (theControl == null)
                return false;
            if (theControl.SelectedObjects.Count == 1 && theControl.SelectedObjects[0] == this)
            {
                return true;
            }
            // A single selection clears the rest first; multiselect is refused when it would mix
            // children of different parents.
            if (!multiselect)
                theControl.DeselectAll();
            else if (theControl.SelectionTarget != null && theControl.SelectionTarget != this.Parent)
            {
                return false;
            }
            // Focus follows selection except during initialisation, and the selection target
            // becomes this component's parent.
            if( this.Initializing == false )
                Focus();
            if( theControl.SelectionTarget != Parent )         
                theControl.SelectionTarget = Parent;     
            // The add is guarded because the host may refuse the new selection target.
            if( theControl.SelectionTarget == Parent )
            {
                theControl.SelectedObjects.Add( this );
                this.FireSelectionStateChanged(new SelectionStateChangedArgs() { AffectedComponent = this });
            }
            return true;
        }

        public event EventHandler SelectionStateChanged;

        /// <summary>
        /// Reads the host's selection list; false without a host.
        /// </summary>
        public bool Selected
        {
            get
            {
                if( Control == null )
                    return false;
                return Control.SelectedObjects.Contains( this );
            }
            // Selecting clears a selection that contains components of another parent and then
            // adds to the rest; clearing calls UnSelect.
            set
            {
                if( value )
                {
                    foreach( WindowlessComponent wc in Control.SelectedObjects )
                        if( wc.Parent != Parent )
                        {
                            Control.DeselectAll();
                            break;
                        }
                    Select( true );
                }
                else
                    UnSelect();
            }
        }

        /// <summary>
        /// Reads attributes first, then registers delayed readers for the elements. Location is
        /// kept until every element is read and then set, and a failing location is traced instead
        /// of aborting the load. The controllers get their defaults before their elements are read,
        /// so a missing element keeps the defaults.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var lect = new LTXmlReaderHelper(reader);
            this.Visible = lect.GetAttribute<bool>("Visible", true);
            this.Comment = lect.GetAttribute<string>("Comment", this.Comment);
            this.Anchor = lect.GetEnumValue<Anchor>("Anchor", this.Anchor);
            //Einlesen wird vor Location abgewickelt weil die Skalierungseigenschaften für Location und Rahmen/Schatten unabhängig sind.
            lect.ReadDelayed("Border", delegate(Pen p) { Border = p; });
            lect.ReadDelayed("Fill", delegate(BriveVik.Drawing.Brush b) { Fill = b; });
            lect.ReadDelayed("Shadow", delegate(Pen p) { Shadow = p; });

            if (CustomVisibilityController is IXmlSerializable)
                lect.AddCustomHandler("CustomVisibilityController", ( CustomVisibilityController as IXmlSerializable).ReadXml);
            if (CustomVisibilityController is ICustomControllerDefaults)
                (CustomVisibilityController as ICustomControllerDefaults).InitializeDefaults();

            if (CustomSignatureScalingController is IXmlSerializable)
                lect.AddCustomHandler("CustomSignatureScalingController", (CustomSignatureScalingController as IXmlSerializable).ReadXml);
            if (CustomSignatureScalingController is ICustomControllerDefaults)
                (CustomSignatureScalingController as ICustomControllerDefaults).InitializeDefaults();


            // Location stays null when the element is missing, and setting null throws inside the
            // try, so it is traced like an invalid location.
            ParallelogramF rLoc = null;
            lect.ReadDelayed("Location", delegate(ParallelogramF p) { rLoc = p; });
            lect.ReadElements(base.ReadXml);
            try
            {
                Location = rLoc;
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError("WindowlessComponent.ReadXml Invalid Location", ex, true);
            }
            // A DisplayRangeSettings element that deserialises to a visibility controller replaces
            // the one read before.
            var ctc = lect.Read<IXmlSerializable>("DisplayRangeSettings", null);
            if (ctc is ICustomVisibilityController)
                CustomVisibilityController = (ICustomVisibilityController)ctc;
        }

        /// <summary>
        /// Writes the visibility flag, comment, anchor and base data as attributes first, then
        /// location, appearance and controllers as elements; empty or null values are left out,
        /// except the location.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var lwr = new LTXmlWriterHelper(writer);
            lwr.WriteAttributeString("Visible", Visible, true, false);
            if (!String.IsNullOrEmpty(Comment))
                lwr.WriteAttributeString("Comment", Comment);
            lwr.WriteEnumValue<Anchor>("Anchor", this.Anchor);
            lwr.WriteBaseClass(base.WriteXml);
            TraceHelper.Assert(Location != null, "Schreiben einer leeren Location-Eigenschaft wird beim Einlesen zu Problemen führen.", false);
            lwr.Write("Location", Location);
            if (Border != null)
                lwr.Write("Border", Border);           
            if (this.Fill != null)
                lwr.Write("Fill", this.Fill);
            if (Shadow != null)
                lwr.Write("Shadow", this.Shadow);
            // The controller fields are written only when this component owns them, and without a
            // type attribute, since ReadXml reads them into existing instances.
            if (this.m_customVisibilityController is IXmlSerializable)
                lwr.Write("CustomVisibilityController", (IXmlSerializable)m_customVisibilityController, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true } );
            if (this.m_customSignatureScalingController is IXmlSerializable)
                lwr.Write("CustomSignatureScalingController", (IXmlSerializable)this.m_customSignatureScalingController, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }

        /// <summary>
        /// Zentimeter je Koordinateneinheit (1, wenn keine Layout-Metrik gilt); MeasurementUnits rechnet damit.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public float MeasurementScale
        {
            get { return this.GetCmPerCoord(); }
        }

        /// <summary>
        /// The base class allows free resizing; overrides return Fixed or AutoIsotrop to constrain
        /// GetCorrectedLocation.
        /// </summary>
        public virtual SizeMode SizeMode
        {
            [DebuggerStepThrough]
            get
            {
                return SizeMode.Free;
            }
        }

        public virtual MoveMode MoveMode
        {
            [DebuggerStepThrough]
            get
            {
                return MoveMode.Free;
            }
        }

        /// <summary>
        /// Free movement allows the whole viewport; any other mode returns an empty area.
        /// </summary>
        public virtual ParallelogramF GetMovableArea()
        {
            if (this.MoveMode != MoveMode.Free)
                return ParallelogramF.Empty;
            return this.Viewport;
        }

        public virtual bool HideSelection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Walks up from wc inclusively, so a container counts as a child of itself.
        /// </summary>
        public static bool IsChildOf(WindowlessComponent wc, WindowlessContainer findParent)
        {
            while (wc != null)
            {
                if (wc == findParent)
                    return true;
                wc = wc.Parent;
            }
            return false;
        }
        public bool IsChildOf(WindowlessContainer findParent)
        {
            return IsChildOf(this, findParent);
        }

        /// <summary>
        /// Runs after the Parent field changed. The location is reassigned to rerun validation and
        /// events, the connection counter switches between 0 and 1, and the pen widths are
        /// rescaled. OnConnected runs only after that rescaling.
        /// </summary>
        protected virtual void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            if (this.m_parent != null)
            {
                if (this.m_Location != null)
                    this.Location = this.m_Location;
            }

            TraceHelper.Assert(m_nComponentDisconnectedFromParent >= 0 && !(m_nComponentDisconnectedFromParent > 1), false);
            bool bConnected = false;
            if ((oldParent == null)&&(newParent!=null)) // connected zu new parent
            {
                // A connect without a previous disconnect is reported as already connected and
                // returns before any rescaling.
                if (this.m_nComponentDisconnectedFromParent <= 0)
                    return; // we're already connected, they don't tell 
                
                this.m_nComponentDisconnectedFromParent --;
                bConnected = true;
            }
            if ((oldParent != null)&&(newParent==null)) // disconnected from old parent
            {
                m_nComponentDisconnectedFromParent++;
                this.OnDisconnected(oldParent);


            }
            // Runs on every parent change that reaches this point, including moves from one parent
            // to another.
            this.ScalingAfterParentChange(oldParent, newParent);
            if (bConnected)
                this.OnConnected(newParent);
        }
        /// <summary>
        /// Builds the matrix that maps old parent coordinates through the root into new parent
        /// coordinates and rescales only when it is not identity; with an old parent scale of 2 and
        /// a new one of 1, a pen width of 1 becomes 2 and the stroke keeps its on-screen thickness.
        /// </summary>
        private void ScalingAfterParentChange(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            BriveVik.Drawing.Drawing2D.Matrix om = oldParent == null ? new Matrix() : oldParent.CompositeTransform;
            BriveVik.Drawing.Drawing2D.Matrix nm = newParent == null ? new Matrix() : newParent.InverseCompositeTransform;
            if (om == null || nm == null)
                return;

            BriveVik.Drawing.Drawing2D.Matrix t = om.Clone();
            t.Multiply(nm, BriveVik.Drawing.Drawing2D.MatrixOrder.Append);
            if (t.IsIdentity)
                return;

            this.OnRescaleAfterParentChange(t);
        }
        protected virtual void OnConnected(WindowlessContainer newParent)
        {
        }
        protected virtual void OnDisconnected(WindowlessContainer formerParent)
        {
        }
        /// <summary>
        /// Rescales the border and shadow widths with change events suspended. The getters return
        /// the stored pens, so the new width is written into the pens held by this component.
        /// </summary>
        protected virtual void OnRescaleAfterParentChange(Matrix rescaleMatrix)
        {
            this.SuspendChangedEvent();
            try
            {
                var p = this.Border;
                if (p != null)
                {
                    this.TrySetPenWidth(p , rescaleMatrix.TransformSize( p.Width ));
                    this.Border = p;
                }
                p = this.Shadow;
                if (p != null)
                {
                    this.TrySetPenWidth ( p , rescaleMatrix.TransformSize(p.Width) );
                    this.Shadow = p;
                }
            }
            finally
            {
                this.ResumeChangedEvent();
            }
        }

        [BriveVik.Common.Attributes.PropertyChangeActionName("Elternelement" , false )]
        public WindowlessContainer Parent
        {
            [DebuggerStepThrough]
            get
            {
                return this.m_parent;
            }
            // The field is assigned before notification, so handlers already see the new parent.
            // PreventParentChanged above zero suppresses both the callback and the event, and
            // exceptions from them are traced, not thrown.
            set
            {
                WindowlessContainer old = this.m_parent;
                this.m_parent = value;
                if (this.PreventParentChanged == 0)
                    try
                    {
                        this.OnParentChanged(old, this.m_parent);
                        this.RaisePropertyChanged("Parent", old, this.Parent);
                    }
                    catch (Exception ex)
                    {
                        BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
                    }
            }
        }
        IWindowlessContainer IWindowlessComponent.Parent
        {
            [DebuggerStepThrough]
            get
            {
                return this.Parent;
            }
            set
            {
                this.Parent = (WindowlessContainer) value;
            }
        }

        /// <summary>
        /// Ancestors from the direct parent to the top, with the outermost on top of the stack.
        /// </summary>
        public Stack<WindowlessContainer> ParentStack
        {
            get
            {
                Stack<WindowlessContainer> result = new Stack<WindowlessContainer>();
                WindowlessContainer p = Parent;
                while (p!=null)
                {
                    result.Push(p);
                    p = p.Parent;
                }                
                return result;
            }
        }

        /// <summary>
        /// The host comes from the parent chain, so a component without a parent has no host.
        /// </summary>
        public virtual IWindowlessHost Control
        {
            [DebuggerStepThrough]
            get
            {
                if (m_parent != null)
                    return m_parent.Control;
                return null;
            }
        }

        /// <summary>
        /// Requires the parent to have a host, because the root is read from it.
        /// </summary>
        public virtual WindowlessRoot Root
        {
            [DebuggerStepThrough]
            get
            {
                return m_parent == null ? null : m_parent.Control.Root;
            }
        }


        public virtual bool CanInsertInto(WindowlessContainer container)
        {
            return true;
        }

        /// <summary>
        /// Controllers are created only when a factory is registered and the component owns its
        /// controller.
        /// </summary>
        protected virtual void CreateCustomSignatureScalingController()
        {
            if (Factories.CustomSignatureScalingControllerFactory.Current == null || this.InheritCustomSignatureScalingController)
                return;
            this.CustomSignatureScalingController = Factories.CustomSignatureScalingControllerFactory.Current.Create(this);
        }

        /// <summary>
        /// Temporary components share their parent's controllers instead of owning one.
        /// </summary>
        public virtual bool InheritCustomSignatureScalingController
        {
            get
            {
                return (this is ITemporaryComponent);
            }
        }

        /// <summary>
        /// An inheriting component reads the controller from its parent and ignores assignments;
        /// the setter moves the Changed subscription from the old controller to the new one and
        /// repaints.
        /// </summary>
        public ICustomSignatureScalingController CustomSignatureScalingController
        {
            get
            {
                if (this.InheritCustomSignatureScalingController)
                {
                    return this.Parent == null ? null : this.Parent.CustomSignatureScalingController;
                }
                else
                    return this.m_customSignatureScalingController;
            }
            set
            {
                if (this.InheritCustomSignatureScalingController)
                    return;
                if (this.m_customSignatureScalingController != null)
                    this.m_customSignatureScalingController.Changed -= this.OnCustomSignatureScalingControllerChanged;
                this.m_customSignatureScalingController = value;
                if (this.m_customSignatureScalingController != null)
                    this.m_customSignatureScalingController.Changed += this.OnCustomSignatureScalingControllerChanged;
                Invalidate();
            }
        }
        /// <summary>
        /// A controller change repaints and forwards property changes as foreign changes of this
        /// component.
        /// </summary>
        private void OnCustomSignatureScalingControllerChanged(object sender, EventArgs e)
        {
            this.Invalidate();
            var pce = e as LTComponentPropertyChangedEventArgs;
            if (pce != null)
                this.RaiseForeignPropertyChanged(sender, pce.PropertyName, pce.OldValue, pce.NewValue);
        }

        protected virtual void CreateCustomVisibilityController()
        {
            if (Factories.CustomVisibilityControllerFactory.Current == null || this.InheritCustomVisibilityController)
                return;
            this.CustomVisibilityController = Factories.CustomVisibilityControllerFactory.Current.Create(this);
        }

        public virtual bool InheritCustomVisibilityController
        {
            get
            {
                return (this is ITemporaryComponent);
            }
        }

        /// <summary>
        /// Same inherit and subscribe rules as the scaling controller, with a property change
        /// raised for the replacement.
        /// </summary>
        public ICustomVisibilityController CustomVisibilityController
        {
            get
            {
                if (this.InheritCustomVisibilityController)
                {
                    return this.Parent == null ? null : this.Parent.CustomVisibilityController;
                }
                else
                    return this.m_customVisibilityController;
            }
            set
            {
                if (this.InheritCustomVisibilityController)
                    return;
                var old = this.m_customVisibilityController;
                if (this.m_customVisibilityController != null)
                    this.m_customVisibilityController.Changed -= this.OnCustomVisibilityControllerChanged;
                this.m_customVisibilityController = value;
                if (this.m_customVisibilityController != null)
                    this.m_customVisibilityController.Changed += this.OnCustomVisibilityControllerChanged;
                this.Invalidate();
                this.RaisePropertyChanged("CustomVisibilityController", old, value);
            }
        }
        /// <summary>
        /// Beyond repainting and forwarding, a visibility controller change is also reported as a
        /// visibility change.
        /// </summary>
        private void OnCustomVisibilityControllerChanged(object sender, EventArgs e)
        {
            this.Invalidate();
            var pce = e as LTComponentPropertyChangedEventArgs;
            if (pce != null)
                this.RaiseForeignPropertyChanged(sender, pce.PropertyName, pce.OldValue, pce.NewValue);
            this.RaiseChanged(ChangeCategory.VisibilityFlag);
        }
        private ICustomSignatureScalingController m_customSignatureScalingController;
        private ICustomVisibilityController m_customVisibilityController;
        /// <summary>
        /// While above zero, the Parent setter changes the field without calling OnParentChanged or
        /// raising an event.
        /// </summary>
        public int PreventParentChanged;
        protected WindowlessContainer m_parent;
        /// <summary>
        /// Disconnect counter kept by OnParentChanged; the assertion expects it to stay 0 or 1.
        /// </summary>
        protected int m_nComponentDisconnectedFromParent;

        /// <summary>
        /// Remembers whether the pointer was over the component, so enter and leave are raised once
        /// per crossing.
        /// </summary>
        private bool mouseWasOver;

        /// <summary>
        /// Reads the field directly, so an inheriting component is not hidden through its parent's
        /// visibility controller here.
        /// </summary>
        protected virtual bool ForceHide()
        {
            return m_customVisibilityController != null && m_customVisibilityController.HideComponent(this);
        }
    }
}
