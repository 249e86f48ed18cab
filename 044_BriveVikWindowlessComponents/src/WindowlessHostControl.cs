/*
 * Hosts a tree of windowless components in one WinForms control: a root container fills the client
 * area, and painting runs through a dirty region and two bitmaps per control held in static
 * caches. SetDirty calls collect into m_dirtyRegion. The Paint event reaches ScreenPaint, which
 * copies the cached selection bitmap to the screen, then either postpones rendering to paintTimer
 * or calls InternalScreenPaint. That renders the root into the hybrid bitmap clipped to the dirty
 * region, composites selections and highlights, and clears the region unless an interrupted
 * partial paint must continue. Mouse, key, drag and gesture handlers wrap WinForms arguments,
 * offer them to MessageHandlers, then send them to a captured, active or hit-tested component.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Touch;
using BriveVik.Common.Design;
using BriveVik.Common.DragDropHelper;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.GDI.Interop;
using BriveVik.Services;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Winforms.Graphics;
using Region = System.Drawing.Region;
using Rectangle = System.Drawing.Rectangle;
using Color = System.Drawing.Color;
using KnownColor = System.Drawing.KnownColor;
using GraphicsUnit = System.Drawing.GraphicsUnit;
using StringFormat = System.Drawing.StringFormat;
using StringAlignment = System.Drawing.StringAlignment;
using Bitmap = System.Drawing.Bitmap;
using SolidBrush = System.Drawing.SolidBrush;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

#endregion Using directives

namespace BriveVik.WindowlessComponents
	{
	/// <summary>
	/// Description of WindowlessHostControl.
	/// </summary>
	public class WindowlessHostControl
		: LTComponentUserControl,
		ILTContainer, // <- Wird gebraucht, damit Items beim Undo den Container findet
		IXmlSerializable,
		INotifyPropertyChanging,
		INotifyPropertyChanged,
		IInteractiveWindowlessHost,
		IWindowlessHost,
		ILTComponent,
		IServiceProvider,
		IHasDrawingFactory,
		IWindowlessHostEventSink,
		IInteractivePanModeDisplay,
		ISupportInitialize,
		IServiceProviderSite
		{
		/// <summary>
		/// Window message numbers for gesture notification and gesture input. WndProc compares each
		/// incoming message against them before the base class processes it.
		/// </summary>
		private const int WM_GESTURENOTIFY = 0x011A;
		private const int WM_GESTURE = 0x0119;
		/// <summary>
		/// Lower bound for each side of ClientRectangleSafe, so the root location and both cached
		/// bitmaps keep a usable size even for a tiny control. For example, a control 0 by 30
		/// pixels yields a 50 by 50 rectangle.
		/// </summary>
		private const int minRootSize = 50;

		/// <summary>
		/// Capacity passed to both static bitmap caches below.
		/// </summary>
		public static readonly int BitmapCacheMaxItems = 5;
		/// <summary>
		/// Both caches are keyed by the control instance. _HybridBitmapCache holds the rendered
		/// component content. _SelectionBitmapCache holds a copy of that content with selections
		/// drawn on top, and it is the bitmap that reaches the screen. Every lookup here treats a
		/// null result as a miss, so code that reads them must cope with an entry being absent.
		/// </summary>
		private static Cache<HybridBitmap> _SelectionBitmapCache = new Cache<HybridBitmap>( BitmapCacheMaxItems );
		private static Cache<HybridBitmap> _HybridBitmapCache = new Cache<HybridBitmap>( BitmapCacheMaxItems );

		/// <summary>
		/// Shared by all instances and created on first use by StringFormatErrorText.
		/// </summary>
		private static StringFormat _stringFormatErrorText = null;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Fires ScreenPaintDelayed once painting has been quiet for its interval. ResetPaintTimer
		/// restarts it on every postponed paint, and InternalScreenPaint stops it.
		/// </summary>
		private System.Windows.Forms.Timer paintTimer;
		private LocalizedText localizedTextPaintCancelled;
		/// <summary>
		/// One-shot timer that raises Mouse_Hover after the mouse rests. UpdateMouseHoverPos
		/// starts, restarts or stops it.
		/// </summary>
		private System.Windows.Forms.Timer mouseHoverTimer;

		/// <summary>
		/// Delegate types used only to marshal SetDirty and Redraw onto the UI thread through
		/// Invoke.
		/// </summary>
		private delegate void delegateVoidPNone();
		private delegate void delegateVoidPParallelogram(ParallelogramF par);
		private delegate void delegateVoidVoid();

		/// <summary>
		/// Default-WindowlessComponentFactory
		/// </summary>
		public static WindowlessComponentFactory DefaultFactory { get; private set; } = new WindowlessComponentFactory();

        /// <summary>
        /// Set at the start of Dispose. RaisePropertyChanging and RaisePropertyChanged check it, so
        /// property setters that run during teardown, such as Factory, raise no events.
        /// </summary>
        protected bool IsDisposing { get; set; }

		/// <summary>
		/// refaktorisiert auf disposeing
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
			{
            // Set before anything else so that the setters called below stay silent.
            IsDisposing = true;
		    // With disposing false, only the base class runs. No managed members are touched.
		    if(!disposing)
			    {
				// Derived class dispose
				base.Dispose(disposing);
				return;
			}
			// The static weak event would otherwise keep calling OnInitialSmoothingModeChanged for
			// this instance.
			InitialSmoothingModeChanged -= new EventHandler(OnInitialSmoothingModeChanged);
            // Both caches are keyed by this instance, so removing the entries releases the bitmaps
            // that belong to this control.
            _HybridBitmapCache.Remove(this);
            _SelectionBitmapCache.Remove(this);
			m_zoomTarget = null;
			m_selectionTarget = null;
		    m_measurementTarget = null;

			selectedObjects.Clear();
			// The setter rejects null, and because IsDisposing is already true it raises no
			// property events.
			Factory = DefaultFactory;
			Click -= WindowlessHostControl_Click;
			DoubleClick -= WindowlessHostControl_DoubleClick;
			QueryContinueDrag -= WindowlessHostControl_QueryContinueDrag;
			DragOver -= WindowlessHostControl_DragOver;
			MouseDown -= WindowlessHostControl_MouseDown;
			MouseMove -= WindowlessHostControl_MouseMove;
			DragDrop -= WindowlessHostControl_DragDrop;
			Resize -= WindowlessHostControl_Resize;
			KeyUp -= WindowlessHostControl_KeyUp;
			KeyPress -= WindowlessHostControl_KeyPress;
			Paint -= WindowlessHostControl_Paint;
			MouseUp -= WindowlessHostControl_MouseUp;
			GiveFeedback -= WindowlessHostControl_GiveFeedback;
			KeyDown -= WindowlessHostControl_KeyDown;
			GestureNotify = null;
			DragEnter -= WindowlessHostControl_DragEnter;

			m_MessageHandlers.Clear();

				if (components != null)
					{
					components.Dispose();
					}

				if (m_root != null)
					{
					// Change notifications are suspended before the root is disposed, so disposing
					// it does not report changes back into a host that is half torn down.
					m_root.SuspendChangedEvent();
					m_root.Dispose();
					m_root = null;
					}

				if (m_items != null)
					{
					m_items.Dispose();
					}
				m_items = null;

				MyQueryContinueDrag = null;
				MyMouseUp = null;
				MyMouseMove = null;
				MyMouseDown = null;
				MyKeyUp = null;
				MyKeyPress = null;
				MyKeyDown = null;
				MyGiveFeedback = null;
				MyDragOver = null;
				MyDragDrop = null;
				MyDoubleClick = null;
				CustomSelectionPaint = null;

				PropertyChanged = null;
				PropertyChanging = null;
				StructureChanged = null;
				SelectionStateChanged = null;
				StructureChanged = null;
				SelectionStateChanged = null;
				CustomPaint = null;
				BeforePaintContent = null;
				ComponentActionStarted = null;
				StartDragDropRequested = null;
				ComponentChanged = null;

				ServiceProvider = null;
				MaskChanging = null;
				ComponentMaskChanged = null;
				PaintError = null;
				AfterPaintContent = null;
				ComponentActionStarted = null;
				GestureNotify = null;
			base.Dispose(disposing);
			}

		/// <summary>
		/// Subclassed um Touch nachzurüsten
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc( ref Message m )
			{
			// Gesture messages are inspected here and then still passed to base.WndProc, so
			// default processing always happens after the control's own handling.
			if (m.Msg == WM_GESTURENOTIFY)
				{
				HandleWmGestureNotify( ref m );
				}
			if (m.Msg == WM_GESTURE)
				{
				HandleWmGesture( ref m );
				}
			base.WndProc( ref m );
			}

		private void HandleWmGestureNotify(ref Message m)
			{
			// The arguments start out with the current AllowedPanGestures. Handlers may change the
			// value, and the result is written back through the property setter, which pushes it
			// to the window only when it differs.
			var gestureNotify = new GestureNotifyEventArgs( m );
			gestureNotify.AllowedPanGestures = AllowedPanGestures;
			OnGestureNotify( gestureNotify );
			AllowedPanGestures = gestureNotify.AllowedPanGestures;
			}

		private void HandleWmGesture(ref Message m)
			{
			// GetGestureInfo may return null. A switch on a null value matches no case, so only
			// Begin and End messages change IsGestureActive.
			GestureConfig.GestureInfo gestureInfo = GestureConfig.GetGestureInfo( ref m );
			switch (gestureInfo?.Type)
				{
				case GestureConfig.GestureType.Begin:
					IsGestureActive = true;
					break;
				case GestureConfig.GestureType.End:
					IsGestureActive = false;
					break;
				}
			
			}

		protected override void OnHandleCreated( EventArgs e )
			{
			base.OnHandleCreated( e );
			// The field is first set to all bits so that the setter's equality check sees a
			// change. The next line then really calls GestureConfig with None on the newly created
			// handle.
			m_allowedPanGestures = unchecked((PanGestures)(-1));
			AllowedPanGestures = PanGestures.None;
			}

		/// <summary>
		/// Left empty so WinForms does not erase the background. The painting code fills the
		/// background itself, through FillGraphicsBackground or by copying the cached bitmap.
		/// </summary>
		protected override void OnPaintBackground( PaintEventArgs pevent )
			{
			}

		static WindowlessHostControl( )
			{
			// Created before any instance exists, because every constructor subscribes to it.
			InitialSmoothingModeChanged = new WeakEvent<EventHandler>();
			}

		/// <summary>
		/// Constructor
		/// </summary>
		public WindowlessHostControl( )
			{
			// Created first, because the root is added to it further down and must be the first
			// item.
			m_items = new LTComponentCollection( this );

			SetStyle(ControlStyles.StandardDoubleClick, true);

			// Built-in double buffering is switched off because the control buffers through its
			// own hybrid bitmaps.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, false); // muss am Ende sein!!
			DoubleBuffered = false;
			BackColor = Color.FromKnownColor( KnownColor.AppWorkspace );
			m_ReadOnly = false;
			m_Selectable = true;
			m_ShowProperties = true;

			InitializeComponent();
			InitializeComponent2();

			// Replaces the name set by InitializeComponent with a unique one. Components are
			// looked up by name, for example in ReadXml.
			Name = Guid.NewGuid( ).ToString( );

			// Builds a new pen from the stored settings through DefaultHighlightPen. Later changes
			// to the stored default do not touch this instance's pen.
			HighlightPen = DefaultHighlightPen;

            // Exceptions while setting up the root are only traced, so the constructor completes
            // even when the root ends up unconfigured.
            m_root = new WindowlessRoot( this );
			try
				{
				m_root.Caption = "Root";
				m_zoomTarget = m_root;
				m_items.Add( m_root ); // Wichtig is, das root als erstes da ist!!

				SetDirtyInfinite( );
				// The root takes the size of the client area, clamped by ClientRectangleSafe. The
				// whole area was just marked dirty, so the first paint renders everything.
				m_root.Location = new ParallelogramF( ClientRectangleSafe.ToRectangleF().FromGDI() );
				TraceHelper.Assert(m_root.DefaultViewport != null);
				m_root.ResetView();
				}
			catch (Exception ex)
				{
				TraceHelper.TraceError(ex);
				}

			// Any change of the static drawing mode marks this instance fully dirty.
			InitialSmoothingModeChanged += new EventHandler(OnInitialSmoothingModeChanged);

			// Changing the selection or highlight collection only sets the matching dirty flag and
			// invalidates. The actual redraw happens in internalPaintCachedBitmap.
			SelectedObjects.Changed += ((s, e) => this.InvalidateSelection());
			HighlightedObjects.Changed += ((s, e) => this.InvalidateHighlight());
			}

		/// <summary>
		/// Creates both timers and the localized cancel text in the components container, so
		/// Dispose releases them. It then wires every WinForms event the control handles.
		/// paintTimer starts at 500 ms; StopPaintTimer later lowers it.
		/// </summary>
		private void InitializeComponent( )
			{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WindowlessHostControl));
			paintTimer = new System.Windows.Forms.Timer(components);
			localizedTextPaintCancelled = new LocalizedText(components);
			mouseHoverTimer = new System.Windows.Forms.Timer(components);
			SuspendLayout();
			// 
			// paintTimer
			// 
			paintTimer.Interval = 500;
			paintTimer.Tick += paintTimer_Tick;
			// 
			// localizedTextPaintCancelled
			// 
			resources.ApplyResources(localizedTextPaintCancelled, "localizedTextPaintCancelled");
			// 
			// mouseHoverTimer
			// 
			mouseHoverTimer.Tick += mouseHoverTimer_Tick;
			// 
			// WindowlessHostControl
			// 
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources(this, "$this");
			BackgroundImage = null;
			Name = "WindowlessHostControl";
			DoubleClick += WindowlessHostControl_DoubleClick;
			MouseLeave += WindowlessHostControl_MouseLeave;
			QueryContinueDrag += WindowlessHostControl_QueryContinueDrag;
			Paint += WindowlessHostControl_Paint;
			PreviewKeyDown += WindowlessHostControl_PreviewKeyDown;
			DragOver += WindowlessHostControl_DragOver;
			Click += WindowlessHostControl_Click;
			MouseMove += WindowlessHostControl_MouseMove;
			DragDrop += WindowlessHostControl_DragDrop;
			KeyUp += WindowlessHostControl_KeyUp;
			MouseDown += WindowlessHostControl_MouseDown;
			Resize += WindowlessHostControl_Resize;
			KeyPress += WindowlessHostControl_KeyPress;
			DragLeave += WindowlessHostControl_DragLeave;
			MouseUp += WindowlessHostControl_MouseUp;
			GiveFeedback += WindowlessHostControl_GiveFeedback;
			KeyDown += WindowlessHostControl_KeyDown;
			BackColorChanged += WindowlessHostControl_BackColorChanged;
			GestureNotify += WindowlessHostControl_GestureNotify;
			DragEnter += WindowlessHostControl_DragEnter;
			ResumeLayout(false);
			}

		/// <summary>
		/// Subscribes to the control's own ComponentChanged event so that deleting a container can
		/// reset the selection and zoom targets.
		/// </summary>
		private void InitializeComponent2( )
			{
			ComponentChanged += WindowlessHostControl_ComponentChanged;
			}

		private void WindowlessHostControl_ComponentChanged( object sender, LTComponentChangedEventArgs e )
			{
			// Only deletions are handled. Other change categories pass through untouched.
			if (e.Category == ChangeCategory.Delete)
				WindowlessHostControl_ComponentDeleted(sender, e);
			}

		private void WindowlessHostControl_ComponentDeleted( object sender, EventArgs e )
			{
			// Only containers can be selection or zoom targets, so other deleted components are
			// ignored.
			WindowlessContainer wc = sender as WindowlessContainer;
			if (wc == null)
				return;

			if (SelectionTarget == wc)
				{
				// The lock is released first, because the SelectionTarget setter ignores every
				// assignment while it is locked. The target then falls back to Root.
				LockSelectionTarget = false;
				SelectionTarget = Root;
				}

			if (ZoomTarget == wc)
				{
				ZoomTarget = Root;
				}
			}

		/// <summary>
		/// Runs from a timer, so errors are reported here instead of being thrown into the message
		/// loop.
		/// </summary>
		private void paintTimer_Tick( object sender, EventArgs e )
			{
			try
				{
				ScreenPaintDelayed( );
				}
			catch (Exception ex)
				{
				TraceHelper.TraceAndReportError( ex, true, false );
				}
			}

		private void OnInitialSmoothingModeChanged( object sender, EventArgs e )
			{
			SetDirty( );
			}

		private void WindowlessHostControl_Paint( object sender, PaintEventArgs e )
			{
			try
				{
				ScreenPaint( e );
				}
			catch (Exception ex)
				{
				TraceHelper.TraceAndReportError( ex, true, false );
				}
			}

		/// <summary>
		/// Walks up the parent chain to the first Form. Without one it reports Normal, so a control
		/// that is not hosted in a form is treated as visible.
		/// </summary>
		private FormWindowState WindowState
			{
			get
				{
				Control parent = this;
				while (parent != null && !(parent is Form))
					parent = parent.Parent;

				if (parent == null)
					{
					WindowlessComponentTrace.TraceInformation("Kein Form-Parent gefunden\n");
					return FormWindowState.Normal;
					}

				return (parent as Form).WindowState;
				}
			}

		private void WindowlessHostControl_Resize(object sender, EventArgs e)
			{
			try
				{
				// Resizes while minimized or at zero width or height are ignored, so the root
				// location is not shrunk to an empty area that would have to be restored later.
				if (DesignMode)
					return;

				if (WindowState == FormWindowState.Minimized
					|| Width == 0
					|| Height == 0)
					return;

				if (m_root != null)
					{
					m_root.Location = new ParallelogramF(ClientRectangleSafe.FromGDI());
					}

				// A resize changes the whole layout. Everything is marked dirty, and the saved
				// state of an interrupted paint is dropped because it refers to the old geometry.
				SetDirtyInfinite( );
				InvalidatePartialPaintState();
				Invalidate();
				}
			catch (Exception ex)
				{
				TraceHelper.TraceError(ex);
				}
			}


		internal void InternalRaiseChanged(object sender, LTComponentChangedEventArgs args)
			{
			RaiseChanged(sender, args);
			}

		/// <summary>
		/// Items
		/// </summary>
		public LTComponentCollection Items
			{
			get
				{
				return this.m_items;
				}
			}

		/// <summary>
		/// Asks the external ServiceProvider first. Only when it has no answer does it fall back to
		/// the control itself for Control and IWin32Window, and to a new ControlGraphicsSource,
		/// created on every call, for IMeasurementGraphicsSource. Any other type yields null.
		/// </summary>
		protected virtual object InternalGetService( Type serviceType)
			{
			object result = ServiceProvider?.GetService(serviceType);

			if (result != null)
				return result;

			if (serviceType == typeof(Control))
				return this;
			if (serviceType == typeof(IWin32Window))
				return this;
			if (serviceType == typeof(IMeasurementGraphicsSource))
				return new ControlGraphicsSource(this);

			return null;
			}

		/// <summary>
		/// Hides the base GetService, so callers typed as this control see the host lookup first
		/// and the base lookup only when that finds nothing.
		/// </summary>
		public new object GetService(Type serviceType)
			{
			object found = InternalGetService(serviceType);
			if (found != null)
				return found;
			return base.GetService(serviceType);
			}

		public override XmlSchema GetSchema()
			{
			return null;
			}

		/// <summary>
		/// Attributes are read before the child elements, while the reader still sits on the start
		/// element. The Root element is routed to m_root, and all other elements go to the base
		/// class.
		/// </summary>
		public override void ReadXml(XmlReader reader)
			{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			string selectionTarget = helper.GetAttribute("SelectionTarget");
			string zoomTarget = helper.GetAttribute("ZoomTarget");
			bool lockSelectionTarget = helper.GetAttribute("LockSelectionTarget", false);

			helper.AddCustomHandler("Root", m_root.ReadXml);
			helper.ReadElements(base.ReadXml);

			// Der Aufruf von Findby... ist wichtig, weil im Zweifel der übergebene null ist
			SelectionTarget = LTComponentHelper.FindComponentByName(this, selectionTarget) as WindowlessContainer;
			// Target names are resolved only after all elements are loaded, so components created
			// by the read can be found. The as casts give null when a name matches a component of
			// the wrong type.
			ZoomTarget = LTComponentHelper.FindComponentByName(this, zoomTarget) as WindowlessZoomableContainer;

			// LockSelectionTarget darf erst true sein wenn ein Selection-target vorhanden ist
			if (SelectionTarget != null)
				LockSelectionTarget = lockSelectionTarget;

			// A parameterless GDI+ Region is infinite. SetDirty(Region) clips it to the control,
			// so the whole client area becomes dirty after loading.
			SetDirty(new Region());
			}
		
    	/// <summary>
    	/// Mirrors ReadXml. Target names and the lock flag are written as attributes before the
    	/// base content and the Root element, and a missing target is written as a null name.
    	/// </summary>
    	public override void WriteXml(XmlWriter writer)
			{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteAttributeString("SelectionTarget", SelectionTarget == null ? null : SelectionTarget.Name);
			helper.WriteAttributeString("ZoomTarget", ZoomTarget == null ? null : ZoomTarget.Name);
			helper.WriteAttributeString("LockSelectionTarget", this.LockSelectionTarget);
			helper.WriteBaseClass(base.WriteXml);

			helper.Write("Root", m_root, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true});
			}

		//
		// IWindowlessHost
		//
		BriveVik.Drawing.Rectangle IWindowlessHost.Bounds
			{
			get
				{
				return this.Bounds.FromGDI();
				}
			set
				{
				this.Bounds = value.ToGDI();
				}
			}
		void IInteractiveWindowlessHost.Invalidate( BriveVik.Drawing.Rectangle rect )
			{
			Invalidate(rect.ToGDI());
			}

		void IInteractiveWindowlessHost.Invalidate( )
			{
			Invalidate();
			}

		/// <summary>
		/// Wraps a fresh GDI+ Graphics. The caller owns the wrapper and must dispose it.
		/// </summary>
		IGraphics IWindowlessHost.CreateGraphics( )
			{
			System.Drawing.Graphics gdiG = CreateGraphics();
			WFGraphics g = new WFGraphics(gdiG);
			return g;
			}

		/// <summary>
		/// Empty means the resolution has not been measured yet. The first call measures it once
		/// and every later call returns the cached value.
		/// </summary>
		private SizeF _outputResolution = SizeF.Empty;
		SizeF IWindowlessHost.GetOutputResolution()
			{
			if (!_outputResolution.IsEmpty)
				return _outputResolution;

			using (System.Drawing.Graphics gdi = CreateGraphics())
				{
				_outputResolution = new SizeF(gdi.DpiX, gdi.DpiY);
				return _outputResolution;
				}
			}


		/// <summary>
		/// BeginInit
		/// </summary>
		public virtual void BeginInit()
			{
			// BeginInit pushes the current EnablePaint value and EndInit pops it, so nested pairs
			// restore values in order. An EndInit without a matching BeginInit pops an empty
			// Stack, which throws InvalidOperationException.
			m_oldEnablePaint.Push(this.EnablePaint);
			this.EnablePaint = false;
			}

		Stack<bool> m_oldEnablePaint =  new Stack<bool>();

		/// <summary>
		/// EndInit
		/// </summary>
		public virtual void EndInit()
			{
			// Re-enabling through the setter marks everything dirty, so a paint follows the
			// outermost EndInit.
			EnablePaint = m_oldEnablePaint.Pop();
			}


		/// <summary>
		/// Region.IsEmpty is evaluated against the given Graphics, which is why pixel units are
		/// required. A null dirty region counts as clean.
		/// </summary>
		private bool InternalIsDirty(System.Drawing.Graphics g)
			{
			if (g == null)
				throw new ArgumentNullException("g");

			TraceHelper.Assert(g.PageUnit == GraphicsUnit.Pixel);

			bool dirty = m_dirtyRegion != null && !m_dirtyRegion.IsEmpty(g);
			return dirty;
			}

		/// <summary>
		/// IsDirty
		/// </summary>
		public bool IsDirty
			{
			get
				{
				using (System.Drawing.Graphics g = CreateGraphics())
					{
					g.PageUnit = GraphicsUnit.Pixel;
					return InternalIsDirty(g);
					}
				}
			}

		/// <summary>
		/// Only marks the region. It neither invalidates the window nor drops the partial paint
		/// state; callers do that when they need it.
		/// </summary>
		private void SetDirtyInfinite()
			{
			if (m_dirtyRegion == null)
				m_dirtyRegion = new Region();

			m_dirtyRegion.MakeInfinite();
			}


		/// <summary>
		/// SetDirty
		/// </summary>
		public void SetDirty()
			{
			if (base.InvokeRequired)
				{
				Invoke(new delegateVoidPNone(SetDirty), new object[] { });
				return;
				}

			InvalidatePartialPaintState();
		    SetDirtyInfinite();

		    Invalidate();
			}

		/// <summary>
		/// SetDirty
		/// </summary>
		public void SetDirty(ParallelogramF par)
			{
			if (base.InvokeRequired)
				{
				Invoke(new delegateVoidPParallelogram(SetDirty), new object[] { par });
				return;
				}

			if (par.IsEmpty())
				return;

			try
				{
				ParallelogramF newPar = par.Normalized.Inflate(InvalidateExtraPixel);
				s_dbgPar = par;
				SetDirty(newPar.ToRgn(DrawingFactory).ToGDI());
				InvalidateExtra(par);
				}
			catch (Exception ex)
				{
				TraceHelper.TraceError(ex);
				SetDirty();
				}
			}

		static ParallelogramF s_dbgPar;

		/// <summary>
		/// SetDirty
		/// </summary>
		private void SetDirty(Region rgn)
			{
			InvalidatePartialPaintState();

			System.Drawing.Graphics g = CreateGraphics();
			g.PageUnit = GraphicsUnit.Pixel;
			try
				{
				rgn.Intersect(new System.Drawing.Rectangle(0, 0, Width, Height));
				bool isEmpty = rgn.IsEmpty(g);
				if (isEmpty)
					return;

				// When no dirty region exists yet, the clipped region itself becomes the dirty
				// region and the union counter starts at zero.
				if (m_dirtyRegion == null)
					{
					TraceHelper.Assert(false, "Kommt das vor ??");
					m_dirtyRegion = rgn;
					nDirtyPartsCount = 0;
					return;
					}
				else
					{
					try
						{
						m_dirtyRegion.Union(rgn);
						}
					catch (Exception ex)
						{
						TraceHelper.TraceError(ex);
						SetDirty();
						return;
						}

					nDirtyPartsCount++;

					// Caps region complexity. After more than 20 unions, the region is replaced by
					// its bounding box and counting restarts at 1. For example, 21 scattered small
					// rectangles collapse into one rectangle that covers them all, trading extra
					// repainting for cheaper clipping.
					if (nDirtyPartsCount > 20)
						{
						m_dirtyRegion = new Region(m_dirtyRegion.GetBounds(g));
						nDirtyPartsCount = 1;
						}
					}
				}
			catch (Exception ex)
				{
				TraceHelper.TraceError(ex);
				}
			finally
				{
				g.Dispose();
				}
			}

		/// <summary>
		/// Called after a paint that completed without interruption. It releases the old region,
		/// starts again from an empty one, and clears the union counter and any saved partial
		/// paint.
		/// </summary>
		protected void ResetDirtyRegion()
			{
			InvalidatePartialPaintState();

			m_dirtyRegion?.Dispose();
			m_dirtyRegion = new Region();
			m_dirtyRegion.MakeEmpty();
			nDirtyPartsCount = 0;
			}

		/// <summary>
		/// Number of unions since the last reset or collapse. Checked against 20 in
		/// SetDirty(Region).
		/// </summary>
		int nDirtyPartsCount = 0;
		/// <summary>
		/// Accumulated area that still needs rendering, in client pixels. Null and empty both count
		/// as clean.
		/// </summary>
		protected Region m_dirtyRegion;

		/// <summary>
		/// Non-null only between an interrupted paint and the paint that continues it.
		/// PreparePartialPaint consumes it, and every dirty change clears it.
		/// </summary>
		private InterruptedPaintState m_nextPartialPaintState;
		/// <summary>
		/// Set after a pan preview has drawn a shifted bitmap. While it is set,
		/// internalPaintCachedBitmap refuses to show the cache, until CloseRedirectedGraphics
		/// clears it after a real render.
		/// </summary>
		private bool _dontUseCachedBitmapUntilRenewal;
		/// <summary>
		/// Guards ScreenPaint against reentrancy, including paint events triggered by
		/// Parent.DrawToBitmap in FillGraphicsBackground.
		/// </summary>
		private bool m_bPainting;
		/// <summary>
		/// Union of clip areas across postponed paints. It is kept while an interrupted paint is
		/// pending, so the continuation repaints the same area.
		/// </summary>
		private Region m_PaintTimerClipRegion;

		/// <summary>
		/// Partial painting needs incremental drawing, a normal draw action and the cached bitmap,
		/// because intermediate progress is shown by copying the hybrid bitmap to the screen.
		/// </summary>
		private bool IsPartialPaintSupported(PaintArgs e)
			{
			return m_DrawIncremental
				&& e.DrawAction == DrawAction.DrawNormal
				&& m_DrawCached;
			}

		private bool IsPartialPaintBreakAllowed(PaintArgs e)
			{
			return IsPartialPaintSupported(e);
			}

		/// <summary>
		/// Installed as PaintPartialFunc and polled by the painting code. It is throttled to once
		/// per PartialPaintInterval. With the defaults, a paint started at tick 10000 and polled at
		/// 10400 continues silently. At 11200 the bitmap is copied to the screen, and since 1200 ms
		/// exceeds BreakPaintAfter (500) it returns Break. So with default values the first visible
		/// update also interrupts the paint.
		/// </summary>
		private PaintPartialResults PaintPartial(PaintArgs e, System.Drawing.Graphics originalGraphics)
			{
			if (!IsPartialPaintSupported(e))
				return PaintPartialResults.Continue;
			if (originalGraphics == null)
				return PaintPartialResults.Continue;
			var pps = e.PartialPaintSupport;
			if (pps == null)
				return PaintPartialResults.Continue;

			HybridBitmap hb = _HybridBitmapCache[this];
			if (hb == null)
				return PaintPartialResults.Continue;

			int tc = Environment.TickCount;
			int nDiff = tc - pps.LastPartialPaint;
			if (nDiff < PartialPaintInterval)
				return PaintPartialResults.Continue;

			// Zeigern wir mal das buffer bitmap
			try
				{
				hb.BitBlt(originalGraphics, ClientRectangleSafe, 0, 0);
				}
			catch (Exception ex)
				{
				TraceHelper.TraceError(ex);
				// A failed copy discards the bitmap, so the next paint rebuilds it through
				// RedirectToBitmapGraphics.
				_HybridBitmapCache.Remove(this);
				}

			pps.LastPartialPaint = tc;

			if (IsPartialPaintBreakAllowed(e))
				{
				int nDiff2 = tc - pps.StartedPaint;
				if (nDiff2 > BreakPaintAfter)
					{
					return PaintPartialResults.Break;
					}
				}

			return PaintPartialResults.Continue;
			}

		/// <summary>
		/// Forgets the saved continuation, so the next paint starts from the beginning. Called
		/// whenever the dirty area changes, because the saved progress no longer matches it.
		/// </summary>
		private void InvalidatePartialPaintState()
			{
			m_nextPartialPaintState = null;
			}

		/// <summary>
		/// Prepares partial painting for one pass: the poll callback, and start times for the
		/// throttle and break checks. When a previous pass was interrupted, its saved state is
		/// handed over in Continued mode, output on the graphics is suspended, and the saved state
		/// is cleared so it is used only once.
		/// </summary>
		private void PreparePartialPaint(PaintArgs paintArgs, System.Drawing.Graphics originalGraphics )
			{
			if (!IsPartialPaintSupported(paintArgs))
				return;

		    paintArgs.PaintPartialFunc = (pa) => PaintPartial(pa, originalGraphics);

			PartialPaintSupport pss = new PartialPaintSupport();
			pss.StartedPaint = Environment.TickCount;
			pss.LastPartialPaint = pss.StartedPaint;

			if (m_nextPartialPaintState != null)
				{
				pss.InterruptedPaintState = m_nextPartialPaintState;
				pss.InterruptedPaintMode = InterruptedPaintModes.Continued;
				paintArgs.Graphics.SuspendOutput();
				m_nextPartialPaintState = null;
				}

		    paintArgs.PartialPaintSupport = pss;
			}

		/// <summary>
		/// After an interrupted pass, output is resumed, so the later selection copy and custom
		/// painting reach the surface.
		/// </summary>
		private void ReworkPartialPaint(PaintArgs paintArgs)
			{
			if (!paintArgs.IsOutputInterrupted())
				return;

			IGraphics g = paintArgs.Graphics;

			TraceHelper.Assert(IsPartialPaintBreakAllowed(paintArgs));
			TraceHelper.Assert( g.IsOutputSuspended() );
			g.ResumeOutput();
			TraceHelper.Assert(!g.IsOutputSuspended());
			}

		/// <summary>
		/// After an interrupted pass, saves its state and invalidates the accumulated clip area, so
		/// WinForms sends another Paint that continues the work. Because m_nextPartialPaintState is
		/// then non-null, InternalScreenPaint keeps both the dirty region and the clip region.
		/// </summary>
		private void InvokeContinuedPaint(PaintArgs paintArgs)
			{
			if (!paintArgs.IsOutputInterrupted())
				return;

			if (paintArgs.PartialPaintSupport?.InterruptedPaintState == null)
				return;

			TraceHelper.Assert(IsPartialPaintBreakAllowed(paintArgs));
			if (!IsPartialPaintBreakAllowed(paintArgs))
				return;

			m_nextPartialPaintState = paintArgs.PartialPaintSupport.InterruptedPaintState;

			base.Invalidate(m_PaintTimerClipRegion);
			}

		private void InternalDiscardCachedBitmap()
			{
            _HybridBitmapCache.Remove(this);
            _SelectionBitmapCache.Remove(this);
			}

		/// <summary>
		/// internalPaintCachedBitmap
		/// gOutput kann clipRect oder singleComponentBounds sein
		/// </summary>
		/// <param name="gOutput"></param>
		/// <param name="cachedBitmapDelta"></param>
		/// <param name="forceRedrawMain"></param>
		/// <returns></returns>
		protected bool internalPaintCachedBitmap(System.Drawing.Graphics gOutput, Rectangle cachedBitmapDelta, bool forceRedrawMain)
			{
			if (_dontUseCachedBitmapUntilRenewal)
				return false;

			int tc = Environment.TickCount;

			HybridBitmap hybridBitmap = _HybridBitmapCache[this];
			HybridBitmap selBitmap = _SelectionBitmapCache[this];
			if (hybridBitmap == null || selBitmap == null)
				{
				SetDirtyInfinite();
				_SelectionDirty = true;
				return false;
				}

			// The cursor is hidden only while it is over the control, and it is shown again in the
			// finally block below.
			HideCursor();

			Rectangle sourceRect = ClientRectangleSafe;
			Rectangle destRect = CalcHybridBitmapRect(hybridBitmap, sourceRect, gOutput);

			using (var otel = Telemetry.StartOperation("WindowlessHostControl.internalPaintCachedBitmap"))
				{
				try
					{
					otel.SkipOnSuccess = true;

					bool drawSelection = false;
					bool drawMain = false;
					// A clean region, or uncached drawing, means the screen only needs the
					// selection layer; it is rebuilt when marked dirty. When dirty content is
					// still pending, only drawSelection is set.
					if (!InternalIsDirty(gOutput) || !m_DrawCached)
						{
						// Keine Änderungen. Zeige SelectionBitmapCache
						if (_SelectionDirty)
							{
							drawSelection = true;
							drawMain = true;
							}
						}
					else
						{
						if (_SelectionDirty)
							drawSelection = true;
						}

					// The hybrid bitmap differs in size from the client area, which happens only
					// with DrawDelayed on. A new selection bitmap at client size receives a scaled
					// copy, and selections are redrawn on it.
					if (destRect != sourceRect)
						{
						// Fülle neu im sourceRect
						selBitmap = new HybridBitmap(sourceRect.Width, sourceRect.Height, gOutput);
						_SelectionBitmapCache[this] = selBitmap;
						drawMain = true;
						drawSelection = false;
						_SelectionDirty = true;
						}
					else
						{
						// A non-empty delta comes from a pan preview. The stored content is
						// shifted or scaled into place, and the selections are drawn again over
						// it.
						if (!cachedBitmapDelta.IsEmpty)
							{
							// Everything is in the bitmap. Just scale
							drawMain = true;
							drawSelection = false;
							_SelectionDirty = true;
							}
						else
							{
							if (forceRedrawMain)
								{
								drawMain = true;
								drawSelection = true;
								// While a partial paint is pending, the selection is not marked
								// dirty, so the unfinished content is not overlaid with selections
								// yet.
								if (m_nextPartialPaintState == null)
									{
									_SelectionDirty = true;
									}
								}
							}
						}

					if (drawMain || drawSelection)
						{
						using (System.Drawing.Graphics selGraphics = selBitmap.GetGraphics())
							{
							selGraphics.PageUnit = GraphicsUnit.Pixel;
							// The selection bitmap is rebuilt from scratch: cleared with
							// BackColor, then the hybrid bitmap copied in.
							selGraphics.Clear(this.BackColor);

							try
								{
								if (destRect != sourceRect)
									{
									hybridBitmap.StretchBlt(selGraphics, destRect, new Rectangle(0, 0, hybridBitmap.GetWidth(), hybridBitmap.GetHeight()));
									}
								else
								{
								// A delta with a size is used as the source rectangle and
								// stretched over the client area. With only an offset, for example
								// (30, 0, 0, 0), the bitmap is copied shifted by X and Y instead.
								if (!cachedBitmapDelta.Size.IsEmpty)
									{
									if (PerformanceMonitor != null) PerformanceMonitor.BeginAction("hybridBitmap.StretchBlt");
											hybridBitmap.StretchBlt(selGraphics, destRect, cachedBitmapDelta);
									if (PerformanceMonitor != null) PerformanceMonitor.EndAction("hybridBitmap.StretchBlt");
									}
								else
									{
									if (PerformanceMonitor != null) PerformanceMonitor.BeginAction("hybridBitmap.BitBlt");
										hybridBitmap.BitBlt(selGraphics, sourceRect, cachedBitmapDelta.X, cachedBitmapDelta.Y);
									if (PerformanceMonitor != null) PerformanceMonitor.EndAction("hybridBitmap.BitBlt");
									}
							}
								}
							catch (Exception ex)
								{
								TraceHelper.TraceAndReportError(ex, true, true);
								otel.Success = false;
								_HybridBitmapCache.Remove(this);
								hybridBitmap = null;
								}

							// Selections are drawn only on the drawMain path and only when the
							// selection is dirty. Drawing them also marks highlights dirty,
							// because the highlights sit on top of the newly built layer.
							if (drawMain)
								{
								int tc2 = Environment.TickCount;
								if (_SelectionDirty)
									{
									// drawSelection bezieht sich auf die SelectionBitmap!
									_SelectionDirty = false;
									_HighlightDirty = true;
									DrawSelections(selGraphics);
									}
								WindowlessComponentTrace.TraceInformation( "DrawSelection: " + (Environment.TickCount - tc2) + "ms\n");
								}

							HybridBitmap.ReleaseHybridBitmapGraphics(selGraphics);
							}
						}

					// During a pan preview with a zoom target other than Root, the copy is clipped
					// to that target's transformed viewport, so only its area is updated on
					// screen.
					IGraphicsStateEx gsZoomTargetMask = null;
				// Wenn es den cacheBitmapDelta gibt, dann ist in der SelectionBitmap-cache im Hintergrund alles schon richtig berechnet.
				// Der Zoom-Mask wird jedoch nur auf den Vodergrund gezeichnet, daher muß hier das cliping gesetzt werden.
					if (!cachedBitmapDelta.IsEmpty && ZoomTarget != Root)
						{
						ParallelogramF par = ZoomTarget.Viewport.Transform(ZoomTarget.CompositeTransform);
						Region outer = par.ToRgn(WinformsFactory.Default).ToGDI();
						gsZoomTargetMask = gOutput.SaveClip();
						gOutput.IntersectClip(outer);
						}

					if (PerformanceMonitor != null) PerformanceMonitor.BeginAction("SelectionBitmap.BitBlt");
					selBitmap.BitBlt(gOutput, sourceRect, 0, 0);
					if (PerformanceMonitor != null) PerformanceMonitor.EndAction("SelectionBitmap.BitBlt");

					if (gsZoomTargetMask != null)
						{
						gOutput.RestoreClip(gsZoomTargetMask);
						gsZoomTargetMask = null;
						}

					if (_HighlightDirty)
						{
						// drawHighlights bezieht sich auf die Grafik
						_HighlightDirty = false;
						
						// With more than 10 highlighted objects and a selection bitmap covering
						// the client area at the origin, highlights are composed off screen first.
						// Otherwise they are drawn directly onto the output.
						if ((highlightedObjects?.Count ?? 0) > 10
							&& selBitmap != null
							&& selBitmap.Size == sourceRect.Size
							&& sourceRect.Location.IsEmpty)
							{
							DrawHighlightsCached(gOutput, sourceRect, selBitmap);
							}
						else
							{
							DrawHighlights(gOutput);
							}
						}
					}
				catch (Exception ex)
					{
					TraceHelper.TraceAndReportError(ex, true, true);
					otel.Success = false;

					// After an unexpected failure, both bitmaps are dropped and a collection is
					// forced, so the next paint starts with fresh bitmaps.
					_HybridBitmapCache.Remove(this);
					_SelectionBitmapCache.Remove(this);
					GC.Collect();
					}
				finally
					{
					ShowCursor();
					}
				}

			WindowlessComponentTrace.TraceInformation( "DrawCachedBitmap: " + (Environment.TickCount - tc) + "ms\n");
			return true;
			}

		/// <summary>
		/// CalcHybridBitmapRect
		/// </summary>
		/// <returns>EmtpyRect = Zoom ist skaliert und kann direkt gedruckt werden. Wenn DrawDelayed = false, dann wird auch immer Empty zurückgegeben</returns>
		private System.Drawing.Rectangle CalcHybridBitmapRect(HybridBitmap hybridBitmap, System.Drawing.Rectangle sourceRect, System.Drawing.Graphics g)
			{
			System.Drawing.Rectangle destBounds = System.Drawing.Rectangle.Empty;

			int bmWidth = hybridBitmap.GetWidth();
			int bmHeight = hybridBitmap.GetHeight();
			// An equal-sized bitmap, or DrawDelayed off, returns sourceRect itself. Callers
			// compare the result with sourceRect to tell whether the cache must be scaled.
			if ((bmWidth == sourceRect.Width && bmHeight == sourceRect.Height)
				|| !m_DrawDelayed
				)
				{
				destBounds = sourceRect;
				}
			else
				{
				// The bitmap is scaled to fit the client area with its aspect ratio kept, and
				// centred. Example: source 800x400, bitmap 600x600 gives a width of 400*600/600 =
				// 400 and a height of 400, placed at (200, 0). A square source takes the first
				// branch.
				if (sourceRect.Width >= sourceRect.Height)
					{
					destBounds.Width = (int)(sourceRect.Height * ((double)bmWidth/(double)bmHeight));
					destBounds.Height = sourceRect.Height;
					}

				if (sourceRect.Height > sourceRect.Width)
					{
					destBounds.Height = (int)(sourceRect.Width * ((double)bmHeight/(double)bmWidth));
					destBounds.Width = sourceRect.Width;
					}

				destBounds.X = sourceRect.Width/2 - destBounds.Width/2;
				destBounds.Y = sourceRect.Height/2 - destBounds.Height/2;
				}

			return destBounds;
			}

		/// <summary>
		/// RedirectToBitmapGraphics
		/// </summary>
		/// <param name="gIn"></param>
		/// <returns></returns>
		protected virtual System.Drawing.Graphics RedirectToBitmapGraphics(System.Drawing.Graphics gIn)
			{
			System.Drawing.Graphics result = null;
			if (m_DrawCached)
				{
				HybridBitmap hybridBitmap = _HybridBitmapCache[this];
				HybridBitmap selectionBitmap = _SelectionBitmapCache[this];
				Rectangle clientRect = ClientRectangleSafe;
				if ((hybridBitmap == null)
					|| (selectionBitmap == null)
					|| (clientRect.Width != hybridBitmap.GetWidth())
					|| (clientRect.Height != hybridBitmap.GetHeight())
					)
					{
					try
						{
						hybridBitmap = new HybridBitmap(clientRect.Width, clientRect.Height, gIn);
						_HybridBitmapCache[this] = hybridBitmap;
						selectionBitmap = new HybridBitmap( clientRect.Width, clientRect.Height, gIn );
						_SelectionBitmapCache[this] = selectionBitmap;
						_SelectionDirty = true;
						_HighlightDirty = true;
						}
					catch (Exception ex)
						{
						// Allocation failure leaves no bitmap, so the method returns null and
						// InternalScreenPaint throws.
						TraceHelper.TraceError(ex);
						_HybridBitmapCache.Remove(this);
						_SelectionBitmapCache.Remove(this);
						hybridBitmap = null;
						}
					}

				if (hybridBitmap != null)
					{
					result = hybridBitmap.GetGraphics( );

					result.Transform = gIn.Transform;
					result.PageUnit = gIn.PageUnit;
					result.PageScale = gIn.PageScale;
					result.Clip = m_dirtyRegion;
					}
				}
			else
				{
				result = gIn;
				}

			return result;
			}

		/// <summary>
		/// CloseRedirectedGraphics
		/// </summary>
		protected void CloseRedirectedGraphics(System.Drawing.Graphics g)
			{
			if (m_DrawCached)
				{
				HybridBitmap.ReleaseHybridBitmapGraphics(g);
				g.Dispose();
				g = null;
				_dontUseCachedBitmapUntilRenewal = false;
				}
			}


		/// <summary>
		/// Restarting the timer makes it fire only after painting has been quiet for a full
		/// interval. Clip areas are merged meanwhile: two paints for regions A and B, 100 ms apart,
		/// lead to one render of A and B together, one interval after the second paint.
		/// </summary>
		private void ResetPaintTimer(Region clipRegion)
			{
			paintTimer.Stop();
			paintTimer.Start();

			if (m_PaintTimerClipRegion == null)
				m_PaintTimerClipRegion = clipRegion.Clone();
			else
				m_PaintTimerClipRegion.Union(clipRegion);
			}

		/// <summary>
		/// Later postponements wait 250 ms instead of the initial 500 ms.
		/// </summary>
		private void StopPaintTimer()
			{
			paintTimer.Stop();
			paintTimer.Interval = 250;
			}

		/// <summary>
		/// Renders outside a Paint event, on a Graphics of its own, clipped to the area collected
		/// by ResetPaintTimer, with layout performed first.
		/// </summary>
		private void ScreenPaintDelayed()
			{
			if (!m_bEnablePaint)
				return;

			using (System.Drawing.Graphics g = CreateGraphics())
				{
				g.PageUnit = GraphicsUnit.Pixel;
				if (m_PaintTimerClipRegion != null)
					g.Clip = m_PaintTimerClipRegion;

				InternalScreenPaint(new InternalPaintEventArgs(g, true));
				}
			}

		/// <summary>
		/// Handles WinForms Paint. The cached image is shown first. A pending partial paint then
		/// continues at once. Dirty content is rendered either later through the timer or
		/// immediately, and a clean control only raises CustomPaint. Any exception marks everything
		/// dirty before it propagates.
		/// </summary>
		private void ScreenPaint(PaintEventArgs e)
			{
			if (!m_bEnablePaint)
				return;

			if (e.ClipRectangle.IsEmpty)
				return;

			if (m_bPainting)
				return;

			if (DesignMode)
				{
				// In the designer only a solid fill is drawn; no components are rendered.
				e.Graphics.Clear(System.Drawing.Color.GreenYellow);
				return;
				}

			if (m_root == null)
				return;

			try
				{
				m_bPainting = true;

				Region rgnClip = new Region(e.ClipRectangle);
				e.Graphics.Clip = rgnClip;

				// Der cacheBitmap ist OK oder dirty. Der Rect wird komplett gedruckt.
				bool internalPaintCached = internalPaintCachedBitmap(e.Graphics, Rectangle.Empty, false);
				
				// Wenn ein PartialPaint unterwegs ist, wird dieses fortgesetzt und nicht der InternalPaint abgebrochen.
				if (internalPaintCached && m_nextPartialPaintState != null)
					{
					// The continuation runs without layout, because the interrupted pass already
					// performed it.
					InternalScreenPaint(new InternalPaintEventArgs(e.Graphics, false));
					}
				else
				{
				if (InternalIsDirty(e.Graphics) || !m_DrawCached)
					{
					if (m_DrawDelayed)
						{
						ResetPaintTimer(e.Graphics.Clip);

						// The background is filled only when no cached image could be shown.
						// Otherwise the stale cache stays visible until the timer renders.
						if (!internalPaintCached)
							FillGraphicsBackground(e.Graphics);
						}
					else
						{
						InternalScreenPaint(new InternalPaintEventArgs(e.Graphics, true));
						}
					}
				else
					{
					if (CustomPaint != null)
						{
						PaintEventArgsF paintEventArgs = new PaintEventArgsF(e);
						RaiseCustomPaint(paintEventArgs);
						}
				}

				}
			}
			catch (Exception)
				{
				SetDirtyInfinite();
				throw;
				}
			finally
				{
				m_bPainting = false;
				}
			}

			/// <summary>
		/// InternalScreenPaint
		/// </summary>
		private void InternalScreenPaint(InternalPaintEventArgs e)
			{
			if(e == null)
				throw new ArgumentNullException("e");
			if(e.Graphics == null)
				throw new ArgumentException("e.Graphics == null", "e");
			if (ErrorDialog.IsShowing || !EnablePaint)
				return;

			StopPaintTimer();
			InvalidateDelayedTranslatedBitmapDraw();

			int tc = Environment.TickCount;

			if (DesignMode)
				return;
			if (IsPainting)
				return;
			if (Width == 0 || Height == 0)
				return;

			m_internalPainting++;

			try
				{
				if (e.PerformLayout)
					{
					OnBeforePerformLayout(e.Graphics.FromGDI());
					DoPerformLayout();
					}

				// The incoming clip is saved, because the next step narrows it to the dirty region
				// and the composite step below needs the full area again.
				m_PaintTimerClipRegion = e.Graphics.Clip;

				// A clean control being painted, for example through Refresh, is treated as wholly
				// dirty, so the pass always renders something. This also guarantees that
				// m_dirtyRegion is not null further down.
				if (!InternalIsDirty(e.Graphics))
					{
					SetDirtyInfinite();
					}


				if (m_dirtyRegion != null)
					{
					e.Graphics.IntersectClip(m_dirtyRegion);
					}

				System.Drawing.Graphics gOriginal = RedirectToBitmapGraphics(e.Graphics);
				if (gOriginal == null)
					{
					throw new Exception("Error creating bitmap-buffer");
					}
				
				System.Drawing.Rectangle rectBounds = System.Drawing.Rectangle.Ceiling(m_dirtyRegion.GetBounds(gOriginal));

				IGraphics gLT = gOriginal.FromGDI();
				PaintArgs paintArgs = new PaintArgs(gLT, rectBounds.FromGDI(), DrawAction.DrawNormal, new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, Size.FromGDI()));
				paintArgs.FlushHandler = (pa)=>this.FlushHandler(pa, e.Graphics);
				paintArgs.PerformLayout = ShouldPerformLayout;

				PreparePartialPaint(paintArgs, e.Graphics);

				// A continued pass must not clear the background, because that would wipe out the
				// content the interrupted pass already drew into the bitmap.
				bool fillAllowed = !(paintArgs.PartialPaintSupport?.InterruptedPaintMode == InterruptedPaintModes.Continued);

				// Selections are drawn by the core only when nothing is cached. With caching on,
				// internalPaintCachedBitmap adds them afterwards on the selection bitmap.
				InternalPaintCoreArgs ipca = new InternalPaintCoreArgs(paintArgs, fillAllowed, !m_DrawCached);
				InternalPaintCore(ipca);

				ReworkPartialPaint(paintArgs);

				CloseRedirectedGraphics(gOriginal);

				e.Graphics.Clip = m_PaintTimerClipRegion;

				if (m_DrawCached)
				{
					internalPaintCachedBitmap(e.Graphics, Rectangle.Empty, true);
				}

				RaiseCustomPaint(e.Graphics);

				InvokeContinuedPaint(paintArgs);

				// The dirty region is kept while a continuation is pending, so the next pass still
				// clips to the unfinished area.
				if (m_nextPartialPaintState == null)
					{
					ResetDirtyRegion();
					}
			}
			catch (Exception ex)
				{
				// The whole area becomes dirty again before PaintError is raised. If no handler
				// marks the error handled, it is rethrown wrapped.
				SetDirtyInfinite();
				PaintErrorEventArgs paintErrorEventArgs = new PaintErrorEventArgs(ex);
				RaisePaintError(paintErrorEventArgs);
				if (!paintErrorEventArgs.Handled)
					throw new Exception("201402051230: Fehler in 'internalPaint'", ex);
				}
			finally
				{
				m_internalPainting--;

				// The clip area survives only when a continuation will reuse it.
				if (m_nextPartialPaintState == null)
					m_PaintTimerClipRegion = null;
				}

		WindowlessComponentTrace.TraceInformation("Paint: " + (Environment.TickCount - tc).ToString() + "ms\n");
		}

		/// <summary>
		/// Set while InternalPaintCore runs, so a nested call returns at once instead of recursing.
		/// </summary>
		bool m_internalPaint2 = false;

		/// <summary>
		/// Carries the target Graphics and whether layout runs before painting.
		/// </summary>
		private class InternalPaintEventArgs
			{
			public InternalPaintEventArgs(System.Drawing.Graphics graphics, bool performLayout)
				{
				Graphics = graphics;
				PerformLayout = performLayout;
				}

			public bool PerformLayout { get; private set; }
			public System.Drawing.Graphics Graphics { get; private set; }
			}

		/// <summary>
		/// Carries the paint arguments and whether the core fills the background and draws
		/// selections.
		/// </summary>
		private class InternalPaintCoreArgs
			{
			public InternalPaintCoreArgs(PaintArgs paintArgs, bool fillGraphicsBackground, bool drawSelection)
				{
				PaintArgs = paintArgs;
				FillGraphicsBackground = fillGraphicsBackground;
				DrawSelection = drawSelection;
				}

			public PaintArgs PaintArgs { get; private set; }
			public bool FillGraphicsBackground { get; private set; }
			public bool DrawSelection { get; private set; }
	
			}

		/// <summary>
		/// Renders the component tree onto the graphics in PaintArgs. The graphics state is saved
		/// and the static drawing mode applied. Then come the optional background fill,
		/// BeforePaintContent, OnBeforePaintComponents and the root's Draw, after which the state
		/// is restored. Selections are drawn only if requested and the root drew without an
		/// exception, and AfterPaintContent follows.
		/// </summary>
		private void InternalPaintCore(InternalPaintCoreArgs e)
			{
			// Um rekursionen bei kaputten Exceptions zu vermeiden
			if (m_internalPaint2)
				return;

			if (DesignMode)
				return;


			DateTime dtStart = DateTime.Now;

			m_internalPaint2 = true;
			using (ITelemetryOperation otel = Telemetry.StartOperation("WindowlessHostControl.InternalPaintCore"))
				{
				try
					{
					System.Drawing.Graphics gOriginal = e.PaintArgs.Graphics.ToGDI();
					System.Drawing.Drawing2D.GraphicsState gsOriginal = gOriginal.Save();

					DrawingModeEnumExtensions.InitializeDrawingMode(DrawingMode, e.PaintArgs.Graphics, true);

					if (e.FillGraphicsBackground)
						{
						FillGraphicsBackground( gOriginal );
                        }

					FireBeforePaintContent(e.PaintArgs);

					bool drawSelection = false;
					try
						{
						OnBeforePaintComponents(m_root, e.PaintArgs);
						m_root.Draw(e.PaintArgs);
						drawSelection = e.DrawSelection;
						}
					catch (UserAbortDrawException)
						{
						// A user abort replaces the partial drawing with the background and the
						// localized cancel text, centered.
						FillGraphicsBackground(gOriginal);
						using (SolidBrush brush = new SolidBrush(this.ForeColor))
							gOriginal.DrawString((string)localizedTextPaintCancelled, this.Font, brush, new Rectangle(0, 0, Width, Height), StringFormatErrorText);
						}
					catch (Exception ex)
						{
						TraceHelper.TraceAndReportError(ex, true, true);
						otel.Success = false;

						// Any other failure fills the surface red, so the error is visible on
						// screen.
						gOriginal.Clear(Color.Red);
						}

					// The original state is restored before selections are drawn, so they do not
					// inherit transforms or modes set during component drawing.
					gOriginal.Restore(gsOriginal);

					// Wenn ein UserAbortException auftritt, wird hier nie gezeichnet!
					if (drawSelection)
						DrawSelections(gOriginal);

		      FireAfterPaintContent(e.PaintArgs);
					}
				finally
					{
					m_internalPaint2 = false;
					}

				TimeSpan tsNeededTime = DateTime.Now - dtStart;
				WindowlessComponentTrace.TraceInformation("InternalPaint: " + (tsNeededTime.TotalMilliseconds).ToString() + "ms\n");
				}
		    }

	    /// <summary>
	    /// Lets the painting code push the hybrid bitmap to the screen in the middle of a pass. It
	    /// runs only for normal cached drawing and needs the real screen Graphics, not the
	    /// redirected bitmap graphics. The whole client area is copied each time.
	    /// </summary>
	    private void FlushHandler(PaintArgs paintArgs, System.Drawing.Graphics graphics)
	        {
	        if (!m_DrawCached)
	            return;

	        if (paintArgs.DrawAction != DrawAction.DrawNormal)
	            return;

	        // Flush muß explizit mit Graphics aufgerufen werden, nicht mit gAbstract
	        if (graphics == null)
	            return;

            var hb = _HybridBitmapCache[this];
            if (hb == null)
                return;

	        if ( PerformanceMonitor != null ) PerformanceMonitor.BeginAction("Flush.BitBlt");
	        hb.BitBlt(graphics, ClientRectangleSafe, 0, 0);
	        if ( PerformanceMonitor != null ) PerformanceMonitor.EndAction("Flush.BitBlt");
	        }

	    /// <summary>
		/// OnBeforePaintComponents
		/// </summary>
		protected virtual void OnBeforePaintComponents( WindowlessComponent wcDrawRoot, PaintArgs e )
			{
			}

		/// <summary>
		/// OnBeforePerformLayout
		/// </summary>
		protected virtual void OnBeforePerformLayout( IGraphics graphics )
			{
			}

		#region Drawing


		/// <summary>
		/// ClientRectangleSafe
		/// </summary>
		/// <returns></returns>
		private System.Drawing.Rectangle ClientRectangleSafe
			{
			get
				{
				return new System.Drawing.Rectangle(0, 0, Math.Max(Bounds.Width, minRootSize), Math.Max(Bounds.Height, minRootSize));
				}
			}

		/// <summary>
		/// HideCursor
		/// </summary>
		protected void HideCursor()
			{
			if (this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)))
				{
				Cursor.Hide();
				_cursorHideCount++;
				}
			}

		private int _cursorHideCount = 0;

		/// <summary>
		/// ShowCursor
		/// </summary>
		protected void ShowCursor()
			{
			if (_cursorHideCount <= 0)
				return;
			_cursorHideCount--;
			Cursor.Show();
			}

		/// <summary>
		/// DrawZoomTargetMask
		/// </summary>
		private void DrawZoomTargetMask(System.Drawing.Graphics g)
			{
			if (ZoomTarget == Root || ZoomTarget == null)
				return;

			if (!ShowWorkspace)
				return;

			Region oldRegion = g.Clip;

			ParallelogramF p = ZoomTarget.Location;
			BriveVik.Drawing.Drawing2D.Matrix mt = ZoomTarget.OuterCompositeTransform;
			p = p.Transform(mt);
			Region outer = (p.ToRgn(DrawingFactory) as WFRegion).Region;

			g.ExcludeClip(outer);

			using (System.Drawing.Drawing2D.HatchBrush br = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.ZigZag, System.Drawing.Color.DarkGray, System.Drawing.Color.Transparent))
				g.FillRectangle(br, new Rectangle(0, 0, Width, Height));

			g.Clip = oldRegion;
			}

		/// <summary>
		/// FillGraphicsBackground
		/// </summary>
		protected void FillGraphicsBackground(System.Drawing.Graphics g)
		    {
			if (BackColor != System.Drawing.Color.Transparent || Parent == null)
				{
				g.Clear(BackColor);
				return;
				}

			using (System.Drawing.Bitmap bm = new Bitmap(Parent.Width, Parent.Height))
				{
				bool oldPainting = m_bPainting;
				try
					{
					m_bPainting = true;
					Parent.DrawToBitmap(bm, Parent.ClientRectangle);
					g.DrawImage(bm, 0, 0, Bounds, System.Drawing.GraphicsUnit.Pixel);
					}
				catch (Exception ex)
					{
					TraceHelper.TraceAndReportError(ex, true, true);
					g.Clear(Color.Red);
					}
				finally
					{
					m_bPainting = oldPainting;
					}
				}
			}

		/// <summary>
		/// Centers text in both directions. It is built once and shared by all instances.
		/// </summary>
		private static StringFormat StringFormatErrorText  {
			get
				{
				if (_stringFormatErrorText != null)
					return _stringFormatErrorText;
				_stringFormatErrorText = new StringFormat();
				_stringFormatErrorText.Alignment = StringAlignment.Center;
				_stringFormatErrorText.LineAlignment = StringAlignment.Center;
				return _stringFormatErrorText;
				}
			}

		#endregion Drawing

		#region IInteractivePanModeDisplay-Support

		/// <summary>
		/// Pan preview rectangle: offset in X and Y, source size in Width and Height. Empty means
		/// no preview is pending.
		/// </summary>
		private System.Drawing.Rectangle _cachedBitmapDelta;

		/// <summary>
		/// Pan previews need the cached bitmap, so they are supported only when DrawCached is on.
		/// </summary>
		bool IInteractivePanModeDisplay.IsSupported()
			{
			return DrawCached;
			}
		/// <summary>
		/// Records the requested shift and queues DrawTranslatedBitmapDelayed at high priority. A
		/// request equal to the pending one queues nothing new. It returns false without caching,
		/// so the caller handles panning some other way.
		/// </summary>
		bool IInteractivePanModeDisplay.DrawTranslated(int dx, int dy, int sx, int sy)
			{
			if (!DrawCached)
				return false;

			var newDelta = new Rectangle(dx, dy, sx, sy);
			if (newDelta == _cachedBitmapDelta)
				return true;
			_cachedBitmapDelta = newDelta;

			Deferrer.EnqueueDeferredAction(DrawTranslatedBitmapDelayed, Deferrer.Priority.High);

			return true;
			}

		/// <summary>
		/// Called when a full render starts: drops the queued preview and its delta, so a stale
		/// shifted image cannot overwrite the fresh render.
		/// </summary>
		private void InvalidateDelayedTranslatedBitmapDraw()
			{
			BriveVik.Common.Deferrer.RemoveDeferredAction(DrawTranslatedBitmapDelayed);
			_cachedBitmapDelta = System.Drawing.Rectangle.Empty;
			}

		/// <summary>
		/// Shows the cache shifted or scaled by the pending delta. The cache bar is lifted for this
		/// one copy; afterwards the cache is always barred until a real render, so ScreenPaint
		/// cannot show the shifted image again as if it were current.
		/// </summary>
		private void DrawTranslatedBitmapDelayed()
			{
			if (!DrawCached)
				return;
			if (IsDisposed || !Visible)
				return;
			if (_cachedBitmapDelta.IsEmpty)
				return;

			System.Drawing.Graphics g = CreateGraphics();
			g.PageUnit = GraphicsUnit.Pixel;
			var oldDontUse = _dontUseCachedBitmapUntilRenewal;
			_dontUseCachedBitmapUntilRenewal = false;
			try
				{
				internalPaintCachedBitmap(g, _cachedBitmapDelta, false);
				}
			finally
				{
				g.Dispose();
				_dontUseCachedBitmapUntilRenewal = oldDontUse;
				_cachedBitmapDelta = System.Drawing.Rectangle.Empty;

				// Wg speed und unschönen Bluten abunwendung, ohne Neuzeichnung ausdrucken.
				_dontUseCachedBitmapUntilRenewal = true;
				}
			}
		#endregion IInteractivePanModeDisplay-Support

		#region Events

		public event PropertyChangingEventHandler PropertyChanging;
	    /// <summary>
	    /// Silent during Dispose, so setters run in teardown notify nobody.
	    /// </summary>
	    protected void RaisePropertyChanging( string propertyName )
			{
            if (PropertyChanging == null || IsDisposing)
				return;
			PropertyChangingEventArgs args = new PropertyChangingEventArgs(propertyName);
		    PropertyChanging(this, args);
			}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged( string propertyName )
			{
            if (PropertyChanged == null || IsDisposing)
				return;
			PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
		    PropertyChanged(this, args);
			}
		/// <summary>
		/// Raises the component-level change with old and new values first, then the standard
		/// PropertyChanged.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName, object oldValue, object newValue)
			{
			base.RaisePropertyChanged(this, new LTComponentPropertyChangedEventArgs(propertyName, oldValue, newValue));
			RaisePropertyChanged(propertyName);
			}

		/// <summary>
		/// StructureChanged
		/// </summary>
		public event EventHandler StructureChanged;
		/// <summary>
		/// Forwards with null event arguments.
		/// </summary>
		void IWindowlessHostEventSink.RaiseStructurChangedEvent( object sender )
			{
			if (StructureChanged != null)
				StructureChanged(sender, null);
			}

		public event LTComponentChangedEventHandler ComponentChanged;
		void IWindowlessHostEventSink.RaiseComponentChangedEvent(object sender, LTComponentChangedEventArgs args)
			{
			if (ComponentChanged != null)
				{
				ComponentChanged(sender, args);
				}
			}

		public IServiceProvider ServiceProvider { get; set; }

		/// <summary>
		/// SelectionStateChanged
		/// </summary>
		public event EventHandler SelectionStateChanged;

		/// <summary>
		/// RaiseSelectionStateChangedEvent
		/// </summary>
		public void RaiseSelectionStateChangedEvent( )
			{
			RaiseSelectionStateChangedEvent(null);
			}

		/// <summary>
		/// RaiseSelectionStateChangedEvent
		/// </summary>
		public void RaiseSelectionStateChangedEvent( SelectionStateChangedArgs args )
			{
			try
				{
				RaiseChanged(ChangeCategory.HostDisplay);
				if (SelectionStateChanged != null)
					SelectionStateChanged(this, args);
				}
			catch (Exception ex)
				{
				TraceHelper.TraceAndReportError(ex, true, true);
				}
			finally
				{
				Invalidate();
				}
			}


		/// <summary>
		/// MaskChanging
		/// </summary>
		public event EventHandler MaskChanging;
		void IWindowlessHostEventSink.RaiseMaskChangingEvent( object sender, EventArgs args )
			{
			if (MaskChanging != null)
				MaskChanging( sender, args );
			}

		/// <summary>
		/// MaskChanged
		/// </summary>
		public event EventHandler ComponentMaskChanged;
		void IWindowlessHostEventSink.RaiseMaskChangedEvent( object sender, EventArgs args )
			{
			if (ComponentMaskChanged != null)
				ComponentMaskChanged( sender, args );
			}


		/// <summary>
		/// Draw
		/// </summary>
		public event PaintEventHandlerF CustomPaint;
		private void RaiseCustomPaint( PaintEventArgsF e )
			{
			if (CustomPaint != null)
				CustomPaint( this, e );
			}
		private void RaiseCustomPaint(System.Drawing.Graphics g)
			{
			System.Windows.Forms.PaintEventArgs eGdi = new PaintEventArgs(g, System.Drawing.Rectangle.Ceiling(g.ClipBounds));
			PaintEventArgsF e = new PaintEventArgsF(eGdi);
			RaiseCustomPaint(e);
			}

		/// <summary>
		/// CustomSelectionPaint
		/// </summary>
		public event PaintEventHandlerF CustomSelectionPaint;
		private void RaiseCustomSelectionPaint( PaintEventArgsF e )
			{
			if (CustomSelectionPaint != null)
				CustomSelectionPaint( this, e );
			}

		/// <summary>
		/// PaintError
		/// </summary>
		public event PaintErrorEventHandler PaintError;
		private void RaisePaintError( PaintErrorEventArgs e )
			{
			if (PaintError != null)
				PaintError( this, e );
			}

        /// <summary>
        /// Wenn der InitialMode verändert wurde, werden nacheinander erst ein
        /// statischen und dann die lokalen Events ausgelöst.
        /// </summary>
		public static WeakEvent<EventHandler> InitialSmoothingModeChanged { get; set; }
		/// <summary>
		/// Static, so the null sender reaches every instance; each one marks itself fully dirty in
		/// OnInitialSmoothingModeChanged.
		/// </summary>
		private static void RaiseInitialSmoothingModeChanged()
			{
		    InitialSmoothingModeChanged?.Fire(null, EventArgs.Empty);
			}

		/// <summary>
		/// BeforePaintContent
		/// </summary>
		// Wird aufgerufen bevor die Elemente auf den Frame gezeichnet werden
		public event EventHandler BeforePaintContent;
		/// <summary>
		/// PaintArgs is passed as the event arguments. Handler errors are traced and swallowed, so
		/// a failing handler cannot abort the paint.
		/// </summary>
		protected void FireBeforePaintContent( PaintArgs e )
			{
			try
				{
		        BeforePaintContent?.Invoke(this, e);
			    }
			catch (Exception ex)
				{
				TraceHelper.TraceError(ex);
				}
			}

		/// <summary>
		/// AfterPaintContent
		/// </summary>
		public event EventHandler AfterPaintContent;
		/// <summary>
		/// Runs at the end of each core paint pass, with errors swallowed like
		/// FireBeforePaintContent.
		/// </summary>
		protected void FireAfterPaintContent(PaintArgs e)
			{
			try
				{
				AfterPaintContent?.Invoke(this, e);
			    }
			catch (Exception ex)
				{
				TraceHelper.TraceError(ex);
				}
			}


		public event ComponentActionEventHandler ComponentActionStarted;

		/// <summary>
		/// Begin passes the description. End and Cancel pass an empty string.
		/// </summary>
		public void BeginComponentAction(string description)
			{
			if (ComponentActionStarted != null)
				ComponentActionStarted(ComponentAction.Begin, description);
			}
		public void EndComponentAction()
			{
			if (ComponentActionStarted != null)
				ComponentActionStarted(ComponentAction.End, string.Empty);
			}
		public void CancelComponentAction()
			{
			if (ComponentActionStarted != null)
				ComponentActionStarted(ComponentAction.Cancel, string.Empty);
			}

		public event EventHandler<WindowlessComponentStartDragDropEventArgs> StartDragDropRequested;


		public event GestureNotifyHandler GestureNotify;
		/// <summary>
		/// Raised from WndProc on a gesture notification, before the handler's changes to
		/// AllowedPanGestures are written back.
		/// </summary>
		protected void OnGestureNotify( GestureNotifyEventArgs e )
			{
			if (GestureNotify != null)
				GestureNotify( this, e );
			}


		#endregion Events

		#region MessageHandler

		/// <summary>
		/// The list itself is exposed, so callers add and remove handlers directly. Handlers run in
		/// list order.
		/// </summary>
		public List<ProcessMessageHandler> MessageHandlers
			{
			get
				{
				return m_MessageHandlers;
				}
			}

		/// <summary>
		/// ProcessMessageHandlers
		/// </summary>
		protected bool ProcessMessageHandlers( MessageTypes t, WindowlessComponentEventArgs e )
			{
			foreach (ProcessMessageHandler pmh in this.m_MessageHandlers)
				{
				pmh(t, this, e);
				if (e.Handled)
					return true;
				}

			return false;
			}

		/// <summary>
		/// SendMessage (public)
		/// </summary>
		public void SendMessage(WindowlessComponent target, MessageTypes messageType, WindowlessComponentEventArgs args)
			{
			args.Transform(target, TransformMethod.FromPixel);
			try
				{
				target.DispatchMessage(messageType, args);
				}
			finally
				{
				args.Retransform();
				}
			}

		private List<ProcessMessageHandler> m_MessageHandlers = new List<ProcessMessageHandler>();
		private List<WindowlessComponent> m_LastObjectList;

		/// <summary>
		/// SendMessage
		/// </summary>
		public void SendMessage( MessageTypes type, WindowlessComponentEventArgs we, PointF pt )
			{
			if (ProcessMessageHandlers(type, we))
				return;

			// After Mouse_Up must a Select Message sent.
			if (type == MessageTypes.Mouse_Up)
				{
				if (Selectable)
					{
					// The Select-Msg abschicken
					// Das Handled zurücksetzen !
					SendMessage(MessageTypes.Select, we, pt);

					// Wird im unteren weiterverarbeitet
					we.Handled = false;
					we.Catched = false;
					}
				}

			GetAtEventArgs gate = new GetAtEventArgs(we, pt, type);
			GetAt(this.Root, gate);

			InternalHandleMouseLeave(type, we, gate);

			int skippedComponents = 0;
			foreach (WindowlessComponent wc in gate.Objects)
				{
				// Components without a parent, other than the root, are detached and receive
				// nothing; they are only counted.
				if (wc.Parent != null || wc is WindowlessRoot)
					SendMessage(wc, type, we);
				else
					skippedComponents++;
				}

			m_LastObjectList = new List<WindowlessComponent>(gate.Objects.ToArray());
			}

		/// <summary>
		/// Only on Mouse_Move. Each component hit last time but missing now gets Mouse_Leave. For
		/// example, a last list of Root, A and B with a current list of Root and A sends
		/// Mouse_Leave to B.
		/// </summary>
		private void InternalHandleMouseLeave(MessageTypes type, WindowlessComponentEventArgs we, GetAtEventArgs args)
			{
			if (m_LastObjectList != null)
				{
				// Falls nötig verlassen
				if (type == MessageTypes.Mouse_Move)
					{
					foreach (WindowlessComponent wc in m_LastObjectList)
						{
						if (!args.Objects.Contains(wc))
							{
							SendMessage(wc, MessageTypes.Mouse_Leave, we);
							}
						}
					}
				}
			}

		/// <summary>
		/// GetAt
		/// </summary>
		public void GetAt(WindowlessContainer component, GetAtEventArgs e)
			{
			DoPerformLayout();
			component.GetAt(e);
			}
		#endregion MessageHandler

		#region EventHandler + Überschriebene Behaviors

		/// <summary>
		/// MyMouseMove
		/// </summary>
		public event MouseEventHandlerF MyMouseMove;

		/// <summary>
		/// HandleError
		/// </summary>
		protected void HandleError( Exception ex )
			{
			HandleError( ex, null );
			}

		/// <summary>
		/// HandleError
		/// </summary>
		protected void HandleError( Exception ex, TimeSpanErrorReporting tser )
			{
			TraceHelper.TraceAndReportError("WindowlessHostControl MessageHandler", ex, tser, true, true);
			}

		//
		// MouseMove
		//

		int nLastMouseMoveX = int.MinValue;
		int nLastMouseMoveY = int.MinValue;
		/// <summary>
		/// Shared reporters for the frequent mouse-move, gesture and drag-over errors.
		/// </summary>
		private static TimeSpanErrorReporting s_tserMouseMoveErrors = new TimeSpanErrorReporting(5000);
		private static TimeSpanErrorReporting s_tserDragOverErrors = new TimeSpanErrorReporting(5000);

		/// <summary>
		/// Repeated moves to the same point are dropped. A captured component alone receives
		/// Mouse_Move, without Update_Cursor or MyMouseMove. Otherwise Update_Cursor is sent first,
		/// Handled is reset so it cannot block the move, and then Mouse_Move and MyMouseMove
		/// follow.
		/// </summary>
		private void WindowlessHostControl_MouseMove(object sender, MouseEventArgs e)
			{
			try
				{
				if (e.X == nLastMouseMoveX && e.Y == nLastMouseMoveY)
					return;

				nLastMouseMoveX = e.X;
				nLastMouseMoveY = e.Y;

				UpdateMouseHoverPos(e.Button, new Drawing.Point(e.X, e.Y));

				MouseEventArgsF wwe = new MouseEventArgsF(e, new PointF(e.X, e.Y), false, false);

				if (capturedComponent != null)
				    {
				    SendMessage(capturedComponent, MessageTypes.Mouse_Move, wwe);
				    }
				else
				    {
				    SendMessage(MessageTypes.Update_Cursor, wwe, new PointF(e.X, e.Y));
				    wwe.Handled = false;
				    SendMessage(MessageTypes.Mouse_Move, wwe, new PointF(e.X, e.Y));
				    if (MyMouseMove != null)
				        MyMouseMove(sender, wwe);
				    }
			}
			catch (Exception ex)
				{
				HandleError(ex, s_tserMouseMoveErrors);
				}
			}

		private void WindowlessHostControl_MouseLeave(object sender, EventArgs e)
			{
			try
				{
				// The arguments have had no hit test, so the remembered components are compared
				// against them in InternalHandleMouseLeave and sent Mouse_Leave. Passing Left
				// stops the hover timer.
				GetAtEventArgs ge = new GetAtEventArgs(e, PointF.Empty, MessageTypes.Mouse_Move);
				UpdateMouseHoverPos(MouseButtons.Left, Point.Empty);

				ProcessMessageHandlers(MessageTypes.Mouse_Leave, ge);
				InternalHandleMouseLeave(MessageTypes.Mouse_Move, ge, ge);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			finally
				{
				// The list is emptied in every case, so the next entry of the mouse starts with no
				// remembered components.
				if (m_LastObjectList != null)
					m_LastObjectList.Clear();
				}
			}





		/// <summary>
		/// MyMouseDown
		/// </summary>
		public event MouseEventHandlerF MyMouseDown;
		/// <summary>
		/// Mouse-down always goes through hit-testing, even while a component is captured. A button
		/// is passed to stop the hover timer.
		/// </summary>
		private void WindowlessHostControl_MouseDown(object sender, MouseEventArgs e)
			{
			try
				{
				MouseEventArgsF wwe = new MouseEventArgsF(e, new PointF(e.X, e.Y), false, false);
				UpdateMouseHoverPos(MouseButtons.Left, Point.Empty);
				// Send the original Msg to the component found.
				SendMessage(MessageTypes.Mouse_Down, wwe, wwe.Point);

				if (MyMouseDown != null)
					MyMouseDown(sender, wwe);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		public event MouseEventHandlerF MyMouseUp;

		/// <summary>
		/// A captured component alone receives the mouse-up, so no Select message is sent and
		/// MyMouseUp is not raised. Otherwise the full dispatch in SendMessage runs, including
		/// Select.
		/// </summary>
		private void WindowlessHostControl_MouseUp(object sender, MouseEventArgs e)
			{
			try
				{
				MouseEventArgsF wwe = new MouseEventArgsF(e, new PointF(e.X, e.Y), false, false);
				UpdateMouseHoverPos(MouseButtons.Left, Point.Empty);

				if (capturedComponent != null)
				    {
				    SendMessage(capturedComponent, MessageTypes.Mouse_Up, wwe);
				    }
				else
				    {
				    SendMessage(MessageTypes.Mouse_Up, wwe, wwe.Point);
				    if (MyMouseUp != null)
				        MyMouseUp(sender, wwe);
				    }
			    }
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		public event MouseEventHandlerF MyClick;

		private void WindowlessHostControl_Click(object sender, EventArgs e)
			{
			try
				{
				// Only mouse-generated clicks carry MouseEventArgs; other clicks are ignored.
				if (e is System.Windows.Forms.MouseEventArgs == false)
					return;
				System.Windows.Forms.MouseEventArgs me = (System.Windows.Forms.MouseEventArgs)e;
				UpdateMouseHoverPos(MouseButtons.Left, Point.Empty);
				MouseEventArgsF wwe = new MouseEventArgsF(me, new PointF(me.X, me.Y), false, false);
				SendMessage(MessageTypes.Mouse_Click, wwe, wwe.Point);
				if (MyClick != null)
					MyClick(sender, wwe);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}


		public event MouseEventHandlerF MyDoubleClick;

		private void WindowlessHostControl_DoubleClick(object sender, EventArgs e)
			{
			try
				{
				if (e is MouseEventArgs == false)
					return;
				MouseEventArgs me = (MouseEventArgs)e;
				UpdateMouseHoverPos(MouseButtons.Left, Point.Empty);

				MouseEventArgsF wwe = new MouseEventArgsF(me, new PointF(me.X, me.Y), false, false);
				SendMessage(MessageTypes.Mouse_DoubleClick, wwe, wwe.Point);

				if (MyDoubleClick != null)
					MyDoubleClick(sender, wwe);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}


		private void WindowlessHostControl_PreviewKeyDown( object sender, PreviewKeyDownEventArgs e )
			{
			// Marks arrows, Escape and Return as input keys, so WinForms raises KeyDown for them
			// instead of using them for dialog navigation.
			e.IsInputKey = e.KeyCode == Keys.Up
				|| e.KeyCode == Keys.Down
				|| e.KeyCode == Keys.Left
				|| e.KeyCode == Keys.Right
				|| e.KeyCode == Keys.Escape
				|| e.KeyCode == Keys.Return;
			}

		public event KeyEventHandlerF MyKeyDown;
		/// <summary>
		/// Keys do not use hit-testing: they go to the registered handlers, then to
		/// ActiveComponent, then to MyKeyDown. A handler that sets Handled does not stop the later
		/// steps, and the final Handled flag is copied back to WinForms.
		/// </summary>
		private void WindowlessHostControl_KeyDown(object sender, KeyEventArgs e)
			{
			try
				{
				KeyEventArgsF wwe = new KeyEventArgsF(e);
				ProcessMessageHandlers(MessageTypes.KeyDown, wwe);
				if (ActiveComponent != null)
					SendMessage(ActiveComponent, MessageTypes.KeyDown, wwe);
				if (MyKeyDown != null)
					MyKeyDown(sender, wwe);
				e.Handled = wwe.Handled;
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		public event KeyPressEventHandlerF MyKeyPress;
		private void WindowlessHostControl_KeyPress(object sender, KeyPressEventArgs e)
			{
			try
				{
				KeyPressEventArgsF wwe = new KeyPressEventArgsF(e);
				ProcessMessageHandlers(MessageTypes.KeyPress, wwe);
				if (ActiveComponent != null)
					SendMessage(ActiveComponent, MessageTypes.KeyPress, wwe);
				if (MyKeyPress != null)
					MyKeyPress(sender, wwe);
				e.Handled = wwe.Handled;
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		public event KeyEventHandlerF MyKeyUp;
		private void WindowlessHostControl_KeyUp(object sender, KeyEventArgs e)
			{
			try
				{
				KeyEventArgsF wwe = new KeyEventArgsF(e);
				ProcessMessageHandlers(MessageTypes.KeyUp, wwe);
				if (ActiveComponent != null)
					SendMessage(ActiveComponent, MessageTypes.KeyUp, wwe);
				if (MyKeyUp != null)
					MyKeyUp(sender, wwe);
				e.Handled = wwe.Handled;
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		/// <summary>
		/// Empty hook for subclasses, called at the start of every drag enter.
		/// </summary>
		protected virtual void HandleDragEnterScroll(DragEventArgs e)
			{
			}

		/// <summary>
		/// Has no ReadOnly check. The helper receives the screen position of the cursor.
		/// </summary>
		private void WindowlessHostControl_DragEnter(object sender, DragEventArgs e)
		    {
		        Trace.TraceInformation("WindowlessHostControl_DragEnter");
			HandleDragEnterScroll(e);
			DropTargetHelper.DragEnter(this, e.Data, System.Windows.Forms.Cursor.Position.FromGDI(), e.Effect);
			}

		/// <summary>
		/// MyDragDrop
		/// </summary>
		public event DragEventHandlerF MyDragDrop;
		private void WindowlessHostControl_DragDrop(object sender, DragEventArgs e)
			{
			try
				{
				// In ReadOnly mode the helper is told the drop has no effect, and no component
				// sees the drop.
				if (ReadOnly)
					{
					DropTargetHelper.Drop(e.Data, new Drawing.Point(e.X, e.Y), DragDropEffects.None);
					return;
				}

				DropTargetHelper.Drop(e.Data, new Drawing.Point(e.X, e.Y), e.Effect);

				// Drag coordinates arrive in screen space and are converted to client space before
				// hit-testing.
				Point ptClient = PointToClient(new System.Drawing.Point(e.X, e.Y)).FromGDI();
				DragEventArgsF wwe = new DragEventArgsF(e, ptClient, false, false);
				SendMessage(MessageTypes.DragDrop, wwe, ptClient);

				if (MyDragDrop != null)
					MyDragDrop(sender, wwe);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		protected virtual void HandleDragOverScroll(DragEventArgs e)
			{
			}

		/// <summary>
		/// MyDragOver
		/// </summary>
		public event DragEventHandlerF MyDragOver;
		/// <summary>
		/// In ReadOnly mode the drag is reported with no effect and not dispatched. Otherwise
		/// components see the drag first, and the helper is updated afterwards with the effect they
		/// may have set.
		/// </summary>
		private void WindowlessHostControl_DragOver(object sender, DragEventArgs e)
			{
			try
				{
				if (ReadOnly)
					{
					DropTargetHelper.DragOver(new Drawing.Point(e.X, e.Y), DragDropEffects.None);
					return;
				}

				HandleDragOverScroll(e);
				Point ptClient = PointToClient(new System.Drawing.Point(e.X, e.Y)).FromGDI();
				DragEventArgsF wwe = new DragEventArgsF(e, ptClient, false, false);
				SendMessage(MessageTypes.DragOver, wwe, ptClient);
				DropTargetHelper.DragOver(new Drawing.Point(e.X, e.Y), e.Effect);
				if (MyDragOver != null)
					MyDragOver(sender, wwe);
				}
			catch (Exception ex)
				{
				HandleError(ex, s_tserDragOverErrors);
				}
			}

		/// <summary>
		/// MyGiveFeedback
		/// </summary>
		public event GiveFeedbackEventHandlerF MyGiveFeedback;
		/// <summary>
		/// Feedback concerns the drag source, so it goes only to CurrentDragDropTarget, never
		/// through hit-testing.
		/// </summary>
		private void WindowlessHostControl_GiveFeedback(object sender, GiveFeedbackEventArgs e)
			{
			try
				{
				GiveFeedbackEventArgsF wwe = new GiveFeedbackEventArgsF(e);

				if (CurrentDragDropTarget != null)
					SendMessage(CurrentDragDropTarget, MessageTypes.GiveFeedback, wwe);

				if (MyGiveFeedback != null)
					MyGiveFeedback(sender, wwe);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		/// <summary>
		/// MyQueryContinueDrag
		/// </summary>
		public event QueryContinueDragEventHandlerF MyQueryContinueDrag;
		private void WindowlessHostControl_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
			{
			try
				{
				QueryContinueDragEventArgsF wwe = new QueryContinueDragEventArgsF(e);

				if (CurrentDragDropTarget != null)
					SendMessage(CurrentDragDropTarget, MessageTypes.QueryContinueDrag, wwe);

				if (MyQueryContinueDrag != null)
					MyQueryContinueDrag(sender, wwe);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		/// <summary>
		/// Highlights shown during a drag are cleared when it leaves the control.
		/// </summary>
		private void WindowlessHostControl_DragLeave(object sender, EventArgs e)
			{
			try
				{
				HighlightedObjects.Clear();
				Invalidate();
				DropTargetHelper.DragLeave(this);
				}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		public event MouseEventHandlerF MyMouseHover;

		/// <summary>
		/// One-shot: the timer stops itself, then a buttonless mouse event at the stored position
		/// goes to the captured component or through hit-testing. MyMouseHover is raised only when
		/// nothing is captured.
		/// </summary>
		private void mouseHoverTimer_Tick(object sender, EventArgs e)
			{
			try
				{
				mouseHoverTimer.Stop();

				MouseEventArgs me = new MouseEventArgs(MouseButtons.None, 0, m_MouseHoverPos.X, m_MouseHoverPos.Y, 0);

				MouseEventArgsF wwe = new MouseEventArgsF(me, new PointF(m_MouseHoverPos.X, m_MouseHoverPos.Y), false, false);
				if (capturedComponent != null)
				    {
				    SendMessage(capturedComponent, MessageTypes.Mouse_Hover, wwe);
				    }
				else
				    {
				    SendMessage(MessageTypes.Mouse_Hover, wwe, new PointF(me.X, me.Y));

				    if (MyMouseHover != null)
				        MyMouseHover(sender, wwe);
				    }
			}
			catch (Exception ex)
				{
				HandleError( ex );
				}
			}

		private Point m_MouseHoverPos;

		/// <summary>
		/// Any pressed button stops the hover timer. Without one, the position is stored and a
		/// stopped timer is started. A running timer gets its Interval nudged by +1 or −1 in turn,
		/// for example 100, 101, 100. Changing Interval on a running WinForms timer restarts its
		/// countdown, so hover fires only after the mouse rests for about MouseHoverDelay.
		/// </summary>
		private void UpdateMouseHoverPos(MouseButtons btn, BriveVik.Drawing.Point pt)
			{
			if (btn != MouseButtons.None)
				{
				mouseHoverTimer.Stop();
				return;
				}

			m_MouseHoverPos = pt;

			if (mouseHoverTimer.Enabled == false)
				{
				mouseHoverTimer.Start();
				return;
				}

			mouseHoverTimer.Interval += m_MouseHoverIntervalInc;
			m_MouseHoverIntervalInc *= -1;
			}
		int m_MouseHoverIntervalInc = 1;

		/// <summary>
		/// Reads and writes the hover timer's Interval directly, so a value read while the mouse
		/// moves can be off by one millisecond because of the nudging.
		/// </summary>
		[System.ComponentModel.DefaultValue(100)]
		public int MouseHoverDelay
			{
			get
				{
				return this.mouseHoverTimer.Interval;
				}
			set
				{
				this.mouseHoverTimer.Interval = value;
				}
			}

		private bool ShouldSerializeHoverDelay()
			{
			return !(mouseHoverTimer.Interval == 100);
			}

		/// <summary>
		/// Both cached bitmaps are cleared with BackColor, so a color change needs a full render.
		/// </summary>
		private void WindowlessHostControl_BackColorChanged( object sender, EventArgs e )
			{
			SetDirty();
			}

		/// <summary>
		/// The gesture location arrives in screen space and is converted to client space first.
		/// Delivery goes to the captured component or through hit-testing.
		/// </summary>
		private void WindowlessHostControl_GestureNotify( object sender, GestureNotifyEventArgs e )
			{
			try
				{
				Point ptClient = PointToClient(e.Location).FromGDI();
				GestureNotifyEventArgsF wwe = new GestureNotifyEventArgsF(e, ptClient, false, false);
				if (capturedComponent != null)
					{
					SendMessage(capturedComponent, MessageTypes.Gesture_Notify, wwe);
					}
				else
					{
					SendMessage(MessageTypes.Gesture_Notify, wwe, ptClient);
					}
				}
			catch (Exception ex)
				{
				HandleError(ex, s_tserMouseMoveErrors);
				}
			}


		#endregion EventHandler + Überschriebene Behaviors

		#region Invalidates


		/// <summary>
		/// InvalidateExtra
		/// </summary>
		public void InvalidateExtra(ParallelogramF par)
			{
			this.InvalidateExtra(par, InvalidateExtraPixel);
			}

		#endregion Invalidates

		#region IWindowlessHost

		/// <summary>
		/// Draw
		/// </summary>
		public void Draw( PaintArgs e )
			{
			if (DesignMode)
				return;

			InvalidatePartialPaintState();

			e.PerformLayout = ShouldPerformLayout;
			InternalPaintCoreArgs ipca = new InternalPaintCoreArgs(e, true, true);
		  InternalPaintCore(ipca);
			RaiseCustomPaint(e.Graphics.ToGDI());
			ResetDirtyRegion();
			}

		/// <summary>
		/// DrawUnscaled
		/// </summary>
		public void DrawUnscaled(PaintArgs e)
			{
			if (DesignMode)
				return;

			// The root location is swapped for the physical bounds only during the draw and
			// restored in finally. Everything is then marked dirty so the screen renders again at
			// the normal size.
			Drawing.Drawing2D.ParallelogramF par = m_root.Location;
			try
				{
				m_root.Location = new ParallelogramF(e.PhysicalBounds);
				Draw(e);
				}
			finally
				{
				m_root.Location = par;
				}

			SetDirty();
			}


		/// <summary>
		/// Marshalled to the UI thread. The overload it calls ignores its argument.
		/// </summary>
		public void Redraw()
			{
			if (this.InvokeRequired)
				{
				Invoke(new delegateVoidVoid(Redraw), new object[] {});
				return;
				}

			Redraw(null);
			}

		/// <summary>
		/// Redraw
		/// </summary>
		public void Redraw(PaintEventArgs e)
			{
		    // Marks everything dirty and paints at once, skipping the delayed-paint timer.
		    SetDirtyInfinite();
		    Refresh(true);
			}

		/// <summary>
		/// Without a cached bitmap, returns a blank white square of size by size. Otherwise it
		/// keeps the aspect ratio: an 800x400 cache with size 100 gives 100x50. It renders at twice
		/// that, 200x100, then lets GDI+ scale down to 100x50. The caller owns the returned image.
		/// </summary>
		public System.Drawing.Image GetThumbnailImage(int size)
			{
			HybridBitmap hbm = _HybridBitmapCache[this];

			if (hbm == null)
				{
				System.Drawing.Bitmap bmp = new Bitmap(size, size);
				using (System.Drawing.Graphics gbmp = System.Drawing.Graphics.FromImage(bmp))
					{
					gbmp.Clear(Color.White);
					}

				return bmp;
				}

			int tc = Environment.TickCount;
			try
				{
				System.Drawing.Size hbmSize = new System.Drawing.Size(hbm.GetWidth(), hbm.GetHeight());
				System.Drawing.Size sizeRes;
				if (hbmSize.Width > hbmSize.Height)
					sizeRes = new System.Drawing.Size(size, (int)(size*((double)hbmSize.Height/(double)hbmSize.Width)));
				else
					sizeRes = new System.Drawing.Size((int)(size *((double)hbmSize.Width / (double)hbmSize.Height)), size);

				int s2 = 2;
				int offX = 0;
				int offY = 0;

				System.Drawing.Size smallSize = new System.Drawing.Size(
					sizeRes.Width*s2,
					sizeRes.Height*s2);

				using ( System.Drawing.Bitmap bmpSmall = new Bitmap( smallSize.Width, smallSize.Height ) )
					{
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpSmall))
						{
						hbm.StretchBlt(g, new Rectangle(offX*s2, offY*s2, sizeRes.Width*s2, sizeRes.Height*s2), new Rectangle(0, 0, hbmSize.Width, hbmSize.Height));
						}

					return bmpSmall.GetThumbnailImage(sizeRes.Width, sizeRes.Height, null, IntPtr.Zero);
					}
				}
			finally
				{
				}
			}

		/// <summary>
		/// With true, DrawDelayed is switched off during the synchronous Refresh, so dirty content
		/// is rendered immediately instead of being handed to paintTimer. The flag is restored
		/// afterwards even on error.
		/// </summary>
		public void Refresh(bool sofort)
			{
			if (sofort == false)
				{
				this.Refresh();
				return;
				}

			bool drawDelayed = m_DrawDelayed;
			m_DrawDelayed = false;
			try
				{
				this.Refresh();
				}
			finally
				{
				m_DrawDelayed = drawDelayed;
				}
			}

		#endregion IWindowlessHost

		#region Properties

		protected WindowlessRoot m_root;

		public WindowlessRoot Root
			{
			get
				{
				return m_root;
				}
			}

		/// <summary>
		/// Starts as the shared default. The setter rejects null.
		/// </summary>
		private WindowlessComponentFactory m_Factory = DefaultFactory;
		/// <summary>
		/// The abstract factory used by this windowless host to create a new set of components.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual WindowlessComponentFactory Factory
			{
			get
				{
				return m_Factory;
				}
			set
				{
				if (value == null)
					throw new ArgumentNullException();
				RaisePropertyChanging("Factory");
				WindowlessComponentFactory oldValue = Factory;
				m_Factory = value;
				RaisePropertyChanged("Factory", oldValue, Factory);
				}
			}

        /// <summary>
        /// Used to build regions in SetDirty(ParallelogramF) and DrawZoomTargetMask.
        /// </summary>
        private IDrawingFactory _drawingFactory = WinformsFactory.Default;
        /// <summary>
		/// Der DrawingFactory.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDrawingFactory DrawingFactory
			{
			get
				{
				return _drawingFactory;
				}
			set
				{
				if (value == null)
					throw new ArgumentNullException();
				RaisePropertyChanging("DrawingFactory");
				IDrawingFactory oldValue = DrawingFactory;
                _drawingFactory = value;
				RaisePropertyChanged("DrawingFactory", oldValue, DrawingFactory);
				}
			}
    	private LTComponentCollection m_items;

		private bool m_ReadOnly = false;
        /// <summary>
		/// Property: ReadOnly
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool ReadOnly {
			get
				{
				return m_ReadOnly;
				}
			set
				{
				// ReadOnly blocks ZoomTarget changes and makes drag-over and drop report no
				// effect.
				if (m_ReadOnly == value) return;
				RaisePropertyChanging("ReadOnly");
				m_ReadOnly = value;
				// The old value is reconstructed as the negation, since the value is known to have
				// changed.
				RaisePropertyChanged("ReadOnly", !ReadOnly, ReadOnly);
				}
			}

		private bool m_Selectable = true;
	
		/// <summary>
		/// Property: Selectable
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool Selectable {
			get
				{
				return m_Selectable;
				}
			set
				{
				if (m_Selectable == value) return;
				RaisePropertyChanging("Selectable");
				m_Selectable = value;
				// Turning selection off clears the current selection. Mouse-up then sends no
				// Select message and SelectRange does nothing.
				if (value == false)
					DeselectAll();
				RaisePropertyChanged("Selectable", !Selectable, Selectable);
				}
			}

		private bool m_ShowProperties = true;
	
		/// <summary>
		/// Legt fest ob per Rightclick automatisch das Context-Menu aufgerufen
		/// werden soll.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool ShowProperties {
			get
				{
				return m_ShowProperties;
				}
			set
				{
				if (m_ShowProperties == value) return;
				RaisePropertyChanging("ShowProperties");
				m_ShowProperties = value;
				RaisePropertyChanged("ShowProperties", !ShowProperties, ShowProperties);
				}
			}

		private bool m_bShowShowWorkspace = false;
		/// <summary>
		/// ShowWorkspace
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowWorkspace
			{
			get
				{
				return this.m_bShowShowWorkspace;
				}
			set
				{
				if (ShowWorkspace == value) return;
				RaisePropertyChanging("ShowWorkspace");
				m_bShowShowWorkspace = value;
				RaisePropertyChanged("ShowWorkspace", !ShowWorkspace, ShowWorkspace);
				// The zoom target mask depends on this flag, so everything is repainted.
				SetDirty();
				}
			}

		/// <summary>
		/// m_zoomTarget
		/// </summary>
		protected WindowlessZoomableContainer m_zoomTarget;

		/// <summary>
		/// Aktuell angezeigtes Zoom-Target gemeinsam für alle darin enthaltenen Elemente
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WindowlessZoomableContainer ZoomTarget {
			// A null field falls back to Root, so readers always get a container.
			get
				{
				if (m_zoomTarget != null)
					return m_zoomTarget;
				return DefaultZoomTarget;
				}
			set
				{
				// Changes are ignored in ReadOnly mode. A real change marks the selection dirty,
				// because selections and the mask depend on the zoom target. Both the old and the
				// new container are then told of a Host change.
				if (ReadOnly)
					return;
				if (ZoomTarget == value)
					return;

				WindowlessZoomableContainer oldValue = this.m_zoomTarget;
				RaisePropertyChanging("ZoomTarget");
				m_zoomTarget = value;

				InvalidateSelection();
				Invalidate();

				RaisePropertyChanged("ZoomTarget", oldValue, ZoomTarget);

				if (oldValue != null)
					oldValue.RaiseChangedExternal(ChangeCategory.Host);
				if (m_zoomTarget != null)
					m_zoomTarget.RaiseChangedExternal(ChangeCategory.Host);
				}
			}


		public WindowlessZoomableContainer DefaultZoomTarget
			{
			get
				{
				return m_root;
				}
			}

		/// <summary>
		/// m_selectedObjects
		/// </summary>
		protected SelectedObjectsCollection selectedObjects = new SelectedObjectsCollection();

		/// <summary>
		/// Ausgewählte Objekte
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SelectedObjectsCollection SelectedObjects
			{
			get
				{
				return selectedObjects;
				}
			}

		private bool m_DrawSelection = true;
		/// <summary>
		/// Legt die Hervorhebung der m_selectedObjects fest.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool DrawSelection
			{
			get
				{
				return this.m_DrawSelection;
				}
			set
				{
				if (DrawSelection == value) return;
				RaisePropertyChanging("DrawSelection");
				m_DrawSelection = value;
				RaisePropertyChanged("DrawSelection", !DrawSelection, DrawSelection);
				}
			}

		/// <summary>
		/// UniqueSelectedObject
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WindowlessComponent UniqueSelectedObject
			{
			// Non-null only when exactly one object is selected.
			get
				{
				if (selectedObjects.Count != 1)
					return null;
				return selectedObjects.RootValue;
				}
			}

		private bool m_DrawHighlight = true;
		/// <summary>
		/// Legt die Hervorhebung der m_selectedObjects fest.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool DrawHighlight
			{
			get
				{
				return this.m_DrawHighlight;
				}
			set
				{
				if (DrawHighlight == value) return;
				RaisePropertyChanging("DrawHighlight");
				m_DrawHighlight = value;
				RaisePropertyChanged("DrawHighlight", !DrawHighlight, DrawHighlight);
				}
			}

		private Pen m_HighlightPen;

		/// <summary>
		/// Pen, zur Darstellung der markierung
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Pen HighlightPen
			{
			get
				{
				return m_HighlightPen;
				}
			set
				{
				if (m_HighlightPen == value) return;
				Pen oldValue = this.HighlightPen;
				RaisePropertyChanging("HighlightPen");
				m_HighlightPen = value;
				RaisePropertyChanged("HighlightPen", oldValue, HighlightPen);
				}
			}

		/// <summary>
		/// Der Standart-Pen des WindowlessHostControls.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static Pen DefaultHighlightPen
			{
			// Each read builds a new pen. Its width is 2 pixels times the auto-scale factor, so a
			// factor of 1.5 gives 3, with round caps and joins. Color and width are then read from
			// the settings store, with the computed values as defaults. In the designer a failure
			// yields a 1-pixel yellow pen; elsewhere it is rethrown.
			get
				{
				try
					{
					System.Drawing.SizeF scfact = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
					float w = 2.0f * scfact.Width;

					Drawing.Pen pen = new Drawing.Pen(Drawing.Color.Red, w);
				pen.SetLineCap(Drawing.Drawing2D.LineCap.Round, Drawing.Drawing2D.LineCap.Round, Drawing.Drawing2D.DashCap.Round);
				    pen.MiterLimit = 2.0f;
				    pen.LineJoin = Drawing.Drawing2D.LineJoin.Round;

				    pen.Color = BriveVik.Drawing.ColorTranslator.FromHtml(Registry.Default.ReadValue("Settings", "DefaultHighlightPenColor", "#FFD966"));
                    pen.Width = Registry.Default.ReadValue("Settings", "DefaultHighlightPenWidth", w);
					return pen;
					}
				catch (Exception)
					{
					if (!DesignTimeExtensions.IsInDesignMode( ))
						throw;
					return new Drawing.Pen( Drawing.Color.Yellow, 1.0f );
					}
				}
            // Null removes both stored values without raising DefaultHighlightPenChanged.
            // Otherwise the color and the width are stored, the width rounded by Convert.ToInt32
            // to the nearest even integer on ties: 2.5 becomes 2 and 3.5 becomes 4. Then the event
            // fires.
            set
				{
				if (value == null)
					{
					Registry.Default.ResetValue("Settings", "DefaultHighlightPenColor");
					Registry.Default.ResetValue("Settings", "DefaultHighlightPenWidth");
					}
				else
					{
					Drawing.Pen pen = value;
					Registry.Default.WriteValue("Settings", "DefaultHighlightPenColor", ColorTranslator.ToHtml(pen.Color));
					Registry.Default.WriteValue("Settings", "DefaultHighlightPenWidth", Convert.ToInt32(pen.Width));
					DefaultHighlightPenChanged.Fire(null, EventArgs.Empty);
					}
				}
			}

		public static WeakEvent<EventHandler> DefaultHighlightPenChanged = new WeakEvent<EventHandler>();

		/// <summary>
		///  marked objects
		/// </summary>
		protected SelectedObjectsCollection highlightedObjects = new SelectedObjectsCollection();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SelectedObjectsCollection HighlightedObjects
			{
			get
				{
				return highlightedObjects;
				}
			}

		/// <summary>
		/// Wenn true dann ist hinovering verschiedne Objekte möglich
		/// </summary>
		public bool AllowMultiHighlight { get; set; }


		private bool m_LockSelectionTarget = false;

		/// <summary>
		/// Behält den Zustand von SelectionTarget bei.
		/// Bei Ending of transaction the LockSelectionTarget will be false
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LockSelectionTarget
			{
			// While true, the SelectionTarget setter ignores every assignment. Only an explicit
			// reset, as done on container deletion, releases it.
			get
				{
				return m_LockSelectionTarget;
				}
			set
				{
				if (LockSelectionTarget == value)
					return;
				bool oldValue = m_LockSelectionTarget;
				RaisePropertyChanging("LockSelectionTarget");
				m_LockSelectionTarget = value;
				RaisePropertyChanged("LockSelectionTarget", oldValue, LockSelectionTarget);
				}
			}

		/// <summary>
		/// m_selectionTarget
		/// </summary>
		protected WindowlessContainer m_selectionTarget;

		/// <summary>
		/// Mit dem Property SelectionTarget von IWindowlessHost, wird der Container
		/// festgelegt, in dem Elemente ausweggewählt werden können,
		/// alle anderen Elemente, auch untergeordnete Container, können in
		/// diesem Container vom User nicht ausgewählt werden.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WindowlessContainer SelectionTarget
			{
			get
				{
				return this.m_selectionTarget;
				}
			set
				{
				// Same value or a locked target does nothing. Otherwise the old container is told
				// it lost the role and the selection is cleared before the switch, so selected
				// objects never span two targets. The new container is then told it gained the
				// role.
				if (m_selectionTarget == value)
					return;

				if (m_LockSelectionTarget)
					return;

				WindowlessContainer oldValue = this.m_selectionTarget;
				RaisePropertyChanging("SelectionTarget");
				if (m_selectionTarget != null && m_selectionTarget is INotifyPropertyChanging)
					m_selectionTarget.OnLostSelectionTarget();
				DeselectAll();
				m_selectionTarget = value;
				if (m_selectionTarget != null && m_selectionTarget is INotifyPropertyChanging)
					m_selectionTarget.OnGotSelectionTarget();
				RaisePropertyChanged("SelectionTarget", oldValue, SelectionTarget);

				if (oldValue != null)
					oldValue.RaiseChangedExternal(ChangeCategory.Host);
				if (m_selectionTarget != null)
					m_selectionTarget.RaiseChangedExternal(ChangeCategory.Host);
				}
			}

		/// <summary>
		/// Wird von bestimmten Komponenten implementiert, und ist der Metric-Container der dargestellt wird.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IMeasurementComponent MeasurementTarget
			{
			get
				{
				return this.m_measurementTarget;
				}
			set
				{
				if (m_measurementTarget == value)
					return;

				IMeasurementComponent oldValue = this.m_measurementTarget;
				RaisePropertyChanging("MeasurementTarget");
				m_measurementTarget = value;
				RaisePropertyChanged("MeasurementTarget", oldValue, m_measurementTarget);
				}
			}
        /// <summary>
		/// m_measurementTarget
		/// </summary>
		protected IMeasurementComponent m_measurementTarget;



		/// <summary>
		/// activeComponent
		/// </summary>
		private WindowlessComponent activeComponent;

		/// <summary>
		/// Aktiviert ein Element. Wird durch eine Tabskip o.Ä. aktiviert. Die Steuerung der Aktivierung ist Sache der einzelnen Elemente.
		/// Das aktivieren mittels Maus ist verboten. Dann verliert das Element den aktiven Status, es sei denn es benutzt das
		/// Feature AutoCapture.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WindowlessComponent ActiveComponent
			{
			get
				{
				return activeComponent;
				}
			// The old component gets LostFocus before the switch, and the new one gets GotFocus
			// after PropertyChanged. Key events go only to this component.
			set
				{
				if (ActiveComponent == value)
					return;

				if (activeComponent != null)
					SendMessage(activeComponent, MessageTypes.LostFocus, new WindowlessComponentEventArgs(null));

				WindowlessComponent oldValue = this.activeComponent;
				RaisePropertyChanging("ActiveComponent");
				activeComponent = value;
				if (activeComponent != null)
					WindowlessComponentTrace.TraceInformation("ActiveComponent: " + activeComponent.Name + ": " + activeComponent.Caption + "\n");

				RaisePropertyChanged("ActiveComponent", oldValue, ActiveComponent);

				if (activeComponent != null)
					SendMessage(activeComponent, MessageTypes.GotFocus, new WindowlessComponentEventArgs(null));
				}
			}

		/// <summary>
		/// capturedComponent
		/// </summary>
		private WindowlessComponent capturedComponent;
		/// <summary>
		/// Captured ein Element. Somit erhält das Element auch alle MouseMove-Nachrichten also müssen innerhalb des Elementes keine MouseCapture implementiert werden.
		/// Das Element erhält das OnMouseLostCaptureMessage und sollte den Zustand verlassen in dem der CaptureState sinnvoll ist.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WindowlessComponent CapturedComponent
			{
			get
				{
				return capturedComponent;
				}
			// While set, mouse moves, mouse-ups, hovers and gesture notifications go only to this
			// component, bypassing hit-testing.
			set
				{
				if (CapturedComponent == value)
					return;

				WindowlessComponent oldValue = this.capturedComponent;
				RaisePropertyChanging("CapturedComponent");
				capturedComponent = value;
				RaisePropertyChanged("CapturedComponent", oldValue, CapturedComponent);
				}
			}


		/// <summary>
		/// currentDragDropTarget
		/// </summary>
		private WindowlessComponent currentDragDropTarget;

		/// <summary>Element, das die Drag/Drop-Operation gerade verwaltet.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WindowlessComponent CurrentDragDropTarget
			{
			get
				{
				return currentDragDropTarget;
				}
			// Receives GiveFeedback and QueryContinueDrag during a drag.
			set
				{
				if (CurrentDragDropTarget == value)
					return;

				WindowlessComponent oldValue = this.currentDragDropTarget;
				RaisePropertyChanging("CurrentDragDropTarget");
				currentDragDropTarget = value;
				RaisePropertyChanged("CurrentDragDropTarget", oldValue, CurrentDragDropTarget);
				}
			}

		/// <summary>
		/// Margin in pixels by which SetDirty(ParallelogramF) grows each invalidated shape.
		/// </summary>
		private int m_nInvalidateExtraPixel = 10;

		/// <summary>
		/// Property: InvalidateExtraPixel
		/// </summary>
		[System.ComponentModel.DefaultValue(10)]
		public int InvalidateExtraPixel {
			get
				{
				return m_nInvalidateExtraPixel;
				}
			set
				{
				if (InvalidateExtraPixel == value) return;
				int oldValue = this.InvalidateExtraPixel;
				RaisePropertyChanging("InvalidateExtraPixel");
				m_nInvalidateExtraPixel = value;
				RaisePropertyChanged("InvalidateExtraPixel", oldValue, InvalidateExtraPixel);
				}
			}

		/// <summary>
		/// Minimum milliseconds between progress copies in PaintPartial.
		/// </summary>
		private int m_nPartialPaintInterval = 1000;
		[System.ComponentModel.DefaultValue(1000)]
		public int PartialPaintInterval
			{
			get
				{
				return m_nPartialPaintInterval;
				}
			set
				{
				if (PartialPaintInterval == value) return;
				int oldValue = this.PartialPaintInterval;
				RaisePropertyChanging("PartialPaintInterval");
				m_nPartialPaintInterval = value;
				RaisePropertyChanged("PartialPaintInterval", oldValue, PartialPaintInterval);
				}
			}

		/// <summary>
		/// Milliseconds after the start of a pass beyond which PaintPartial interrupts it at its
		/// next progress copy.
		/// </summary>
		private int m_nBreakPaintAfter = 500;
		[System.ComponentModel.DefaultValue(500)]
		public int BreakPaintAfter
			{
			get
				{
				return m_nBreakPaintAfter;
				}
			set
				{
				if (BreakPaintAfter == value) return;
				int oldValue = this.BreakPaintAfter;
				RaisePropertyChanging("BreakPaintAfter");
				m_nBreakPaintAfter = value;
				RaisePropertyChanged("BreakPaintAfter", oldValue, BreakPaintAfter);
				}
			}

		private bool m_DrawCached = true;
		/// <summary>
		/// DrawCached
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool DrawCached
			{
			get
				{
				return m_DrawCached;
				}
			set
				{
				if (m_DrawCached == value) return;
				RaisePropertyChanging("DrawCached");
				m_DrawCached = value;
				RaisePropertyChanged("DrawCached", !DrawCached, DrawCached);

				// Turning caching off drops both bitmaps and switches delayed drawing off too.
				if (!m_DrawCached)
					{
					_HybridBitmapCache.Remove(this);
					_SelectionBitmapCache.Remove(this);
					DrawDelayed = false;
					}
				}
			}

		/// <summary>
		/// Required for partial painting, together with caching.
		/// </summary>
		private bool m_DrawIncremental = true;
		/// <summary>
		/// DrawIncremental
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool DrawIncremental
			{
			get
				{
				return this.m_DrawIncremental;
				}
			set
				{
				if (m_DrawIncremental == value) return;
				RaisePropertyChanging("DrawIncremental");
				m_DrawIncremental = value;
				RaisePropertyChanged("DrawIncremental", !DrawIncremental, DrawIncremental);
				}
			}

		private bool m_bEnablePaint = true;
		/// <summary>
		/// EnablePaint
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool EnablePaint
			{
			get
				{
				return this.m_bEnablePaint;
				}
			set
				{
				if (EnablePaint == value) return;
				bool oldValue = m_bEnablePaint;
				RaisePropertyChanging("EnablePaint");
				m_bEnablePaint = value;

				// Re-enabling marks everything dirty and invalidates, so changes made while
				// painting was off get rendered.
				if (m_bEnablePaint != oldValue && m_bEnablePaint)
					this.SetDirty();

				RaisePropertyChanged("EnablePaint", oldValue, EnablePaint);
				}
			}

		/// <summary>
		/// With caching on, dirty paints are postponed to paintTimer while the stale cache stays on
		/// screen. CalcHybridBitmapRect may scale a bitmap of a different size in the meantime.
		/// </summary>
		private bool m_DrawDelayed = true;
		/// <summary>
		/// Draw_Delayed. Falls true wird vor dem Zeichnen beim Öffnen ein Outputrectangle
		/// erzeugt, daß alle Bereiche enthält. Es wird so gezeichnet als wäre
		/// jeder Bereich dirty. So werden die Komponenten Zoomtechnisch verarbeitet
		/// nachwievor aber nicht auf dem Bildschirm dargestellt.
		/// Außerdem können die einzelnen Komponenten über diesen Umstand informiert
		/// werden.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool DrawDelayed {
			get
				{
				return m_DrawDelayed;
				}
			set
				{
				if (m_DrawDelayed == value) return;
				RaisePropertyChanging("DrawDelayed");
				m_DrawDelayed = value;
				RaisePropertyChanged("DrawDelayed", !DrawDelayed, DrawDelayed);
				}
			}

		/// <summary>
		/// DrawingMode
		/// </summary>
		private static DrawingModeEnum _DrawingMode = DrawingModeEnum.High;
		/// <summary>
		/// Static, so one mode applies to every instance.
		/// </summary>
		[System.ComponentModel.DefaultValue(DrawingModeEnum.High)]
		public static DrawingModeEnum DrawingMode
			{
			get
				{
				return _DrawingMode;
				}
			set
				{
				if (DrawingMode == value)
					return;
				SetDrawingMode(value, true);
				}
			}

		/// <summary>
		/// Counter rather than flag, incremented and decremented around InternalScreenPaint.
		/// </summary>
		private int m_internalPainting = 0;
		/// <summary>
		/// IsPainting
		/// </summary>
		public bool IsPainting
			{
			get
				{
				return m_internalPainting > 0;
				}
			}

		protected bool _LayoutInvalidated = false;
		/// <summary>
		/// ShouldPerformLayout
		/// </summary>
		public bool ShouldPerformLayout {
			get
				{
				return _LayoutInvalidated;
				}
			}

	  /// <summary>
		/// IsPerformingLayout
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsPerformingLayout { get; private set; }

	  /// <summary>
	  /// IsGestureActive
	  /// </summary>
	  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	  public bool IsGestureActive { get; private set; }

    private PanGestures m_allowedPanGestures;
		/// <summary>
		/// AllowedPanGestures
		/// </summary>
		[System.ComponentModel.DefaultValue(PanGestures.None)]
		public PanGestures AllowedPanGestures
			{
			get
				{
				return m_allowedPanGestures;
				}
			set
				{
				if (m_allowedPanGestures == value) return;
				PanGestures oldValue = this.AllowedPanGestures;
				RaisePropertyChanging("AllowedPanGestures");
				m_allowedPanGestures = value;

				try
					{
					if (this.Handle != IntPtr.Zero)
						GestureConfig.SetAllowedPanGestures(this, m_allowedPanGestures);
					}
				catch (Exception ex)
					{
					TraceHelper.TraceError(ex);
					}
				RaisePropertyChanged("AllowedPanGestures", oldValue, AllowedPanGestures);
				}
			}

		/// <summary>
		/// Optional timing probe. Every use checks it for null.
		/// </summary>
		public PerformanceMonitor PerformanceMonitor { get; set; }
		#endregion Properties

		#region Methods

		/// <summary>
		/// SetDrawingMode
		/// </summary>
		public static void SetDrawingMode(DrawingModeEnum mode, bool refresh)
			{
			if (_DrawingMode == mode)
				return;

			_DrawingMode = mode;

			if (refresh == true)
				RaiseInitialSmoothingModeChanged();
			}

		/// <summary>
		/// InvalidateLayout
		/// </summary>
		public void InvalidateLayout()
			{
			this._LayoutInvalidated = true;
			}

		/// <summary>
		/// DoPerformLayout
		/// </summary>
		public bool DoPerformLayout()
			{
			if (this._LayoutInvalidated == false)
				return false;

			int c = 0; // Wg dummer Fehler
			IsPerformingLayout = true;
			try
				{
				while (this._LayoutInvalidated && c < 3)
					{
					this._LayoutInvalidated = false;
				    c++;
					Root.PerformLayout();
					}

				TraceHelper.Assert( this._LayoutInvalidated == false, "Bei der Aktion PerformLayout ist erneut InvalidateLayout aufgerufen worden. [02]" );
				}
			finally
				{
				_LayoutInvalidated = false;
				IsPerformingLayout = false;
				}

            return true;
			}

		/// <summary>
		/// Covers the whole control area, starting at the origin.
		/// </summary>
		public void DrawSelections(System.Drawing.Graphics g) {
			DrawSelections(new PaintArgs(new WFGraphics(g), DrawAction.DrawNormal, new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, Size.FromGDI())));
			}

		/// <summary>
		/// DrawSelections
		/// </summary>
		public void DrawSelections(PaintArgs e)
			{
			if (!m_DrawSelection)
				return;

			System.Drawing.Graphics g = e.Graphics.ToGDI();
			if (SelectionTarget != null)
				Root.DrawSelection(e);

			PaintEventArgsF paintEventArgs = new PaintEventArgsF(new PaintEventArgs(g, e.ClipRectangle.ToGDI()));

			// Erst die handler, das custom danach, damit dort der transform übermalt werden kann
			ProcessMessageHandlers(MessageTypes.Paint, paintEventArgs);
			RaiseCustomSelectionPaint(paintEventArgs);

			DrawZoomTargetMask(g);
			}

		/// <summary>
		/// InvalidateSelection
		/// </summary>
		public void InvalidateSelection()
			{
			_SelectionDirty = true;
			Invalidate();
			}

		protected bool _SelectionDirty = false;
		protected bool _HighlightDirty = false;

		/// <summary>
		/// DrawHighlights
		/// </summary>
		public void DrawHighlights(System.Drawing.Graphics g) {
			DrawHighlights(new PaintArgs(new WFGraphics(g), DrawAction.DrawNormal, new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, Size.FromGDI())));
			}

		/// <summary>
		/// Skipped while cached content is still dirty, so highlights are not drawn over content
		/// that is about to be replaced. Each component draws only its own highlight, not its
		/// children's.
		/// </summary>
		public void DrawHighlights(PaintArgs e)
			{
			if (!m_DrawHighlight)
				return;

			System.Drawing.Graphics g = e.Graphics.ToGDI();
			if (!InternalIsDirty(g) || !m_DrawCached)
				{
				var args = new PaintArgs(e.Graphics);
				foreach (WindowlessComponent comp in highlightedObjects)
					{
					comp.DrawHighlightedNonrecursive( args );
					}
				}
			}

		/// <summary>
		/// Copies the selection bitmap into a temporary bitmap, draws all highlights there with the
		/// target's smoothing, unit and transform, then sends one copy to the screen instead of one
		/// draw per object.
		/// </summary>
		private void DrawHighlightsCached(System.Drawing.Graphics g, System.Drawing.Rectangle clientRectangle, HybridBitmap initializeBackground)
			{
			TraceHelper.Assert(clientRectangle.Size == initializeBackground.Size);

			using (HybridBitmap hbm = new HybridBitmap(clientRectangle.Width, clientRectangle.Height, g))
				{
				using (System.Drawing.Graphics gb = hbm.GetGraphics())
					{
					initializeBackground.BitBlt(gb, clientRectangle, 0, 0);
					gb.SmoothingMode = g.SmoothingMode;
					gb.PageUnit = g.PageUnit;
					gb.Transform = g.Transform;
					DrawHighlights(gb);
					}
				hbm.StretchBlt(g, clientRectangle, new System.Drawing.Rectangle(System.Drawing.Point.Empty, clientRectangle.Size));
				}
			}
		/// <summary>
		/// InvalidateHighlight
		/// </summary>
		public void InvalidateHighlight()
			{
            _HighlightDirty = true;

			Invalidate();
			}

		/// <summary>
		/// DeselectAll
		/// </summary>
		public void DeselectAll( )
			{
			if (this.SelectedObjects == null || this.SelectedObjects.Count == 0)
				return;

			WindowlessComponent[] wcs = this.SelectedObjects.ToArray();

			IProgressReporterEx pr = ServiceProviderExtensions.GetService<IProgressReporterEx>( this );
			ProgressEventArgs pea = new ProgressEventArgs(this, WindowlessComponent_Resources.MarkierungAufheben);
			try
				{
				int i = 0;
				int nReport = Math.Max( 1, wcs.Length/10 );
				foreach (WindowlessComponent comp in wcs)
					{
					pea.Percent = 100.0f*i++/ wcs.Length;
					if (pr != null && (i-1)%nReport == 0)
						pr.RaiseProgressChanged( pea );

					// Muß vor Unselect passieren, damit die Hierarchie stimmt
					comp.BeginInit();
					try
						{
						comp.UnSelect( );
						}
					finally
						{
						comp.EndInit();
						}
					}

				RaiseSelectionStateChangedEvent();
				SelectedObjects.Clear( );
				}
			finally
				{
				pea.Finished = true;
				if (pr != null)
					pr.RaiseProgressChanged( pea );
				}
			}

		/// <summary>
		/// SelectRange
		/// </summary>
		public void SelectRange( IEnumerable<WindowlessComponent> range )
			{
			if (!Selectable)
				return;

			DeselectAll();

			foreach (WindowlessComponent comp in range)
				{
				comp.BeginInit();
				try
					{
					comp.Select(true);
					}
				finally
					{
					comp.EndInit();
					}
				}
			base.Invalidate();
			RaiseSelectionStateChangedEvent();
			}

		/// <summary>
		/// SelectRange
		/// </summary>
		public void SelectRange(WindowlessComponent[] range)
			{
			SelectRange((IEnumerable<WindowlessComponent>)range);
			}

		/// <summary>
		/// ResetHighlighting
		/// </summary>
		public void ResetHighlighting()
			{
			// Iterates a copy, so the loop is safe if unhighlighting removes entries from the
			// collection.
			foreach (WindowlessComponent target in this.highlightedObjects.ToArray())
				{
				target.Highlight(false, false);
				}
			}

		/// <summary>
		/// StartDrag
		/// </summary>
		public DragDropEffects DoDragDrop(IEnumerable<WindowlessComponent> wcs, Func<WindowlessComponent, SizeF> getOffsetSize)
			{
			if (this.StartDragDropRequested == null)
				return DragDropEffects.None;

			WindowlessComponentStartDragDropEventArgs ae = new WindowlessComponentStartDragDropEventArgs(wcs);
			ae.GetOffsetSize = getOffsetSize;
			StartDragDropRequested(this, ae);
			if (ae.DataObject == null)
				return DragDropEffects.None;

			SelectedObjects.Clear();
			DragDropEffects ret = DragDropEffects.None;
			using (new DragDropIconSupport(this, wcs))
				{
				ret = base.DoDragDrop(ae.DataObject, ae.AllowedEffects);
				}

			return ret;
			}

		/// <summary>
		/// Under critical memory pressure both cached bitmaps are dropped. The next paint finds
		/// them missing, marks everything dirty and rebuilds them.
		/// </summary>
		public void CheckReleaseTemporaryObjects()
			{
			if (Root != null)
				Root.CheckReleaseTemporaryObjects();

			if (MemoryInfos.HasCriticalVirtualMemoryState)
				{
                _HybridBitmapCache.Remove(this);
                _SelectionBitmapCache.Remove(this);
				}
			}


		#endregion Methods
        }
	}
