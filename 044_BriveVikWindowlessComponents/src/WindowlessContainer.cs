/*
 * Keeps an ordered collection of child components and takes care of drawing, hit-testing, theming,
 * layout and XML persistence for them, and can snap locations to a grid. While drawing,
 * BeginViewport saves the graphics transform and prepends this container's Transform. The child
 * loop then saves the transform again around each child, prepends that child's specific transform,
 * draws it and restores the saved state, and a counter makes each BeforeDrawChild pair with one
 * AfterDrawChild. Hit-testing converts the event args into child coordinates and tests children
 * from last to first, so the topmost drawn child comes first. GetCompositeTransform composes the
 * same two transforms level by level when it walks up the parent chain. Grid settings and the
 * children are read from and written to XML attributes and an "Items" element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using static BriveVik.Common.Resources;
using DrawActionEnum = BriveVik.WindowlessComponents.DrawAction;
using BriveVik.Common;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriveVik.WinApi;
using BriveVik.WindowlessComponents.Theming;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Attributes;
using BriveVik.WindowlessComponents.Events;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Beschreibung für WindowlessContainer.
    /// </summary>
    [DefaultResourceClass( typeof( WindowlessContainer_Resources ) )]
    public class WindowlessContainer : WindowlessComponent, IWindowlessContainer
    {

        #region Constructors
        /// <summary>
        /// Konstruiert einen WindowlessContainer.
        /// </summary>
        public WindowlessContainer()
        {
            // The collection comes from a virtual factory called in the constructor, so a derived
            // override runs before the derived constructor body and must not depend on derived
            // fields.
            m_Items = CreateWindowlessComponentCollection();
            // Goes through the property setters. With the default of 0 they return at once, but a
            // subclass default that is not zero raises property-changed events during
            // construction.
            InitRaster();
        }
        /// <summary>
        /// Override point that lets subclasses supply a specialised child collection. Its owner is
        /// this container.
        /// </summary>
        protected virtual WindowlessComponentCollection CreateWindowlessComponentCollection()
        {
            return new WindowlessComponentCollection( this );
        }
        public override void Dispose()
        {
            // The component is marked disposed before the children are disposed. After this, Items
            // and Childs return null.
            base.MarkDisposed();
            if ( m_Items != null )
            {
                m_Items.Dispose();
            }
            m_Items = null;
            base.Dispose();
        }
        #endregion

        #region AddChild

        /// <summary>
        /// Hook that InsertChild calls after it has assigned the location and before it inserts the
        /// child. InsertChild does not read the returned value.
        /// </summary>
        protected virtual bool BeforeInsertChild( WindowlessComponent e, ParallelogramF fp )
        {
            return true;
        }


        /// <summary>
        /// Needs a child whose Location is already set. The Location is then passed on as the
        /// target area, with -1 as the index, just as the other overload does.
        /// </summary>
        public void AddChild( WindowlessComponent e )
        {
            if ( e.Location == null )
            {
                throw new ArgumentException( "489572064: AddChild(WindowlessComponent) kann nur verwendet werden, wenn die Komponente eine Location gesetzt hat." );
            }
            this.InsertChild( -1, e, e.Location );
        }

        public virtual void AddChild( WindowlessComponent e, ParallelogramF fp )
        {
            this.InsertChild( -1, e, fp );
        }

        /// <summary>
        /// A null fp keeps the child's existing Location and skips the repaint. Without a null fp,
        /// only the area fp covers is repainted, and only outside initialisation and for components
        /// that are not temporary.
        /// </summary>
        public virtual void InsertChild( int index, WindowlessComponent wc, ParallelogramF fp )
        {
            if ( wc == null )
            {
                throw new ArgumentNullException( "wc" );
            }
            if ( fp != null )
            {
                wc.Location = fp;
            }
            BeforeInsertChild( wc, fp );
            m_Items.InsertAt( index, wc );
            if ( !Initializing && !wc.IsTemporaryComponent() && fp != null )
            {
                Invalidate( fp );
            }
        }

        /// <summary>
        /// Returns whatever the collection's Remove reports. Nothing is invalidated here.
        /// </summary>
        public bool RemoveChild( WindowlessComponent wc )
        {
            return m_Items.Remove( wc );
        }

        /// <summary>
        /// Gibt an, ob die Reihenfolge der Kinder geändert werden darf.
        /// </summary>
        public virtual bool AllowReorderChilds
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Raster
        private void InitRaster()
        {
            RasterHeight = GetDefaultRasterHeight();
            RasterWidth = GetDefaultRasterWidth();
        }

        /// <summary>
        /// Backed by a protected field that starts false. Subclasses that support a grid set it,
        /// and while it is false the raster properties are shown only under that condition, and no
        /// grid is drawn or snapped to.
        /// </summary>
        public virtual bool RasterSupported
        {
            get
            {
                return m_bRasterSupported;
            }
        }
        protected virtual float GetDefaultRasterWidth()
        {
            return 0f;
        }

        float m_fRasterWidth = 0f;
        protected bool m_bRasterSupported;

        [CategoryResAttribute( "Raster" )]
        [LTPropertyResAttribute( "Rasterbreite", Condition = "RasterSupported" ), TypeConverter( typeof( SizeFloatConverterCm ) )]
        public virtual float RasterWidth
        {
            get
            {
                return m_fRasterWidth;
            }
            set
            {
                // When the value is the same nothing happens, so there are no duplicate change
                // events or repaints.
                if ( m_fRasterWidth == value )
                {
                    return;
                }
                // A negative width is refused.
                if ( value < 0f )
                {
                    throw new ArgumentOutOfRangeException();
                }
                // The change event fires before the field is stored, so listeners see the old
                // value through the getter.
                this.RaisePropertyChanged( "RasterWidth", RasterWidth, value );
                m_fRasterWidth = value;
                // A repaint happens only while the grid is visible, because spacing has no visible
                // effect otherwise.
                if ( DrawRaster )
                {
                    this.Invalidate();
                }
            }
        }

        protected virtual float GetDefaultRasterHeight()
        {
            return 0f;
        }

        float m_fRasterHeight = 0f;

        [CategoryResAttribute( "Raster" )]
        [LTPropertyResAttribute( "Rasterhoehe", Condition = "RasterSupported" ), TypeConverter( typeof( SizeFloatConverterCm ) )]
        public virtual float RasterHeight
        {
            get
            {
                return m_fRasterHeight;
            }
            set
            {
                // Same rules as RasterWidth: unchanged values are ignored, negatives throw, and
                // the event fires before the store.
                if ( m_fRasterHeight == value )
                {
                    return;
                }
                // A negative height is refused.
                if ( value < 0f )
                {
                    throw new ArgumentOutOfRangeException();
                }
                this.RaisePropertyChanged( "RasterHeight", RasterHeight, value );
                m_fRasterHeight = value;
                if ( DrawRaster )
                {
                    this.Invalidate();
                }
            }
        }

        public const bool DefaultDrawRaster = false;
        private bool m_bDrawRaster = WindowlessContainer.DefaultDrawRaster;

        [CategoryResAttribute( "Raster" )]
        [LTPropertyResAttribute( "RasterZeichnen", Condition = "RasterSupported" ), TypeConverter( typeof( BoolDefaultTypeConverter ) )]
        [DefaultValue( WindowlessContainer.DefaultDrawRaster )]
        public virtual bool DrawRaster
        {
            get
            {
                return m_bDrawRaster;
            }
            set
            {
                if ( m_bDrawRaster == value )
                {
                    return;
                }
                this.RaisePropertyChanged( "DrawRaster", DrawRaster, value );
                m_bDrawRaster = value;
                // Showing or hiding the grid always requires a repaint.
                this.Invalidate();
            }
        }

        public const bool DefaultDoRaster = false;
        private bool m_bDoRaster = WindowlessContainer.DefaultDoRaster;

        [CategoryResAttribute( "Raster" )]
        [LTPropertyResAttribute( "UntergeordneteElementeRastern", Condition = "RasterSupported" ), TypeConverter( typeof( BoolDefaultTypeConverter ) )]
        [DefaultValue( WindowlessContainer.DefaultDoRaster )]
        public virtual bool DoRaster
        {
            get
            {
                return m_bDoRaster;
            }
            set
            {
                if ( m_bDoRaster == value )
                {
                    return;
                }
                this.RaisePropertyChanged( "DoRaster", DoRaster, value );
                // There is no repaint here: this flag only controls whether RasterLocation snaps
                // to this container's grid.
                m_bDoRaster = value;
            }
        }

        /// <summary>
        /// Draws a small cross at each grid point inside the clip area. A spacing of 0 on either
        /// axis, a hidden grid, or a draw action other than Draw means nothing is drawn.
        /// </summary>
        protected virtual void InternalDrawRaster( PaintArgs e )
        {
            if ( this.RasterHeight == 0 || this.RasterWidth == 0 || !this.DrawRaster )
            {
                return;
            }
            if ( e.DrawAction != DrawActionEnum.Draw )
            {
                return;
            }
            // An empty clip rectangle falls back to the viewport bounds.
            RectangleF rc = ( e.Graphics.ClipBounds.IsEmpty ) ? Viewport.Bounds : e.Graphics.ClipBounds;

            // Rounds the clip edge to the nearest grid line. Example: with origin 0, width 5 and
            // left edge 12, 12/5+0.5 = 2.9 truncates to 2, so x starts at 10, half a cell before
            // the edge, and the clip cuts off that cross.
            float xStartRaster = RasterOrigin.X + (int) ( ( rc.Left - RasterOrigin.X ) / RasterWidth + 0.5f ) * RasterWidth;
            float yStartRaster = RasterOrigin.Y + (int) ( ( rc.Top - RasterOrigin.Y ) / RasterHeight + 0.5f ) * RasterHeight;
            // When more than 1000 cells fit across either axis, drawing is skipped entirely, which
            // bounds the work at a low zoom.
            if ( rc.Width / RasterWidth > 1000f )
            {
                return; // abort
            }
            if ( rc.Height / RasterHeight > 1000f )
            {
                return; // abort
            }
            Pen pen = new Pen( Color.Gray, 0f ) { DashStyle = DashStyle.Solid, };

            // an jedem Rasterpunkt ein kleines Kreuz zeichnen

            float ddx = RasterWidth;
            // Half the length of each cross arm. Because the transform is reset below, this is
            // measured in device units.
            int d = 3;
            // The saved state's Matrix maps each world grid point by hand after ResetTransform.
            // That way the crosses keep a fixed device size whatever the zoom level.
            var gs = e.Graphics.SaveTransform( true );
            try
            {
                e.Graphics.ResetTransform();
                for ( float x = xStartRaster; x < rc.Right; x += ddx )
                {
                    for ( float y = yStartRaster; y < rc.Bottom; y += RasterHeight )
                    {
                        Matrix mx = gs.Matrix;
                        PointF p = mx.TransformPoint( new PointF( x, y ) );
                        // Rounds the transformed point up to whole device coordinates before the
                        // two arms are drawn.
                        Point pImg = p.Ceiling();
                        e.Graphics.DrawLine( pen, pImg.X, pImg.Y - d, pImg.X, pImg.Y + d );
                        e.Graphics.DrawLine( pen, pImg.X - d, pImg.Y, pImg.X + d, pImg.Y );
                    }
                }
            }
            finally
            {
                // Restores the transform and disposes the pen even if a DrawLine call throws.
                e.Graphics.RestoreTransform( gs );
                pen.Dispose();
            }
        }

        /// <summary>
        /// Ursprung des Rasters.
        /// </summary>
        protected virtual PointF RasterOrigin
        {
            get
            {
                // The default grid origin is (0,0) in this container's coordinates. Subclasses can
                // move the grid by overriding this.
                return new PointF( 0, 0 );
            }
        }

        /// <summary>
        /// Liefert die um den Offset zum Raster verschobenen Koordinaten des spezifizierten Origins.
        /// </summary>
        /// <remarks>
        /// Ist RasterSupported oder DoRaster false, wird die Rasterung in den Koordinaten
        /// des Parents durchgeführt und das Ergebnis mit this.InverseTransform zurücktransformiert.
        /// </remarks>
        public ParallelogramF RasterLocation( ParallelogramF par )
        {
            // When this container does not snap, the request moves up to the parent: par is mapped
            // into parent coordinates, snapped there, and mapped back. The recursion ends at the
            // first ancestor that snaps, or at the root.
            if ( !this.RasterSupported || !this.DoRaster )
            {
                if ( Parent != null )
                {
                    var par0 = par.Transform( this.Transform );
                    var par_ = Parent.RasterLocation( par0 );
                    return par_.Transform( this.InverseTransform );
                }
            }

            // Reached without a snap when no ancestor snaps, or when this is the root and does not
            // snap. In that case par comes back unchanged.
            if ( !this.RasterSupported || !this.DoRaster )
            {
                return par;
            }

            Matrix mxInverse = this.InverseCompositeTransform;

            // The view counts as mirrored when the fourth element of the inverse composite matrix
            // is negative. In that case a different corner of the normalized parallelogram is the
            // one aligned to the grid.
            bool bMirrored = mxInverse.Elements[3] < 0;

            PointF pointRaster = ( bMirrored ) ? par.Normalized.Origin + par.SpanAntiClockwise : par.Normalized.Origin;
            PointF pointSnapped = pointRaster;

            // An axis with a spacing of 0 is not snapped, so its offset stays 0.
            if ( this.RasterWidth > 0 )
            {
                // Rounds to the nearest grid line. Example: origin 0, width 5: X 12 gives 2.9,
                // which truncates to 2, so the result is 10; X 13 gives 3.1, so the result is 15.
                int nRasterOffsetX = (int) ( ( pointRaster.X - this.RasterOrigin.X ) / RasterWidth + 0.5f );
                pointSnapped.X = RasterOrigin.X + RasterWidth * nRasterOffsetX;
            }
            if ( this.RasterHeight > 0 )
            {
                int nRasterOffsetY = (int) ( ( pointRaster.Y - this.RasterOrigin.Y ) / RasterHeight + 0.5f );
                pointSnapped.Y = RasterOrigin.Y + RasterHeight * nRasterOffsetY;
            }

            // Only the reference corner's offset is applied. The whole parallelogram is translated
            // by it, so size and shape stay the same.
            float dx = pointSnapped.X - pointRaster.X, dy = pointSnapped.Y - pointRaster.Y;

            ParallelogramF parOffsetted;

            if ( bMirrored )
            {
                parOffsetted = par.Translate( dx, dy );
            }
            else
            {
                parOffsetted = par.Translate( dx, dy );
            }

            return parOffsetted;
        }
        #endregion

        #region Transformation

        public virtual Matrix Transform
        {
            get
            {
                // Returns the shared static identity instance, so callers must not modify the
                // matrix they get back.
                return mxIdentity;
            }
        }
        public virtual Matrix InverseTransform
        {
            get
            {
                // A new inverse is computed on every call.
                return this.Transform.Inverted();
            }
        }

        // Liefert die Transformation, die bei der Anzeige von child gilt.
        public virtual Matrix GetChildSpecificTransform( WindowlessComponent wcChild )
        {
            // Applied on top of Transform for one particular child, both when drawing
            // (BeforeDrawChild) and in GetCompositeTransform. The default is identity.
            return mxIdentity;
        }
        //Liefert die zu transformierende Koordinate des Kinds
        public Matrix GetChildSpecificInverseTransform( WindowlessComponent wcChild )
        {
            return ( GetChildSpecificTransform( wcChild ).Inverted() );
        }


        /// <summary>
        /// Walks up to target and returns a new identity matrix there. If the root is reached
        /// without finding target, null comes back, and every level below passes that null through.
        /// At each level it prepends the parent's child-specific transform and then this Transform,
        /// so points pass first through Transform, then the child-specific one, then the ancestors,
        /// in the same order drawing applies them.
        /// </summary>
        public override Matrix GetCompositeTransform( WindowlessComponent target )
        {
            if ( target == this )
            {
                return new Matrix();
            }
            if ( this.Parent == null )
            {
                return null; // leider nicht auswertbar...
            }
            var mx = this.Parent.GetCompositeTransform( target );
            if ( mx != null )
            {
                mx.Multiply( Parent.GetChildSpecificTransform( this ), MatrixOrder.Prepend );
                mx.Multiply( this.Transform, MatrixOrder.Prepend );
            }
            return mx;
        }

        #endregion

        #region Items

        /// <summary>
        /// If the container itself is missed, an empty list comes back. Otherwise the args are
        /// switched to child coordinates, and children are tested from last to first, so the list
        /// begins with the topmost drawn child. Retransform in finally restores the args even when
        /// a hit test throws.
        /// </summary>
        public virtual List<WindowlessComponent> GetChildsAt(HitTestArgs args)
        {
            List<WindowlessComponent> list = new List<WindowlessComponent>();
            if (!HitTest(args))
            {
                return list;
            }

            // ACHTUNG : In GetAt chid-spezifische Transformation nicht vergessen,
            //			 einfach in GetCompositeTransform einbauen.
            args.Transform(this, TransformMethod.ToChilds);
            try
            {
                for (int i = this.Childs.Count - 1; i >= 0; --i)
                {
                    WindowlessComponent wc = this.Childs[i];
                    // Falls Komponente einer GetAtEventArgs-Delegaten-Methode Deleted auf true gesetzt hat,
                    // ist wc in ein inkonsistentem Zustand, da diese solches schon lange nicht mehr zurückliefern.
                    if (wc.Deleted)
                    {
                        continue;
                    }
                    if (wc.HitTest(args))
                    {
                        list.Add(wc);
                    }
                }

                return list;
            }
            finally
            {
                args.Retransform();
            }
        }

        /// <summary>
        /// The polygon is mapped into child coordinates with InverseTransform, and children are
        /// tested from last to first. Unlike GetChildsAt, the container's own hit test is not
        /// checked first, and deleted children are not skipped.
        /// </summary>
        public virtual List<WindowlessComponent> GetChildsIn(WindowlessComponent.GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy)
        {
            List<WindowlessComponent> list = new List<WindowlessComponent>();

            // ACHTUNG : In GetAt chid-spezifische Transformation nicht vergessen,
            //			 einfach in GetCompositeTransform einbauen.

            PolyPolygonF partest = PolyPolygonF.Transform( poly, InverseTransform );
            
            for ( int i = this.Childs.Count - 1; i >= 0; --i )
            {
                WindowlessComponent wc = this.Childs [ i ];
                if ( wc.HitTest( handler, partest, accuracy ) )
                {
                    list.Add( wc );
                }
            }
            
            return list;
        }

        /// <summary>
        /// Items and Childs return the same collection instance through two different types.
        /// </summary>
        public LTComponentCollection Items
        {
            get
            {
                return m_Items;
            }
        }

        public WindowlessComponentCollection Childs
        {
            get
            {
                return m_Items;
            }
        }

        public override void FireMeasurementScaleChanged()
        {
            base.FireMeasurementScaleChanged();
            // Controlled by a protected field that defaults to true, and lets subclasses stop the
            // event from spreading down the tree.
            if ( this.m_bRelayMeasurementScaleChanged )
            {
                foreach ( WindowlessComponent wc in this.Childs )
                {
                    wc.FireMeasurementScaleChanged();
                }
            }
        }

        public override void BeginInit()
        {
            // Entered base first and left in reverse order in EndInit, so the collection's init
            // phase nests inside the component's.
            base.BeginInit();
            this.Items.BeginInit();
        }

        public override void EndInit()
        {
            this.Items.EndInit();
            base.EndInit();
        }
        #endregion

        #region PerformLayout

        protected override bool OnPerformLayout()
        {
            // The OR assignment below does not short-circuit, so every child is laid out even
            // after one has reported pending layout.
            bool bLayoutPending = base.OnPerformLayout();
            if (Childs == null)
            {
                return bLayoutPending;
            }
            foreach ( WindowlessComponent wc in this.Childs )
            {
                if ( wc == null )
                {
                    // Null entries trigger an assertion and are skipped instead of stopping the
                    // layout.
                    TraceHelper.Assert( "wc==null", false );
                    continue;
                }
                bLayoutPending |= wc.PerformLayout();
            }
            return bLayoutPending;
        }

        #endregion

        #region Draw

        #region Before/After(Child/Childs)

        /// <summary>
        /// Nesting depth of BeforeDrawChild/AfterDrawChild. It has to alternate between 0 and 1,
        /// because only one saved inner transform is held.
        /// </summary>
        private int m_nDrawChildCount = 0;

        /// <summary>
        /// Information für Inheritors: Auch wenn false zurückgegeben wird, muss die Basisklasse aufgerufen werden.
        /// </summary>
        [Description("Information für Inheritors: Auch wenn false zurückgegeben wird, muss die Basisklasse aufgerufen werden.")]
        protected internal virtual bool BeforeDrawChild(PaintArgs e, WindowlessComponent child)
        {
            // Post-increment: a count that is already nonzero means an earlier BeforeDrawChild was
            // never closed, and a second save would overwrite the first.
            if (m_nDrawChildCount++ != 0)
            {
                TraceHelper.Assert();
                throw new Exception("Called BeforeDrawChild a second time without calling AfterDrawChild.\n" +
                                  "Vermutlich hat eine abgeleitete Klasse BeforeDrawChild/AfterDrawChild nicht korrekt überschrieben.\r\n" +
                                  this.GetType().Name + ": " + this.Caption);
            }

            m_WcGraphicsState.SavedInnerTransform = e.Graphics.SaveTransform();
            // Prepend means the child-specific transform acts on child coordinates before the
            // container's current transform.
            e.Graphics.MultiplyTransform(this.GetChildSpecificTransform(child), MatrixOrder.Prepend);
 
            return true;
        }

        protected internal virtual bool AfterDrawChild(PaintArgs e, WindowlessComponent child)
        {
            // Post-decrement: a count that was already 0 means there is no matching
            // BeforeDrawChild.
            if (m_nDrawChildCount-- < 1)
            {
                TraceHelper.Assert();
                throw new Exception("Called AfterDrawChild without calling BeforeDrawChild.\n" +
                                  "Vermutlich hat eine abgeleitete Klasse BeforeDrawChild/AfterDrawChild nicht korrekt überschrieben.\r\n" +
                                  this.GetType().Name + ": " + this.Caption);
            }

            if (m_WcGraphicsState.SavedInnerTransform != null)
            {
                e.Graphics.RestoreTransform(m_WcGraphicsState.SavedInnerTransform);
            }
            // Clearing the field lets internalDrawChilds spot an override that skipped the base
            // BeforeDrawChild, because the field would then stay null.
            m_WcGraphicsState.SavedInnerTransform = null;

            // ACHTUNG : In GetAt chid-spezifische Transformation nicht vergessen,
            //			 einfach in GetCompositeTransform einbauen.                
            return true;
        }

        protected internal virtual bool BeforeDrawChilds(PaintArgs e)
        {
            // Each push is matched by the pop in AfterDrawChilds, and internalDrawChilds
            // guarantees that pop on every path.
            e.PaintStack.Push(this);
            return true;
        }

        protected internal virtual bool AfterDrawChilds(PaintArgs e)
        {
            e.PaintStack.Pop();
            return true;
        }
        #endregion

        #region Begin/End

        /// <summary>
        /// The transform is saved and Transform prepended in finally, so this happens even if
        /// base.BeginViewport throws. The base runs while the parent's coordinate system is still
        /// active.
        /// </summary>
        protected override void BeginViewport( PaintArgs e )
        {
            try
            {
                base.BeginViewport(e);
            }
            finally 
            {
                WindowlessComponentTrace.TraceInformation( string.Format( "{0} ({1}): BeginViewport-Transform speichern", this.Caption, this.GetType().Name ) );
                m_WcGraphicsState.SavedTransform = e.Graphics.SaveTransform();
                e.Graphics.MultiplyTransform( Transform, MatrixOrder.Prepend );
            }
        }

        protected override void EndViewport( PaintArgs e )
        {
            // If there is no PaintArgs or Graphics, restoring is skipped, but the saved state is
            // still cleared and the base still runs.
            if ( e != null && e.Graphics != null )
            {
                WindowlessComponentTrace.TraceInformation( string.Format( "{0} ({1}): EndViewport-Transform wiederherstellen", this.Caption, this.GetType().Name ) );
                if ( m_WcGraphicsState.SavedTransform == null )
                {
                    throw new InvalidOperationException( "EndViewport wurde aufgerufen, ohne zuvor BeginViewport aufzurufen." );
                }
                e.Graphics.RestoreTransform( m_WcGraphicsState.SavedTransform );
            }
            m_WcGraphicsState.SavedTransform = null;
			
            base.EndViewport(e);
        }

        protected override void BeginState(PaintArgs e)
        {
            base.BeginState(e);
           
            // Pushes this container's paint state. DrawState reads it through Peek, and
            // FinalizeState pops it, so nested containers form a stack during one paint.
            e.State.Containers.Push(new PaintContainerState(this));
        }

        protected override void DrawState(PaintArgs e)
        {
            base.DrawState(e);
        
            var cs = e.State.Containers.Peek();
            if (cs != null)
            {
                // The container state on top of the stack may hold a draw handler. When one is
                // set, it runs after the base state drawing.
                cs.DrawHandler?.Invoke(e);
            }
        }

        protected override void FinalizeState( PaintArgs e )
        {
            base.FinalizeState( e );
            // The pop below runs even if the assertion fails, so a mismatched pair removes someone
            // else's state.
            TraceHelper.Assert( e.State.Containers.Peek()?.Container == this, "EndState wurde aufgerufen, ohne zuvor BeginState aufzurufen.", false );

            e.State.Containers.Pop();
        }

        #endregion

        #region Draw content

        protected override void internalEndDrawContent(PaintArgs e)
        {
            // The grid is drawn only for containers that support one. It goes in before the base
            // finishes the content.
            if (this.RasterSupported)
            {
                InternalDrawRaster(e);
            }
            base.internalEndDrawContent(e);
        }

        #endregion

        #region Draw Childs

        void DebugLookupTransform( PaintArgs e )
        {
        }

        void DebugVerifyTransform( PaintArgs e, WindowlessComponent child )
        {
        }

        /// <summary>
        /// Children are drawn in collection order, so later ones end up on top. Exceptions other
        /// than an abort go to HandleDrawError and do not stop the siblings, and AfterDrawChild
        /// always runs for each child drawn.
        /// </summary>
        protected override void internalDrawChilds(PaintArgs e)
        {
            // BeforeDrawChilds is called before the interrupt check, so the early return calls
            // AfterDrawChilds to pop the PaintStack push on that path.
            bool bDrawChilds = BeforeDrawChilds(e);

            bool bAbort = false;

            if (e.IsOutputInterrupted())
            {
                AfterDrawChilds(e);
                return;
            }
            try
            {
                if (!e.Graphics.ClipBounds.IsEmpty)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        // When BeforeDrawChilds returns false, no child is drawn, but the finally
                        // below still calls AfterDrawChilds.
                        if (!bDrawChilds)
                            break;
                        if (e.IsOutputInterrupted())
                        {
                            break;
                        }
                        var child = (WindowlessComponent)Items[i];
                        this.DebugLookupTransform(e);
                        bool bDraw = BeforeDrawChild(e, child);
                        // The assertion fails when an override of BeforeDrawChild returned without
                        // calling the base, which means no inner transform was saved.
                        TraceHelper.Assert( m_WcGraphicsState.SavedInnerTransform != null, "Ein Inheritor von BeforeDrawChild hat die Basisklasse nicht aufgerufen!", false );
                        
                        try
                        {
                            if (bDraw)
                            {
                                child.Draw(e);
                            }
                        }
                        catch (UserAbortDrawException)
                        {
                            // The abort is recorded, and the loop stops only after AfterDrawChild
                            // has restored the transform.
                            bAbort = true;
                        }
                        catch (Exception ex)
                        {
                            HandleDrawError(ex, e);
                        }
                        finally
                        {
                            AfterDrawChild(e, child);
                        }

                        DebugVerifyTransform(e, child);

                        if (bAbort)
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                AfterDrawChilds(e);
            }

            // ACHTUNG : Die hier folgend behandlung des Event, muss bei allen anderen Controls genauso geschehen
            if ( bAbort || UserAbortDrawException.ShouldCancelDraw( () => this.Control as Control ) )
            {
                // Thrown after the PaintStack pop, so the parent's child loop catches the abort
                // and stops as well.
                throw new UserAbortDrawException();
            }
        }

        /// <summary>
        /// Mirrors internalDrawChilds for the selection pass, with the same transform pairing.
        /// Return values are ignored, there is no interrupt or abort handling, and exceptions
        /// propagate after cleanup.
        /// </summary>
        protected override void internalDrawChildsSelection(PaintArgs e)
        {
            BeforeDrawChilds(e);
            try
            {
                foreach (WindowlessComponent child in this.Childs)
                {
                    BeforeDrawChild(e, child);
                    try
                    {
                        child.DrawSelection(e);
                    }
                    finally
                    {
                        AfterDrawChild(e, child);
                    }
                }
            }
            finally 
            {
                AfterDrawChilds(e);
            }
        }
        #endregion

        #endregion

        #region Theming

        protected virtual Boolean ApplyThemeToChilds() => true;

        protected override void InternalApplyTheme(ThemingArgs args, Matrix transformPixelToWorld)
        {
            base.InternalApplyTheme(args, transformPixelToWorld);
            if (!ApplyThemeToChilds())
            {
                return;
            }

            // The matrix is cloned so the caller's matrix is not changed. Appending
            // InverseTransform extends the pixel-to-world mapping into this container's child
            // coordinates.
            var mxInverseChilds = transformPixelToWorld.Clone();
            mxInverseChilds.Multiply(this.InverseTransform, MatrixOrder.Append);
            foreach (WindowlessComponent child in Childs)
            {
                child.ApplyTheme(args, mxInverseChilds);
            }
        }

        #endregion


        #region GetAt

        /// <summary>
        /// Invisible, deleted or force-hidden containers take part in neither their own hit
        /// processing nor that of their children. Children are processed before the container's own
        /// base GetAt.
        /// </summary>
        public override void GetAt( GetAtEventArgs e)
        {
            if (!Visible || this.Deleted)
            {
                return;
            }
            if (ForceHide())
            {
                return;
            }

            if (InternalShouldGetAtProcessChilds(e))
            {
                InternalGetAtProcessChilds(e);
            }

            base.GetAt(e);
        }

        protected virtual bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            // For a Select message, children are considered only when the point lies inside the
            // border band and child selection is allowed. Other message types depend only on the
            // args' own check.
            return e.ProcessChildsOf(this) && (e.MessageType != MessageTypes.Select || (!MouseHitsBorder(e.Point) && CanSelectChilds));
        }

        protected virtual void InternalGetAtProcessChilds(GetAtEventArgs e)
        {
            // The list starts with the topmost child. The event args are switched to child
            // coordinates for the recursive calls, and restored in finally.
            var list = GetChildsAt(new HitTestArgs(HitTestAccuracy.Simple, e));
            if (list == null)
            {
                throw new InvalidOperationException("73463064804: GetChildsAt returned null");
            }

            // ACHTUNG : In GetAt chid-spezifische Transformation nicht vergessen,
            //			 einfach in GetCompositeTransform einbauen.
            e.Transform(this, TransformMethod.ToChilds);
            try
            {
                foreach (WindowlessComponent wc in list)
                {
                    wc.GetAt(e);
                }
            }
            finally
            {
                e.Retransform();
            }
        }
        #endregion

        #region IContainer

        protected virtual bool MouseHitsBorder(PointF pt)
        {
            // The root container never reports a border hit.
            if (this.UseMouseHitBorder)
            {
                if (this.Parent == null)
                {
                    return false; // The OriginDocument
                }
                var rc = Location.Bounds;
                // The negative MouseHitBorderSize is converted through
                // OuterInverseCompositeTransform. It shrinks the normalized bounds, so a point in
                // the band along the edge, or outside it, counts as a border hit.
                var szf = MouseHitBorderSize.TransformSize(OuterInverseCompositeTransform);

                rc = rc.GetNormalized();
                rc.Inflate(szf);

                return !rc.Contains(pt);
            }
            return false;
        }

        public virtual bool CanInsertObject(object obj)
        {
            // By default any object may be inserted. Subclasses can restrict this.
            return true;
        }

        #endregion

        public override void CheckReleaseTemporaryObjects()
        {
            base.CheckReleaseTemporaryObjects();
            // Repeats the check down the whole subtree.
            foreach (WindowlessComponent wc in this.Childs)
            {
                wc.CheckReleaseTemporaryObjects();
            }
        }

        #region Changeable
        /// <summary>
        /// A plain flag with no change event or repaint. It is persisted through the LockChilds XML
        /// attribute.
        /// </summary>
        bool m_LockChilds = DefaultLockChilds;
        public const bool DefaultLockChilds = false;

        [DefaultValue( DefaultLockChilds )]
        public bool LockChilds
        {
            get
            {
                return m_LockChilds;
            }
            set
            {
                m_LockChilds = value;
            }
        }

        bool m_CanSelectChilds = true;

        [LTPropertyResAttribute( "CanSelectChilds" ), TypeConverter( typeof( BoolDefaultTypeConverter ) )]
        [PropertyChangeActionNameRes( "AuswaehlbarkeitDerUnterelementeVon0" )]
        public bool CanSelectChilds
        {
            // Child selection is reported only when this container also allows being a selection
            // target. The setter compares and stores only the raw field.
            get => this.AllowSelectionTarget && m_CanSelectChilds;
            set
            {
                if ( m_CanSelectChilds == value )
                {
                    return;
                }
                this.RaisePropertyChanged( "CanSelectChilds", this.CanSelectChilds, value );
                m_CanSelectChilds = value;
            }
        }

        /// <summary>
        /// Works out whether children could be selected, leaving aside the user's CanSelectChilds
        /// setting. The field is forced true for the check at Location.Pivot and restored in
        /// finally, but AllowSelectionTarget still counts.
        /// </summary>
        public bool SelectChildsSupported
        {
            get
            {
                PointF pt = Location.Pivot;
                GetAtEventArgs e = new GetAtEventArgs( EventArgs.Empty, pt, MessageTypes.Select );
                var canSelectChilds = m_CanSelectChilds;
                m_CanSelectChilds = true;
                try
                {
                    bool bSupported = InternalShouldGetAtProcessChilds( e );
                    return bSupported;
                }
                finally
                {
                    m_CanSelectChilds = canSelectChilds;
                }
            }
        }

        protected virtual bool UseMouseHitBorder
        {
            get
            {
                // When a subclass returns false here, MouseHitsBorder always reports false.
                return true;
            }
        }
        #endregion


        #region Fixable

        public virtual bool AllowSelectionTarget
        {
            get
            {
                return true;
            }
        }

		public virtual void OnGotSelectionTarget()
		{

		}

		public virtual void OnLostSelectionTarget()
		{

		}
		#endregion

		#region Selection

		public void SelectAllChilds()
		{
			SelectAllChilds(true);
		}

		/// <summary>
		/// BeginInit/EndInit bracket the selection changes, and a single Invalidate follows.
		/// </summary>
		public virtual void SelectAllChilds(bool bVisiblesOnly)
		{
			BeginInit();
			foreach (WindowlessComponent wc in this.Childs)
			{
				if (!bVisiblesOnly || wc.Visible)
				{
					wc.Selected = true;
				}
			}
			EndInit();
			Invalidate();
		}

		#endregion

		#region Srl

		/// <summary>
		/// A shared identity matrix returned by the default Transform and
		/// GetChildSpecificTransform. Callers must not modify it.
		/// </summary>
		protected static Matrix mxIdentity = new Matrix();

		/// <summary>
		/// Wird in MouseHitsBorder verwendet um festzustellen, ob die Maus innerhalb einer größeren Fläche liegt
		/// alls die Komponente es definiert. In diesem Fall darf die Komponente nicht selektiert werden, genausowenig
		/// können bei einer Selektion deren Kindeskomponenten gelten.
		/// </summary>
		protected static SizeF MouseHitBorderSize = new SizeF(-10, -10);

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// bleibt private: Protected ist redundant, da bereits DefaultLockChilds
			TraceHelper.Assert(!m_LockChilds, "Sollte dies fehlschlagen, muss DefaultLockChilds auf eine virtuelle Funktion umgestellt werden.", false);

			// Read into a local variable and assigned only after ReadElements has processed the
			// base data and the Items element.
			bool bLockChilds = helper.GetAttribute("LockChilds", false);

			// bleibt private: Protected ist redundant, da bereits DefaultDoRaster
			TraceHelper.Assert(!m_bDoRaster, "Sollte dies fehlschlagen, muss DefaultDoRaster auf eine virtuelle Funktion umgestellt werden.", false);
			// Written straight to the fields, bypassing the setters, so loading raises no
			// property-changed events and causes no repaint.
			m_bDoRaster = helper.GetAttribute("DoRaster", false);

			// bleibt private: Protected ist redundant, da bereits DefaultDrawRaster
			TraceHelper.Assert(!m_bDrawRaster, "Sollte dies fehlschlagen, muss DefaultDrawRaster auf eine virtuelle Funktion umgestellt werden.", false);
			m_bDrawRaster = helper.GetAttribute("DrawRaster", false);

			// A missing attribute falls back to the subclass default. The assertion checks that
			// the field still holds that default before it is overwritten.
			TraceHelper.Assert(m_fRasterHeight == GetDefaultRasterHeight(), "Sollte dies fehlschlagen, ändert ein Element die Rasterbreite, ohne den Default zu überschreiben.", false);
			m_fRasterHeight = helper.GetAttribute("RasterHeight", GetDefaultRasterHeight());
			TraceHelper.Assert(m_fRasterWidth == GetDefaultRasterWidth(), "Sollte dies fehlschlagen, ändert ein Element die Rasterbreite, ohne den Default zu überschreiben.", false);
			m_fRasterWidth = helper.GetAttribute("RasterWidth", GetDefaultRasterWidth());

			// A missing attribute keeps the current value, which is true after construction.
			m_CanSelectChilds = helper.GetAttribute("CanSelectChilds", m_CanSelectChilds);

			if (SerializeChilds())
			{
				helper.AddCustomHandler("Items", new XmlReaderDelegate(Items.ReadXml));
			}
			else
			{
				// When children are not serialized, existing items are dropped, and a stored Items
				// element is consumed without being loaded.
				Items.Clear();
				helper.AddCustomHandler("Items", SkipRead);
			}

			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
			m_LockChilds = bLockChilds;
		}
		/// <summary>
		/// The Items handler used when children are not serialized. It reads past the stored child
		/// elements.
		/// </summary>
		private static void SkipRead(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			helper.ReadElements(null);
		}

		/// <summary>
		/// Wird verwendet zum Lesen und Schreiben der Items
		/// </summary>
		protected virtual bool SerializeChilds()
		{
			// The attribute is checked on the runtime type with inherit set to true, so marking a
			// base class turns child serialization off for its subclasses too.
			bool bPreventSerializeChilds = this.GetType().IsDefined(typeof(PreventSerializeChilds), true);
			return !bPreventSerializeChilds;
		}

		protected bool m_bPreventSerializeChilds = false;
		protected bool m_bRelayMeasurementScaleChanged = true;

		/// <summary>
		/// Uses the same attribute names as ReadXml, and Items follows the base class data. Child
		/// elements are written without a type attribute.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteAttributeString("LockChilds", m_LockChilds, false, false);
			helper.WriteAttributeString("DoRaster", m_bDoRaster, false, false);
			helper.WriteAttributeString("DrawRaster", m_bDrawRaster, false, false);
			helper.WriteAttributeString("RasterHeight", m_fRasterHeight, GetDefaultRasterHeight(), false);
			helper.WriteAttributeString("RasterWidth", m_fRasterWidth, GetDefaultRasterWidth(), false);

			helper.WriteAttributeString("CanSelectChilds", m_CanSelectChilds);

			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

			if (SerializeChilds())
			{
				helper.Write("Items", Items, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
			}
		}

		#endregion

		/// <summary>
		/// Created in the constructor, and null after Dispose.
		/// </summary>
		private WindowlessComponentCollection m_Items;
    }
}
