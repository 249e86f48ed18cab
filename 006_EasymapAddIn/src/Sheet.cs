using PaintArgs = BriveVik.WindowlessComponents.PaintArgs;
using DrawAction = Easymap.AddIn.Common.DrawAction;
using LTComponentCollection = Easymap.AddIn.Common.LTComponentCollection;
using LTComponent = Easymap.AddIn.Common.LTComponent;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;
using Easymap.AddIn.Common.Dynamic;
using Easymap.AddIn.Common.Graphics;
using Easymap.AddIn.Elements;
using Easymap.AddIn.Mapping;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Threading;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = Easymap.AddIn.Common.Graphics.RectangleF;
using WindowlessComponent = Easymap.AddIn.Common.WindowlessComponent;
using WindowlessContainer = BriveVik.WindowlessComponents.WindowlessContainer;
using MapView_ = BriveVik.Easymap.Controls.MapView_;
using Zoomautomatik = BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace Easymap.AddIn
{
    /// <summary>
    /// Wrapper Class for Interface ISheet
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(SheetEvents), typeof(LTComponentEvents))]
    [ComDefaultInterface(typeof(ISheet))]
    public sealed class Sheet : LTComponent, ISheet, IWin32Window, IDocumentProperty, IDynamicMetaObjectProvider
    {
        #region Constructors

        internal Sheet()
        {
            m_SelectedObjects = new SelectedObjectCollection(this);
            m_HighlightedObjects = new HighlightedObjectCollection(this);
        }
        #endregion Constructors

        /// <summary>
        /// Gets the MapView.
        /// </summary>
        /// <value>The MapView.</value>
        internal MapView MapView => (MapView)Object;

        #region Event handling
        /// <summary>
        /// Hooks the wrapped MapView into this wrapper. Every subscription made here must have a
        /// matching removal in ObjectDetach, or the MapView keeps this Sheet alive and keeps
        /// raising its events.
        /// </summary>
        internal override void ObjectAttach(object obj)
        {
            base.ObjectAttach(obj);
            // A null object passes the cast and is skipped by the check below. An object that is
            // not a MapView throws InvalidCastException.
            MapView map = (MapView)obj;
            if (map != null && map.MapContainer != null)
            {
                // View, selection, paint, pan, zoom, selection-target and status events are
                // re-raised below, with this Sheet as the sender.
                map.ViewChanged += mapView_ViewChanged;
                map.MapContainer.SelectionStateChanged += MapContainer_SelectionStateChanged;
                map.MapContainer.CustomSelectionPaint += MapContainer_CustomSelectionPaint;

                map.MapContainer.Root.ViewportChanged += Root_ViewportChanged;
                map.MapContainer.Root.LocationChanged += Root_LocationChanged;

                map.MapContainer.PropertyChanging += MapContainer_PropertyChanging;
                map.MapContainer.PropertyChanged += MapContainer_PropertyChanged;

                //use a wrapped OnStatusChanged to invoke StatusTextChanged event...
                map.StatusChanged += mapView_StatusChanged;

                //save the WRAPPER not the Mapview..
                map.MapContainer.Wrapper = this;
            }
        }

        /// <summary>
        /// Mirrors ObjectAttach step for step, so that a later attach to another MapView does not
        /// leave handlers on the old one.
        /// </summary>
        internal override void ObjectDetach(object obj)
        {
            base.ObjectDetach(obj);
            MapView map = (MapView)obj;
            if (map != null && map.MapContainer != null)
            {
                map.ViewChanged -= mapView_ViewChanged;
                map.MapContainer.SelectionStateChanged -= MapContainer_SelectionStateChanged;
                map.MapContainer.CustomSelectionPaint -= MapContainer_CustomSelectionPaint;

                map.MapContainer.Root.ViewportChanged -= Root_ViewportChanged;
                map.MapContainer.Root.LocationChanged -= Root_LocationChanged;

                map.MapContainer.PropertyChanging -= MapContainer_PropertyChanging;
                map.MapContainer.PropertyChanged -= MapContainer_PropertyChanged;

                //use a wrapped OnStatusChanged to invoke StatusTextChanged event...
                map.StatusChanged -= mapView_StatusChanged;

                //Remove the WRAPPER
                map.MapContainer.Wrapper = null;
            }
        }

        #endregion Event hanldling

        #region ISheet

        /// <summary>
        /// Gets or sets the root.
        /// </summary>
        /// <value>The root.</value>
        private WindowlessComponent m_Root { get; set; }
        /// <summary>
        /// Sets the wrapper context.
        /// </summary>
        /// <param name="wrapperContext">The wrapper context.</param>
        protected override void SetWrapperContext(object wrapperContext)
        {
            // With no context, m_Root and m_Items keep whatever they held before.
            if (wrapperContext is null)
            {
                return;
            }

            // m_Root has to be built before m_Items, because the item collection wraps the root.
            m_Root = Creator.CreateWrapper<WindowlessComponent>(MapView.MapContainer.Root, this);

            m_Items = Creator.CreateWrapper<LTComponentCollection>(m_Root, this);
        }


        //just implement this to draw a Part onto an Object
        #region IDrawingDevice Members
        /// <summary>
        /// Gets the handle.
        /// </summary>
        /// <value>The handle.</value>
        public IntPtr Handle => MapView.MapContainer.Handle;

        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty => MapView.MapContainer.IsDirty;

        /// <summary>
        /// Draws to shape on the specified Object.
        /// </summary>
        /// <param name="g">The Graphics.</param>
        /// <param name="bounds">The Bounds.</param>
        /// <param name="drawAction">The DrawAction.</param>
        public void Draw(System.Drawing.Graphics g, Rectangle bounds, DrawAction drawAction)
        {
            // The GDI bounds become a parallelogram so a clip region can be built from them.
            // Drawing is then clipped to the requested bounds.
            ParallelogramF r = new ParallelogramF(bounds.FromGDI());

            IGraphics igr = g.FromGDI();
            igr.Clip = r.ToRgn(igr.DrawingFactory);
            // Drawing is unscaled, and the paint area is the clip's bounds after Ceiling.
            MapView.MapContainer.DrawUnscaled(new PaintArgs(igr, (BriveVik.WindowlessComponents.DrawAction)drawAction, r.Bounds.Ceiling()));
        }
        #endregion

        #region IMapContainer
        /// <summary>
        /// Gets the current mode.
        /// </summary>
        /// <value>The current mode.</value>
        public SheetCurrentMode CurrentMode => (SheetCurrentMode)MapView.CurrentMode;

        /// <summary>
        /// Sets the default mode.
        /// </summary>
        public void SetDefaultMode()
        {
            MapView.SetDefaultMode();
        }

        /// <summary>
        /// Sets the pan mode.
        /// </summary>
        public void SetPanMode()
        {
            MapView.SetPanMode();
        }

        /// <summary>
        /// Sets the zoom mode.
        /// </summary>
        public void SetZoomMode()
        {
            MapView.SetZoomMode();
        }

        /// <summary>
        /// Sets the select rectangle mode.
        /// </summary>
        public void SetSelectRectangleMode()
        {
            // The async mode switch goes through AssertCompleted, so this COM-facing method stays
            // synchronous and returns nothing. The same pattern is used for the other select and
            // measure modes.
            MapView.SetSelectRectModeAsync().AssertCompleted();
        }

        /// <summary>
        /// Sets the select radius mode.
        /// </summary>
        public void SetSelectRadiusMode()
        {
            MapView.SetSelectRadiusModeAsync().AssertCompleted();
        }

        /// <summary>
        /// Sets the select polygon mode.
        /// </summary>
        public void SetSelectPolygonMode()
        {
            MapView.SetSelectPolyModeAsync().AssertCompleted();
        }

        /// <summary>
        /// Sets the measure mode.
        /// </summary>
        public void SetMeasureMode()
        {
            MapView.SetMeasureDistanceAsync().AssertCompleted();
        }

        /// <summary>
        /// Zooms in.
        /// </summary>
        public void ZoomIn()
        {
            MapView.ZoomIn();
        }

        /// <summary>
        /// Zooms out.
        /// </summary>
        public void ZoomOut()
        {
            MapView.ZoomOut();
        }

        /// <summary>
        /// Zooms all.
        /// </summary>
        public void ZoomAll()
        {
            MapView.ZoomAll();
        }

        /// <summary>
        /// Zooms the selection.
        /// </summary>
        public void ZoomSelection()
        {
            MapView.ZoomSelection();
        }

        /// <summary>
        /// Zooms 100.
        /// </summary>
        public void Zoom100()
        {
            MapView.Zoom100();
        }

        /// <summary>
        /// Zooms last.
        /// </summary>
        public void ZoomLast()
        {
            MapView.ZoomLast();
        }

        /// <summary>
        /// Zooms to rectangle.
        /// </summary>
        /// <param name="rect">The rectangle</param>
        public void ZoomToRectangle(RectangleF rect)
        {
            // The add-in rectangle is cast to System.Drawing.RectangleF first, because FromGDI
            // converts from that type.
            MapView.ZoomRectangle(((System.Drawing.RectangleF)rect).FromGDI());
        }

        /// <summary>
        /// Zooms to layer elements.
        /// </summary>
        /// <param name="referenceLayer">The reference layer.</param>
        /// <param name="keys">The keys.</param>
        public void ZoomToLayerElements(MapLayer referenceLayer, System.Collections.Generic.IEnumerable<object> keys)
        {
            // Both arguments are required. The exception names no parameter, so callers cannot
            // tell which one was null.
            if (referenceLayer is null || keys is null) { throw new ArgumentNullException(); }
            // The layer must belong to this sheet, because its coordinates are mapped through this
            // sheet's Root below.
            if (!ReferenceEquals(referenceLayer.Sheet, this))
            { throw new InvalidOperationException("ReferenceLayer does not belong the this sheet"); }

            RectangleF r = referenceLayer.LayerElements.GetBoundingBox(keys);
            // When no key yields a bounding box, for example an empty key list, the view is left
            // unchanged.
            if (r.IsEmpty) { return; }

            // The order matters. Layer coordinates go to screen coordinates, then into Root's
            // parent space, which is the space ZoomToRectangle expects.
            r = referenceLayer.RectangleToScreen(r);
            r = Root.RectangleToParent(r);
            ZoomToRectangle(r);
        }

        /// <summary>
        /// Zooms to layer elements.
        /// </summary>
        /// <param name="referenceLayer">The reference layer.</param>
        /// <param name="keys">The keys.</param>
        public void ZoomToLayerElements(MapLayer referenceLayer, ref string[] keys)
        {
            // This overload lets COM clients pass a string array by reference. The array is only
            // read, and it reaches the other overload through IEnumerable<object> covariance.
            ZoomToLayerElements(referenceLayer, keys);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show lineal].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show lineal]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowLineal
        {
            get
            {
                return MapView.Lineal.Enabled;
            }
            set
            {
                MapView.Lineal.Enabled = value;
            }
        }

        /// <summary>
        /// Redraws this instance.
        /// </summary>
        public void Redraw()
        {
            MapView.Redraw();
        }

        /// <summary>
        /// Sets the dirty flag.
        /// </summary>
        public void SetDirty()
        {
            MapView.SetDirty();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [read only].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [read only]; otherwise, <c>false</c>.
        /// </value>
        public bool ReadOnly
        {
            get
            {
                return MapView.ReadOnly;
            }
            set
            {
                MapView.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Sheet"/> is selectable.
        /// </summary>
        /// <value><c>true</c> if selectable; otherwise, <c>false</c>.</value>
        public bool Selectable
        {
            get
            {
                return MapView.Selectable;
            }
            set
            {
                MapView.Selectable = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show properties].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show properties]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowProperties
        {
            get
            {
                return MapView.ShowProperties;
            }
            set
            {
                MapView.ShowProperties = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [show workspace].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show workspace]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowWorkspace
        {
            get
            {
                return MapView.MapContainer.ShowWorkspace;
            }
            set
            {
                MapView.MapContainer.ShowWorkspace = value;
            }
        }

        private SelectedObjectCollection m_SelectedObjects;
        /// <summary>
        /// Gets the SelectedObjects.
        /// </summary>
        /// <value>The SelectedObjects.</value>
        public SelectedObjectCollection SelectedObjects => m_SelectedObjects;

        private HighlightedObjectCollection m_HighlightedObjects;
        /// <summary>
        /// Gets the HighlightedObjects.
        /// </summary>
        /// <value>The HighlightedObjects.</value>
        public HighlightedObjectCollection HighlightedObjects => m_HighlightedObjects;

        private MapCollection _Maps;
        /// <summary>
        /// Gets the maps.
        /// </summary>
        /// <value>The maps.</value>
        public MapCollection Maps 
        { 
            get 
            {
                // Created on first access and reused afterwards.
                if (_Maps == null) 
                { 
                    _Maps = new MapCollection(this); 
                }
                return _Maps; 
            } 
        }

        /// <summary>
        /// Gets or sets the root.
        /// </summary>
        /// <value>The root.</value>
        public Paper Root { get { return ((Paper)Creator.Current.CreateWrapper(MapView.MapContainer.Zeichenflaeche, this, true)); } }

        /// <summary>
        /// Gets the window.
        /// </summary>
        /// <value>The window.</value>
        public WindowlessComponent Window { get { return ((WindowlessComponent)Creator.Current.CreateWrapper(MapView.MapContainer.Root, this, true)); } }

        /// <summary>
        /// Gets or sets the target container for selection or action
        /// Do not set to Root if you want events to drill down, use Sheet. 
        /// </summary>
        /// <value>The lock selection container.</value>
        public bool LockSelectionContainer
        {
            get
            {
                return MapView.MapContainer.LockSelectionTarget;
            }
            set
            {
                MapView.MapContainer.LockSelectionTarget = value;
            }
        }
        /// <summary>
        /// Gets or sets the target container for selection or action
        /// Do not set to Root if you want events to drill down, use Sheet. 
        /// </summary>
        /// <value>The selection container.</value>
        public WindowlessComponent SelectionContainer
        {
            get
            {
                return ((WindowlessComponent)Creator.Current.CreateWrapper(MapView.MapContainer.SelectionTarget, this, true));
            }
            set
            {
                // Null clears the selection target.
                if (value == null) { MapView.MapContainer.SelectionTarget = null; return; }
                // Only components hosted in this sheet's MapContainer are accepted.
                if (!ReferenceEquals(value.Component.Control, MapView.MapContainer)) { throw new InvalidOperationException("Does not belong to this sheet"); }
                // Plain components are rejected: the target must be a WindowlessContainer.
                if (!(value.Component is WindowlessContainer)) { throw new NotSupportedException(); }   //not the root
                MapView.MapContainer.SelectionTarget = (WindowlessContainer)value.Component;
            }
        }


        public event SheetStatusChangedHandler SheetStatusChanged;
        private void mapView_StatusChanged(object sender, MapView_.StatusChangedEventArgs e)
        {
            // Null arguments raise no event.
            if (e is null) { return; }

            Invoker.InvokeEvent(SheetStatusChanged, this, new SheetStatusChangedEventArgs(e.Text, e.Position));
        }

        /// <summary>
        /// Gets or sets a value indicating whether the display scale is used.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the display scale is used; otherwise, <c>false</c>.
        /// </value>
        public bool UseDisplayScale
        {
            get
            {
                // Only the Display mode reads as true. Setting false always selects Paper.
                return MapView.MapContainer.Zeichenflaeche.ScaleCalculationMode == Zoomautomatik.ScaleCalculationModes.Display;
            }
            set
            {
                MapView.MapContainer.Zeichenflaeche.ScaleCalculationMode = value ? Zoomautomatik.ScaleCalculationModes.Display : Zoomautomatik.ScaleCalculationModes.Paper;
            }
        }
        #endregion ISheet members
        #endregion ISheet

        #region IDocumentProperty

        /// <summary>
        /// Occurs when the View (Zoom) changes.
        /// </summary>
        public event EventHandler ViewChanged;

        /// <summary>
        /// The MapView's own sender and arguments are dropped, so subscribers always receive the
        /// Sheet and empty arguments.
        /// </summary>
        private void mapView_ViewChanged(object sender, EventArgs e)
        {
            Invoker.InvokeEvent(ViewChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the Selection changes.
        /// </summary>
        public event EventHandler SelectionChanged;

        private void MapContainer_SelectionStateChanged(object sender, EventArgs e)
        {
            Invoker.InvokeEvent(SelectionChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs after the location has changed.
        /// </summary>
        public event EventHandler AfterPan;

        /// <summary>
        /// AfterPan follows Root's location changes. AfterZoom follows its viewport changes.
        /// </summary>
        private void Root_LocationChanged(object sender, EventArgs e)
        {
            Invoker.InvokeEvent(AfterPan, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs after the zoom changes.
        /// </summary>
        public event EventHandler AfterZoom;

        private void Root_ViewportChanged(object sender, EventArgs e)
        {
            Invoker.InvokeEvent(AfterZoom, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs after the drawing is finished.
        /// </summary>
        public event EventHandler Paint;

        /// <summary>
        /// Raised from the selection paint pass, so it fires once that drawing runs. The paint
        /// arguments are not passed on.
        /// </summary>
        private void MapContainer_CustomSelectionPaint(object sender, PaintEventArgsF e)
        {
            Invoker.InvokeEvent(Paint, this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the client bounds.
        /// </summary>
        /// <value>The client bounds.</value>
        public RectangleF ClientBounds => ((RectangleF)MapView.MapContainer.ClientRectangle);
        #endregion IDocumentProperty

        /// <summary>
        /// Occurs before the Selectionbehaviour Component Was Changed
        /// </summary>
        public event EventHandler BeforeSelectionContainerChanged;
        /// <summary>
        /// Occurs after the Selectionbehaviour Component Was Changed
        /// </summary>		
        public event EventHandler AfterSelectionContainerChanged;

        private void MapContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This string must match the container's property name exactly. If the property is
            // renamed, neither selection-container event fires any more.
            if (e.PropertyName == "SelectionTarget")
            {
                Invoker.InvokeEvent(AfterSelectionContainerChanged, this, EventArgs.Empty);
            }
        }

        private void MapContainer_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // PropertyChanging drives the Before event and PropertyChanged drives the After event,
            // so the two events always come in that order.
            if (e.PropertyName == "SelectionTarget")
            {
                Invoker.InvokeEvent(BeforeSelectionContainerChanged, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Dynamic member access from scripting clients is routed through AddInDynamicMetaObject.
        /// </summary>
        System.Dynamic.DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
        {
            return new AddInDynamicMetaObject(parameter, this);
        }

        /// <summary>
        /// TryGetMember
        /// </summary>
        protected override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            //translates binder.Name into a method, property or c_group_name
            if (GetType().GetMember(binder.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).FirstOrDefault() != null)
            {
                // A name that matches a public instance member of Sheet is not resolved here. That
                // way a layer whose caption equals a member name cannot shadow the member.
                result = null;
                return false;
            }

            // Names the base class resolves win over layer captions.
            if (base.TryGetMember(binder, out result)) { return true; }

            //weiterstöbern: //Layer anhand ihrer Caption suchen
            object lay = Easymap.AddIn.Common.LTComponentCollection.CreateLTComponentWrapper(((ILTContainer)Root.Component).FindByCaptionSP(binder.Name), Document);
            if (lay != null)
            {
                result = lay;
                return true;
            }

            // Unknown names fail the dynamic lookup.
            result = null;
            return false;
        }

        /// <summary>
        /// MOD_028 - Remove recursive references
        /// </summary>
        public override void Dispose()
        {
            // Clearing the invocation lists drops references to subscribers, so the Sheet and its
            // clients stop keeping each other reachable. base.Dispose runs last.
            ViewChanged = null;
            SelectionChanged = null;
            AfterPan = null;
            AfterZoom = null;
            Paint = null;

            AfterSelectionContainerChanged = null;
            BeforeSelectionContainerChanged = null;
            SheetStatusChanged = null;
            base.Dispose();
        }
    }
}
