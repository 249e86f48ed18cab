/*
 * Wraps a host windowless component for add-in callers, forwarding appearance, behaviour, tree,
 * location and hit-testing members to the component in Component. Parents and children are wrapped
 * through CreateWrapper with this wrapper's WrapperContext, so everything reached from one wrapper
 * shares its sheet and document. Coordinates cross the boundary as GDI types and are converted
 * with FromGDI and ToGDI on each call. Each public event hooks its host event when the first
 * handler arrives, wraps the host arguments in add-in types and runs the handlers through Raise,
 * which keeps their exceptions from reaching the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using Lt = BriveVik.WindowlessComponents;
using LtDrawing = BriveVik.Drawing;

namespace Easymap.AddIn.Common
{
	/// <summary>
	/// Wraps a host windowless component (element, map, layer...). The specialised wrappers
	/// (Elements, Mapping, Analyse) derive from it; Creator picks the class from the host type.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(COM.IWindowlessComponent))]
	[ComSourceInterfaces(typeof(COM.WindowlessComponentEvents), typeof(COM.LTComponentEvents))]
	public class WindowlessComponent : LTComponent, COM.IWindowlessComponent
	{
		internal WindowlessComponent()
		{ }

		/// <summary>
		/// Hides the base property with a typed view; the cast throws InvalidCastException if the
		/// wrapped object is not a windowless component.
		/// </summary>
		internal new Lt.WindowlessComponent Component
		{
			get { return (Lt.WindowlessComponent)base.Component; }
		}

		/// <summary>
		/// Windowless components normally get their sheet as context; the document is then the
		/// sheet's.
		/// </summary>
		public override Document Document
		{
			get
			{
				// With any other context the base class decides the document.
				if (WrapperContext is Sheet)
					return ((Sheet)WrapperContext).Document;
				return base.Document;
			}
		}

		public Sheet Sheet
		{
			get
			{
				if (WrapperContext is Sheet)
					return (Sheet)WrapperContext;
				// Without a sheet context the sheet is looked up through Creator from the document
				// and the host component.
				return Creator.Current.FindSheetForWindowlessComponent(Document, Component);
			}
		}

		internal WindowlessComponent CreateWrapper(Lt.WindowlessComponent component)
		{
			// The child gets this wrapper's context, so Document and Sheet resolve the same way
			// for it; the cast fails if Creator returns a wrapper of another kind.
			return (WindowlessComponent)Creator.Current.CreateWrapper(component, WrapperContext);
		}

		internal WindowlessComponentArray CreateArray(IEnumerable<Lt.WindowlessComponent> components)
		{
			// A null sequence is passed on as null rather than wrapped.
			if (components == null)
				return new WindowlessComponentArray(null);
			// Each component is wrapped once and the results are copied into an array, so later
			// changes to the source sequence do not reach the returned array.
			return new WindowlessComponentArray(components.Select(c => (COM.IWindowlessComponent)CreateWrapper(c)).ToArray());
		}

		#region Appearance
		public bool AllowCopy { get { return Component.AllowCopy; } }

		public Graphics.Pen Border
		{
			// Each read builds a new pen wrapper; null when the component has no border.
			get { var pen = Component.Border; return pen == null ? null : new Graphics.Pen(pen); }
		}

		public Graphics.Pen Shadow
		{
			get { var pen = Component.Shadow; return pen == null ? null : new Graphics.Pen(pen); }
		}

		/// <summary>
		/// Bound to the component's Fill property, so a change made through the brush replaces the
		/// component's fill.
		/// </summary>
		public Graphics.Brush Fill
		{
			// The brush holds the component and the property name rather than a copy of the fill
			// value.
			get { return new Graphics.Brush(Component, "Fill"); }
		}

		public bool IsBorderVisible { get { return Component.IsBorderVisible; } }

		public bool IsShadowVisible { get { return Component.IsShadowVisible; } }

		public bool Visible
		{
			get { return Component.Visible; }
			set { Component.Visible = value; }
		}

		public bool EffectiveVisible { get { return Component.EffectiveVisible; } }

		public string ExclusiveVisibilityGroup
		{
			// Reading answers null for a component without visibility groups, but writing goes
			// through VisibilityGroup and throws NotSupportedException for it.
			get { var g = Component as BriveVik.Easymap.Controls.WindowlessComponents.Interfaces.IVisibilityGroup; return g == null ? null : g.GroupExclusive; }
			set { VisibilityGroup.GroupExclusive = value; }
		}

		public string UniformVisibilityGroup
		{
			get { var g = Component as BriveVik.Easymap.Controls.WindowlessComponents.Interfaces.IVisibilityGroup; return g == null ? null : g.GroupUniform; }
			set { VisibilityGroup.GroupUniform = value; }
		}

		BriveVik.Easymap.Controls.WindowlessComponents.Interfaces.IVisibilityGroup VisibilityGroup
		{
			get
			{
				var g = Component as BriveVik.Easymap.Controls.WindowlessComponents.Interfaces.IVisibilityGroup;
				if (g == null)
					throw new NotSupportedException();
				return g;
			}
		}

		public void Invalidate()
		{
			Component.Invalidate();
		}

		public ScaleSettings ScaleSettings { get { return new ScaleSettings(this); } }

		public Graphics.Measurement Measurement { get { return new Graphics.Measurement(this); } }

		public Graphics.Transform Transform { get { return new Graphics.Transform(this); } }
		#endregion

		#region Behaviour
		public bool CanDrag { get { return Component.CanDrag; } }

		public bool CanFocus { get { return Component.CanFocus; } }

		public bool CanSelect { get { return Component.CanSelect; } }

		public bool CanSelectChilds
		{
			// A component that is not a container cannot hold children and answers false.
			get { var c = Component as Lt.WindowlessContainer; return c != null && c.CanSelectChilds; }
		}

		public bool CanInsertInto(WindowlessComponent container)
		{
			// A null or non-container target gives false before the host is asked.
			if (container == null)
				return false;
			var c = container.Component as Lt.WindowlessContainer;
			return c != null && Component.CanInsertInto(c);
		}

		public void Focus()
		{
			Component.Focus();
		}

		public bool HasFocus { get { return Component.HasFocus; } }

		public bool HideSelection { get { return Component.HideSelection; } }

		public bool Highlighted
		{
			get { return Component.Highlighted; }
			set { Component.Highlight(value, true); }
		}

		public bool HitsOutsideLocation { get { return Component.HitsOutsiteLocation; } }

		public bool KeepAspectRatio { get { return Lt.WindowlessComponentExtensionMethods.KeepAspectRatio(Component); } }

		public bool Moveable { get { return Lt.WindowlessComponentExtensionMethods.IsMoveable(Component); } }

		/// <summary>
		/// Derived from IsMoveable alone, so only Moveable and Fixed ever come back.
		/// </summary>
		public MoveMode MoveMode { get { return Lt.WindowlessComponentExtensionMethods.IsMoveable(Component) ? MoveMode.Moveable : MoveMode.Fixed; } }

		public bool Sizable { get { return Lt.WindowlessComponentExtensionMethods.IsSizable(Component); } }

		public bool Select(bool multiselect)
		{
			return Component.Select(multiselect);
		}

		public bool UnSelect()
		{
			return Component.UnSelect();
		}

		public bool Selected
		{
			get { return Component.Selected; }
			set { Component.Selected = value; }
		}
		#endregion

		#region Tree
		public WindowlessComponent Parent { get { return CreateWrapper(Component.Parent); } }

		public WindowlessComponent Root { get { return CreateWrapper(Component.Root); } }

		public string Path { get { return Component.Path; } }
		#endregion

		#region Location
		public Graphics.Location GetLocation()
		{
			return ToLocation(Component.Location);
		}

		public void SetLocation(Graphics.Location location)
		{
			// A null location is written through as null, not ignored.
			Component.Location = location == null ? null : location.ParallelogramF;
		}

		public Graphics.Location GetRootLocation()
		{
			return ToLocation(Component.RootLocation);
		}

		public void SetRootLocation(Graphics.Location location)
		{
			Component.RootLocation = location == null ? null : location.ParallelogramF;
		}

		public Graphics.Location GetViewport()
		{
			return ToLocation(Component.Viewport);
		}

		public void SetViewport(Graphics.Location location)
		{
			Component.Viewport = location == null ? null : location.ParallelogramF;
		}

		public Graphics.Location SensitiveLocation { get { return ToLocation(Component.SensitveLocation); } }

		public Graphics.Location UsableArea { get { return ToLocation(Component.UsableArea); } }

		static Graphics.Location ToLocation(LtDrawing.Drawing2D.ParallelogramF par)
		{
			// Null host values stay null, so callers must check GetLocation, GetViewport and the
			// like for null.
			return par == null ? null : new Graphics.Location(par);
		}

		/// <summary>
		/// Bounds are in the parent's coordinates; setting them replaces the location by the
		/// rectangle.
		/// </summary>
		public Graphics.RectangleF Bounds
		{
			// A component without a location reports an empty rectangle rather than null.
			get { var l = Component.Location; return l == null ? System.Drawing.RectangleF.Empty : l.Bounds.ToGDI(); }
			// The new location is the axis-aligned parallelogram of the rectangle, so any rotation
			// or skew of the old location is dropped.
			set { Component.Location = new LtDrawing.Drawing2D.ParallelogramF(((System.Drawing.RectangleF)value).FromGDI()); }
		}

		public void SetBounds(float left, float top, float width, float height)
		{
			// SetBounds(10, 20, 100, 50) gives a rectangle from (10, 20) to (110, 70) in the
			// parent's coordinates.
			Bounds = new System.Drawing.RectangleF(left, top, width, height);
		}

		/// <summary>
		/// Client bounds are in root (host) coordinates.
		/// </summary>
		public Graphics.RectangleF ClientBounds
		{
			// Works like Bounds, but reads and writes RootLocation.
			get { var l = Component.RootLocation; return l == null ? System.Drawing.RectangleF.Empty : l.Bounds.ToGDI(); }
			set { Component.RootLocation = new LtDrawing.Drawing2D.ParallelogramF(((System.Drawing.RectangleF)value).FromGDI()); }
		}

		public void SetClientBounds(float left, float top, float width, float height)
		{
			ClientBounds = new System.Drawing.RectangleF(left, top, width, height);
		}

		/// <summary>
		/// From the component's own (inner) coordinates to root coordinates.
		/// </summary>
		public Graphics.PointF PointToScreen(Graphics.PointF value)
		{
			// CompositeTransform maps the component's inner coordinates to root coordinates.
			return Component.CompositeTransform.TransformPoint(((System.Drawing.PointF)value).FromGDI()).ToGDI();
		}

		/// <summary>
		/// From the component's own (inner) coordinates to its parent's coordinates.
		/// </summary>
		public Graphics.PointF PointToParent(Graphics.PointF value)
		{
			var root = Component.CompositeTransform.TransformPoint(((System.Drawing.PointF)value).FromGDI());
			// The point goes up to root coordinates first, and OuterInverseCompositeTransform then
			// brings it down to the parent's coordinates.
			return Component.OuterInverseCompositeTransform.TransformPoint(root).ToGDI();
		}

		public Graphics.RectangleF RectangleToScreen(Graphics.RectangleF value)
		{
			var par = new LtDrawing.Drawing2D.ParallelogramF(((System.Drawing.RectangleF)value).FromGDI());
			// The rectangle is transformed as a parallelogram and its bounding box returned, so
			// under rotation the result grows: a 10 by 10 square turned 45 degrees comes back
			// about 14.14 wide and high.
			return par.Transform(Component.CompositeTransform).Bounds.ToGDI();
		}

		public Graphics.RectangleF RectangleToParent(Graphics.RectangleF value)
		{
			var par = new LtDrawing.Drawing2D.ParallelogramF(((System.Drawing.RectangleF)value).FromGDI());
			// Same two steps as PointToParent, applied to the whole parallelogram before its
			// bounds are taken.
			return par.Transform(Component.CompositeTransform).Transform(Component.OuterInverseCompositeTransform).Bounds.ToGDI();
		}
		#endregion

		#region Hit testing
		public bool HitTest(Graphics.PointF location, HitTestAccuracy accuracy)
		{
			// The add-in accuracy is cast by number to the host enumeration, so the two must keep
			// equal values.
			return Component.HitTest(new Lt.HitTestArgs(((System.Drawing.PointF)location).FromGDI(), (Lt.HitTestAccuracy)accuracy));
		}

		/// <summary>
		/// Direct children hit at the point; a component that is no container has none.
		/// </summary>
		public WindowlessComponentArray GetChildsAt(Graphics.PointF location, HitTestAccuracy accuracy)
		{
			var c = Component as Lt.WindowlessContainer;
			if (c == null)
				return new WindowlessComponentArray(null);
			// Host children at the point are wrapped in the order the host returns them.
			return CreateArray(c.GetChildsAt(new Lt.HitTestArgs(((System.Drawing.PointF)location).FromGDI(), (Lt.HitTestAccuracy)accuracy)));
		}

		public WindowlessComponent GetFirstChildAt(Graphics.PointF location, HitTestAccuracy accuracy)
		{
			var c = Component as Lt.WindowlessContainer;
			if (c == null)
				return null;
			var childs = c.GetChildsAt(new Lt.HitTestArgs(((System.Drawing.PointF)location).FromGDI(), (Lt.HitTestAccuracy)accuracy));
			if (childs == null || childs.Count == 0)
				return null;
			// Only the first child the host reports is wrapped; when it reports none the result is
			// null.
			return CreateWrapper(childs[0]);
		}

		/// <summary>
		/// All elements at the point, at every depth, as the host collects them for a selection.
		/// </summary>
		public WindowlessComponentArray GetAllElementsAtLocation(Graphics.PointF pt)
		{
			// Unlike GetChildsAt, the host collects hits from every depth into the event
			// arguments, as for a select message.
			var e = new Lt.GetAtEventArgs(EventArgs.Empty, ((System.Drawing.PointF)pt).FromGDI(), Lt.MessageTypes.Select, false, false);
			Component.GetAt(e);
			return CreateArray(e.Objects);
		}
		#endregion

		#region Theming
		/// <summary>
		/// Puts the theme values the component understands into the theming settings; derived
		/// wrappers add their own keys.
		/// </summary>
		protected virtual void ApplyTheme(IDictionary<string, string> properties, Lt.Theming.ThemingArgs args)
		{
			string value;
			// Only the Font key is read here; other keys are left to derived wrappers.
			if (properties.TryGetValue("Font", out value))
			{
				// Parsed with the invariant culture, so the string's format does not depend on the
				// user's locale; a result that is not a host font is ignored.
				var font = new LtDrawing.FontConverter().ConvertFromInvariantString(value) as LtDrawing.Font;
				if (font != null)
					Lt.Theming.ThemingSettingsExtensions.SetFont(args.Settings, font);
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// A field becomes non-null when its event's first handler is added, which is also when the
		/// host event gets hooked.
		/// </summary>
		MouseEventHandler m_Click, m_MouseDown, m_MouseUp, m_MouseHover, m_MouseEnter, m_MouseMove;
		WindowlessComponentEventHandler m_MouseLeave;
		DragDropHandler m_DragOver, m_DragDrop;
		KeyEventHandler m_KeyDown, m_KeyUp;
		EventHandler m_ViewportChanged, m_LocationChanged;

		/// <summary>
		/// Exceptions of add-in handlers are traced and swallowed, as for Changed.
		/// </summary>
		void Raise(Action action)
		{
			try
			{
				// A throwing handler stops the handlers after it in the same multicast delegate,
				// but the exception ends here, so the host's event dispatch goes on.
				action();
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}

		/// <summary>
		/// Each forwarder passes this wrapper, not the host component, as sender and wraps the host
		/// arguments in the add-in's argument types.
		/// </summary>
		void OnClick(object sender, Lt.MouseEventArgsF e) { if (m_Click != null) Raise(() => m_Click(this, new MouseEventArgs(e))); }
		void OnMouseDown(object sender, Lt.MouseEventArgsF e) { if (m_MouseDown != null) Raise(() => m_MouseDown(this, new MouseEventArgs(e))); }
		void OnMouseUp(object sender, Lt.MouseEventArgsF e) { if (m_MouseUp != null) Raise(() => m_MouseUp(this, new MouseEventArgs(e))); }
		void OnMouseHover(object sender, Lt.MouseEventArgsF e) { if (m_MouseHover != null) Raise(() => m_MouseHover(this, new MouseEventArgs(e))); }
		void OnMouseEnter(object sender, Lt.MouseEventArgsF e) { if (m_MouseEnter != null) Raise(() => m_MouseEnter(this, new MouseEventArgs(e))); }
		void OnMouseMove(object sender, Lt.MouseEventArgsF e) { if (m_MouseMove != null) Raise(() => m_MouseMove(this, new MouseEventArgs(e))); }
		void OnMouseLeave(object sender, Lt.WindowlessComponentEventArgs e) { if (m_MouseLeave != null) Raise(() => m_MouseLeave(this, new WindowlessComponentEventArgs(e))); }
		void OnDragOver(object sender, Lt.DragEventArgsF e) { if (m_DragOver != null) Raise(() => m_DragOver(this, new DragDropArgs(e))); }
		void OnDragDrop(object sender, Lt.DragEventArgsF e) { if (m_DragDrop != null) Raise(() => m_DragDrop(this, new DragDropArgs(e))); }
		void OnKeyDown(object sender, Lt.KeyEventArgsF e) { if (m_KeyDown != null) Raise(() => m_KeyDown(this, new KeyEventArgs(e))); }
		void OnKeyUp(object sender, Lt.KeyEventArgsF e) { if (m_KeyUp != null) Raise(() => m_KeyUp(this, new KeyEventArgs(e))); }
		/// <summary>
		/// Viewport and location events pass the host's EventArgs through unchanged.
		/// </summary>
		void OnViewportChanged(object sender, EventArgs e) { if (m_ViewportChanged != null) Raise(() => m_ViewportChanged(this, e)); }
		void OnLocationChanged(object sender, EventArgs e) { if (m_LocationChanged != null) Raise(() => m_LocationChanged(this, e)); }

		// The host event is hooked with the first handler and unhooked with the last, so an
		// unobserved wrapper keeps no hook on the component.
		public event MouseEventHandler Click
		{
			// The host event is unhooked only while ObjectValid holds, so removing handlers from a
			// wrapper whose object is no longer valid leaves the host untouched.
			add { if (m_Click == null) Component.Click += OnClick; m_Click += value; }
			remove { m_Click -= value; if (m_Click == null && ObjectValid) Component.Click -= OnClick; }
		}

		public event MouseEventHandler MouseDown
		{
			add { if (m_MouseDown == null) Component.MouseDown += OnMouseDown; m_MouseDown += value; }
			remove { m_MouseDown -= value; if (m_MouseDown == null && ObjectValid) Component.MouseDown -= OnMouseDown; }
		}

		public event MouseEventHandler MouseUp
		{
			add { if (m_MouseUp == null) Component.MouseUp += OnMouseUp; m_MouseUp += value; }
			remove { m_MouseUp -= value; if (m_MouseUp == null && ObjectValid) Component.MouseUp -= OnMouseUp; }
		}

		public event MouseEventHandler MouseHover
		{
			add { if (m_MouseHover == null) Component.MouseHover += OnMouseHover; m_MouseHover += value; }
			remove { m_MouseHover -= value; if (m_MouseHover == null && ObjectValid) Component.MouseHover -= OnMouseHover; }
		}

		public event MouseEventHandler MouseEnter
		{
			add { if (m_MouseEnter == null) Component.MouseEnter += OnMouseEnter; m_MouseEnter += value; }
			remove { m_MouseEnter -= value; if (m_MouseEnter == null && ObjectValid) Component.MouseEnter -= OnMouseEnter; }
		}

		public event MouseEventHandler MouseMove
		{
			add { if (m_MouseMove == null) Component.MouseMove += OnMouseMove; m_MouseMove += value; }
			remove { m_MouseMove -= value; if (m_MouseMove == null && ObjectValid) Component.MouseMove -= OnMouseMove; }
		}

		public event WindowlessComponentEventHandler MouseLeave
		{
			add { if (m_MouseLeave == null) Component.MouseLeave += OnMouseLeave; m_MouseLeave += value; }
			remove { m_MouseLeave -= value; if (m_MouseLeave == null && ObjectValid) Component.MouseLeave -= OnMouseLeave; }
		}

		public event DragDropHandler DragOver
		{
			add { if (m_DragOver == null) Component.DragOver += OnDragOver; m_DragOver += value; }
			remove { m_DragOver -= value; if (m_DragOver == null && ObjectValid) Component.DragOver -= OnDragOver; }
		}

		public event DragDropHandler DragDrop
		{
			add { if (m_DragDrop == null) Component.DragDrop += OnDragDrop; m_DragDrop += value; }
			remove { m_DragDrop -= value; if (m_DragDrop == null && ObjectValid) Component.DragDrop -= OnDragDrop; }
		}

		public event KeyEventHandler KeyDown
		{
			add { if (m_KeyDown == null) Component.KeyDown += OnKeyDown; m_KeyDown += value; }
			remove { m_KeyDown -= value; if (m_KeyDown == null && ObjectValid) Component.KeyDown -= OnKeyDown; }
		}

		public event KeyEventHandler KeyUp
		{
			add { if (m_KeyUp == null) Component.KeyUp += OnKeyUp; m_KeyUp += value; }
			remove { m_KeyUp -= value; if (m_KeyUp == null && ObjectValid) Component.KeyUp -= OnKeyUp; }
		}

		/// <summary>
		/// Only zoomable containers (maps, the sheet's drawing area) change their viewport; other
		/// components never raise this event.
		/// </summary>
		public event EventHandler ViewportChanged
		{
			// The handler is stored even when the component is not a zoomable container, but then
			// no host event is hooked and it never fires.
			add { var z = Component as Lt.WindowlessZoomableContainer; if (m_ViewportChanged == null && z != null) z.ViewportChanged += OnViewportChanged; m_ViewportChanged += value; }
			// Unhooking needs a valid object that is a zoomable container; otherwise only the
			// stored delegate changes.
			remove { m_ViewportChanged -= value; var z = ObjectValid ? Component as Lt.WindowlessZoomableContainer : null; if (m_ViewportChanged == null && z != null) z.ViewportChanged -= OnViewportChanged; }
		}

		public event EventHandler LocationChanged
		{
			add { if (m_LocationChanged == null) Component.LocationChanged += OnLocationChanged; m_LocationChanged += value; }
			remove { m_LocationChanged -= value; if (m_LocationChanged == null && ObjectValid) Component.LocationChanged -= OnLocationChanged; }
		}
		#endregion
	}
}
