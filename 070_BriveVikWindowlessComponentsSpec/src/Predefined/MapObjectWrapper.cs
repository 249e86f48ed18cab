/*
 * Presents one element of a logical map layer as a windowless component, so it can be placed,
 * selected, highlighted, hit-tested and deleted inside a GeographicLayer parent. A wrapper is
 * either built around an element, with Init subscribing to the element's Invalidated and
 * ComponentPropertyChanged events, or built from a layer and key only. In the second case Select,
 * UnSelect or ElementForEditing bind it later through BindToElement. Location is derived from the
 * element's ParentPlacement via ToNonemptyParallelogram: element invalidations trigger
 * RecheckLocation, and moves of the component are pushed back through IPlaceable.Move. The flags
 * m_bIgnoreResize and m_bIgnoreInvalidated keep these two directions from feeding each other, and
 * most interface members forward to the element when it implements the matching interface.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Maps.Providers;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.EventHandlers;
using BriveVik.Geometry;
using BriveVik.Common.Graphics;
using BriveVik.Common;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Geometry;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Logging;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.EventsHandling;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Styles;
using GraphicsStateHelper = BriveVik.Drawing.GraphicsStateHelper;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using CommandReset = BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands.CommandReset;
using IPlaceable = BriveVik.Maps.Providers.SpecialSupports.IPlaceable;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Wrapper für MapObjekte
	/// </summary>
	[Editor(typeof(MapObjectWrapperEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	public class MapObjectWrapper : VirtualChildComponent, IComparable, IGeometricFormatter, IIconProvider, ICustomizedDelete, IUseMirroredCoordinates, IResetable, ILocationResetable, IRotateable
	{
		/// <summary>
		/// Null while the wrapper exists only as layer plus key, and again after DetachElement;
		/// once bound, m_key and m_layer mirror the element's Key and Layer, and the Element setter
		/// rejects elements that differ in either.
		/// </summary>
		protected ILayerElement m_element;
		protected ILogicalLayer m_layer;
		protected object m_key;

		/// <summary>
		/// True while RecheckLocation writes Location from the element, so OnResize does not push
		/// that same change back into the element as a move.
		/// </summary>
		protected bool m_bIgnoreResize = false;
		/// <summary>
		/// True while OnResize moves the element, so RecheckLocation ignores the invalidations
		/// caused by that move.
		/// </summary>
		protected bool m_bIgnoreInvalidated = false;
		/// <summary>
		/// Reentrancy guard for m_element_Invalidated, whose RecheckLocation and Invalidate calls
		/// can lead back into another element invalidation.
		/// </summary>
		private bool m_bInInvalidated = false;

		/// <summary>
		/// Makes the Commands getter add the reset commands, event contributions and element
		/// commands only on its first read.
		/// </summary>
		private bool m_bFilledCommands = false;

		#region initialize

		/// <summary>
		/// The static constructor runs once, before the first instance is created, so the type is
		/// registered with the property-spec type description provider before any wrapper is shown.
		/// </summary>
		static MapObjectWrapper()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MapObjectWrapper));
		}

		/// <summary>
		/// Leerer Konstruktor
		/// </summary>
		public MapObjectWrapper()
				: base()
		{
			// Invalidations of this component are relayed to a GeographicLayer parent by
			// This_Invalidated.
			base.Invalidated += this.This_Invalidated;

			InitVars();
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="element"></param>
		public MapObjectWrapper(ILayerElement element)
				: this()
		{
			// Init runs after the chained constructor, so the element's events are subscribed and
			// key and layer are taken from the element.
			Init(element);
			InitVars();
		}

		/// <summary>
		/// Erzeugen eines unfertigen, temporären Objektes aus Layer und Schlüssel.
		/// In diesem Zustand darf es nicht sofort benutzt werden, da es zunächst noch gebunden werden muss.
		/// </summary>
		/// <param name="layer"></param>
		/// <param name="key"></param>
		public MapObjectWrapper(ILogicalLayer layer, object key)
				: this()
		{
			// Unbound state: Element stays null until a later BindToElement looks m_key up in
			// layer.Elements. Until then Location returns null, and ToString reports layer and
			// key.
			m_element = null;
			m_layer = layer;
			m_key = key;

			InitVars();
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public override void Dispose()
		{
			// Unsubscribes from the element's events so the element's handler lists no longer
			// reference this wrapper. The key and layer are also cleared, then the
			// CommandsRequested listeners are dropped before base disposal.
			DetachElement();
			this.CommandsRequested.ClearListeners();

			base.Dispose();
		}

		private void InitVars()
		{
			// Creates a per-instance event holder; Commands fires it the first time the collection
			// is built.
			this.CommandsRequested = new WeakEvent<CommandsRequestedEventHandler>();
		}

		/// <summary>
		/// Only removes the element event handlers; element, key and layer stay set, so forwarding
		/// still works, but invalidations and property changes of the element are no longer
		/// followed. It dereferences m_element, so the wrapper must be bound.
		/// </summary>
		public void MakeInactive()
		{
			UnlistenEvents();
		}

		/// <summary>
		/// Initialisieren
		/// </summary>
		/// <param name="element"></param>
		public void Init(ILayerElement element)
		{
			// Key and layer are taken from the element so that later Element assignments and
			// CompareTo check against them.
			m_element = element;
			m_key = element.Key;
			m_layer = element.Layer;
			m_element.Invalidated += this.m_element_Invalidated;
			m_element.ComponentPropertyChanged += this.m_element_ComponentPropertyChanged;
		}


		/// <summary>
		/// Trennt das Element von diesem Objekt.
		/// </summary>
		protected void DetachElement()
		{
			// An unbound wrapper returns here and keeps its layer and key, so it can still be
			// bound later.
			if (m_element == null)
			{
				return;
			}

			// After detaching, layer, key and element are all null, so ToString falls through to
			// "Empty".
			m_key = null;
			m_layer = null;

			m_element.Invalidated -= m_element_Invalidated;
			m_element.ComponentPropertyChanged -= this.m_element_ComponentPropertyChanged;
			m_element = null;
		}

		private void UnlistenEvents()
		{
			m_element.Invalidated -= m_element_Invalidated;
			m_element.ComponentPropertyChanged -= this.m_element_ComponentPropertyChanged;
		}

		/// <summary>
		/// das Element
		/// </summary>
		public ILayerElement Element
		{
			get { return m_element; }
			set
			{
				// Validates against the stored key and layer, then recomputes Location from the
				// new element's bounds. Assigning null passes both checks, but
				// GetLocationFromElementBounds then throws because no element is bound.
				if (value != null && !value.Key.Equals(m_key))
				{
					throw new Exception("Ungültiges Element : Falscher Schlüssel");
				}

				if (value != null && !value.Layer.Equals(m_layer))
				{
					throw new Exception("Ungültiges Element : Falscher Layer");
				}

				m_element = value;
				this.BeginInit();
				Location = GetLocationFromElementBounds();
				this.EndInit();
			}
		}

		/// <summary>
		/// Der Layer des Elementes
		/// </summary>
		public ILogicalLayer Layer
		{
			get { return m_layer; }
		}

		/// <summary>
		/// Der Schlüssel des Elementes im Layer
		/// </summary>
		public object ElementKey
		{
			get { return m_key; }
		}

		/// <summary>
		/// Invalidierung
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void This_Invalidated(object sender, InvalidateEventArgsF e)
		{
			// Only a GeographicLayer parent receives the invalidated parallelogram; with any other
			// parent, the event is not relayed.
			GeographicLayer glayer = this.Parent as GeographicLayer;
			if (glayer != null)
			{
				glayer.RaiseInvalidatedExt(e.ParallelogramF);
			}
		}

		#endregion

		#region Location & Size

		public override ParallelogramF Location
		{
			get
			{
				// A location already held by the base wins. Otherwise, for a bound element, it is
				// computed lazily from the element bounds into m_Location and announced with
				// FireLocationChanged; an unbound wrapper yields null.
				ParallelogramF par = base.Location;
				if (par != null)
				{
					return par;
				}

				if (m_element == null || m_element == null)
				{
					return null;
				}

				m_Location = GetLocationFromElementBounds();
				this.FireLocationChanged();
				return base.Location;
			}
			set
			{
				// The base assignment is bracketed by Begin/EndIgnorePhysicalMapChanged on a
				// GeographicLayer parent. The finally block keeps that bracket balanced even if
				// the base setter throws.
				GeographicLayer glayer = this.Parent as GeographicLayer;
				if (glayer != null)
				{
					glayer.BeginIgnorePhysicalMapChanged();
				}

				try
				{
					base.Location = value;
				}
				finally
				{
					if (glayer != null)
					{
						glayer.EndIgnorePhysicalMapChanged();
					}
				}
			} // Location
		}

		protected override bool SignatureScaleAdaptionAffectsLocation()
		{
			//Wir klären die Scaled Location immer über unser Element, denn wenn es nicht skalierbar ist, kann es auch nichts ändern.
			return true;
		}

		/// <summary>
		/// Casts the element directly to IOutputBoundsSupport, so it requires a bound element that
		/// implements that interface; the bounds are computed with the styling context found for
		/// this component.
		/// </summary>
		private RectangleF GetCurrentOutputBounds()
		{
			IStylingContext scontext = StylingContextHelper.GetStylingContext(this);
			IOutputBoundsSupport service = (IOutputBoundsSupport)m_element;
			RectangleF result = service.GetOutputBounds(new OutputBoundsArgs(scontext));
			return result;
		}

		protected override ParallelogramF InternalGetScaledLocation()
		{
			// Without a parent, or once deleted, the scaled location cannot be styled, so the code
			// asserts and falls back to the unscaled Location.
			if (this.Parent == null || this.Deleted)
			{
				TraceHelper.Assert(false, "Parent==null", false);
				return Location;
			}

			RectangleF result = GetCurrentOutputBounds();
			// The scaled location is the element's styled output bounds; the parent is passed so
			// that a zero width or height can be given a small size.
			return ToNonemptyParallelogram(result, this.Parent);
		}

		protected override void InternalSetScaledLocation(ParallelogramF p)
		{
			// Elements that are not IPlaceable cannot be moved, so scaled moves on them are
			// ignored.
			var element = m_element as IPlaceable;
			if (element == null)
			{
				return;
			}

			if (this.Parent == null)
			{
				TraceHelper.Assert(false, "Parent==null", false);
				return;
			}

			var scaledLocation = this.ScaledLocation;
			// The element is moved by the offset between the current and requested pivots. For
			// example, a current pivot of (10,20) and a requested pivot of (15,18) give
			// Move(5,-2). The old scaled location was read first so the property-changed event can
			// report it.
			VectorF vec = new VectorF(scaledLocation.Pivot, p.Pivot);
			element.Move(vec.X, vec.Y);

			// Moving can delete or detach the component, so it is checked again before
			// RecheckLocation synchronises Location with the moved element.
			if (this.Deleted || this.Parent == null)
			{
				TraceHelper.Assert(false, @"Verschieben des Elements hat WindowlessComponent abgehängt.", false);
				return;
			}

			RecheckLocation();
			RaisePropertyChanged("ScaledLocation", scaledLocation, this.ScaledLocation);
		}

		public override ParallelogramF GetCorrectedScaledLocation(ParallelogramF par)
		{
			return base.GetCorrectedScaledLocation(par);
		}

		/// <summary>
		/// Berechnet die Position.
		/// </summary>
		/// <returns></returns>
		private ParallelogramF GetLocationFromElementBounds()
		{
			// The element is used through IRectBound; ParentPlacement supplies its rectangle in
			// parent coordinates, and an unbound wrapper throws.
			IRectBound rb = this.m_element;
			if (rb == null)
			{
				throw new Exception("Position des Elements kann nicht ermittelt werden.");
			}

			RectangleF frtBounds = rb.ParentPlacement;
			ParallelogramF par = ToNonemptyParallelogram(frtBounds, this.Parent);
			return par;
		}

		/// <summary>
		/// Rechtecke ohne Ausdehnung ergeben ein leeres Parallelogramm. Hat ein Rechteck nur in einer Dimension
		/// die Ausdehnung 0, erhält es dort eine sehr kleine Ausdehnung.
		/// </summary>
		/// <param name="frtBounds"></param>
		/// <param name="parent"></param>
		/// <returns></returns>
		private static ParallelogramF ToNonemptyParallelogram(RectangleF frtBounds, WindowlessContainer parent)
		{
			// Example: with a parent location 5000 wide and 2000 high, the fallback size is 0.5 by
			// 0.2, so a rectangle (3,4,0,7) becomes (3,4,0.5,7). Without a parent, the fallback is
			// 1 by 1, and a rectangle with both sizes zero yields the default ParallelogramF.
			if (frtBounds.Width == 0 && frtBounds.Height == 0)
			{
				return new ParallelogramF();
			}

			SizeF convlthsize = (parent == null) ? new SizeF(1f, 1f) : new SizeF(parent.Location.Width / 10000f, parent.Location.Height / 10000f);

			if (frtBounds.Width == 0)
			{
				frtBounds.Width = convlthsize.Width;
			}

			if (frtBounds.Height == 0)
			{
				frtBounds.Height = convlthsize.Height;
			}

			return new ParallelogramF(frtBounds);
		}

		#endregion

		/// <summary>
		/// Erstellt eine Kopie.
		/// Die Kopie besitzt dasselbe Element, ist aber nicht aktiv. Es wird also kein positionelles oder inhaltliches Event gefeuert.
		/// </summary>
		/// <returns></returns>
		public MapObjectWrapper GetDeadClone()
		{
			// The constructor subscribes to the element's events through Init, and UnlistenEvents
			// removes them right away. m_Location is set directly from this wrapper's current
			// Location, so the clone needs no lazy computation; a bound element is required,
			// because Init reads element.Key.
			MapObjectWrapper mow = new MapObjectWrapper(m_element);
			mow.m_Location = this.Location;
			mow.UnlistenEvents();
			return mow;
		}

		#region events handled

		private void m_element_ComponentPropertyChanged(object sender, string property, object oldVal, object newVal)
		{
			// Re-raises each element property change as a foreign property change of the wrapper,
			// passing the element as the sender.
			this.RaiseForeignPropertyChanged(sender, property, oldVal, newVal);
		}

		#endregion

		#region IWindowlessComponent

		public override SizeMode SizeMode
		{
			// The size always follows the element, so interactive resizing is disabled.
			get { return SizeMode.Fixed; }
		}

		public override MoveMode MoveMode
		{
			get
			{
				// Free movement is offered only for IPlaceable elements whose AllowMove returns
				// true; otherwise the component cannot be moved.
				IPlaceable placeable = m_element as IPlaceable;
				if (placeable == null || !placeable.AllowMove())
				{
					return MoveMode.Inactive;
				}

				return MoveMode.Free;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override string Caption
		{
			get
			{
				// The caption mirrors the element's ToString, and assignments are ignored.
				if (m_element != null)
				{
					return m_element.ToString();
				}

				return string.Empty;
			}
			set
			{
				//do nothing
			}
		}

		public override bool AllowCopy
		{
			get { return false; }
		}

		public override int AllowUserEditAppearance
		{
			get { return (int)eAppearanceType.None; }
		}

		[System.ComponentModel.Browsable(false)]
		public override bool Visible
		{
			get
			{
				// Hidden when the base is hidden, the wrapper is unbound, or the element is not
				// even partially visible; assignments are ignored.
				if (!base.Visible)
				{
					return false;
				}

				if (this.Element == null)
				{
					return false;
				}

				return this.Element.PartiallyVisible;
			}
			set
			{
				//do nothing
			}
		}

		protected override bool IsInvisible(PaintArgs e)
		{
			// Zeichnungsbeschränkung ist schon in IMapElement berücksichtigt.
			return false;
		}

		/// <summary>
		/// Hier entscheidet sich, ob NICHT der Elementbereich zum Zeichnen der Markierung verwendet wird.
		/// </summary>
		public override bool HideSelection
		{
			get
			{
				// True when unbound, when the element's representative point equals PointF.Empty
				// (so a point exactly at (0,0) counts as none), or when the element displays its
				// own selection state.
				return (m_element == null || m_element.RepresentativePoint == PointF.Empty) || (m_element is IDisplaysSelectState);
			}
		}

		/// <summary>
		/// Überprüft, ob sich das Element verändert hat und aktualisiert danach die Position.
		/// </summary>
		public void RecheckLocation()
		{
			// Skipped when unbound, while OnResize moves the element, or once deleted. Refreshing
			// the placement first makes ParentPlacement current, and change events stay suspended
			// while Location is rewritten. Location is assigned only when it differs, which avoids
			// a redundant set.
			if (m_element != null && !m_bIgnoreInvalidated && !this.Deleted)
			{
				m_bIgnoreResize = true;
				var refreshable = m_element as BriveVik.Maps.Providers.IRefreshablePlacement;
				if (refreshable != null)
				{
					refreshable.RefreshPlacement();
				}
				this.SuspendChangedEvent();

				try
				{
					ParallelogramF loc = GetLocationFromElementBounds();
					if (!loc.Equals(this.Location))
					{
						this.Location = loc;
					}
				}
				finally
				{
					this.ResumeChangedEvent();
					m_bIgnoreResize = false;
				}
			}
		}

		private void m_element_Invalidated(object sender, InvalidationEventArgs e)
		{
			// Skipped while already inside this handler, or when the component is not hosted by a
			// control.
			if (m_bInInvalidated)
			{
				return;
			}

			if (this.Control == null)
			{ 
				return; 
			}

			m_bInInvalidated = true;
			try
			{
				// The old area is invalidated in root coordinates before RecheckLocation may move
				// Location, so the old and the new areas are both repainted.
				this.Root.Invalidate(this.Location.Transform(InverseCompositeTransform));
				RecheckLocation();
				Invalidate(e.RectangleF);
			}
			finally
			{
				m_bInInvalidated = false;
			}
		}

		/// <summary>
		/// Bindet an ein Element im Layer.
		/// </summary>
		protected void BindToElement()
		{
			// Expects an unbound wrapper with layer and key set, and looks the element up by key.
			// If the lookup yields null, no events are subscribed, and
			// GetLocationFromElementBounds then throws.
			TraceHelper.Assert(m_element == null, false);
			m_element = m_layer.Elements[m_key];
			TraceHelper.Assert(m_element != null, false);
			if (m_element != null)
			{
				m_element.Invalidated += this.m_element_Invalidated;
				m_element.ComponentPropertyChanged += this.m_element_ComponentPropertyChanged;
			}
			this.BeginInit();
			Location = GetLocationFromElementBounds();
			this.EndInit();
		}

		protected override bool InternalMouseShouldSelect(MouseEventArgsF e, bool MouseHit)
		{
			// Bei Flächenlayern nicht markieren, wenn ein anderer Flächenlayer das Markierungsziel ist.

			if (this.CanSelect && MouseHit)
			{
				if (m_layer is ILogicalAreaLayer)
				{
					WindowlessContainer selectionTarget = this.Control.SelectionTarget;
					if (selectionTarget is GeographicLayer && selectionTarget != this.Parent && ((GeographicLayer)selectionTarget).LogicalLayer is ILogicalAreaLayer)
					{
						return false; // Der andere Layer ist Flächenschicht und schluckt die Markierung.
					}
				}
			}

			return base.InternalMouseShouldSelect(e, MouseHit);
		}

		/// <summary>
		/// Drawing is not clipped to this component's Location.
		/// </summary>
		protected override bool ClipAtLocation
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Selektiert.
		/// </summary>
		/// <param name="multiselect">Soll Multiselect verwendet werden?</param>
		/// <returns></returns>
		public override bool Select(bool multiselect)
		{
			// The element is bound only after the base accepted the selection. An ISelectable
			// element's own result becomes the result; any other element yields true.
			bool bret = base.Select(multiselect);
			if (!bret)
			{
				return false;
			}

			if (m_element == null)
			{ // noch nicht gebunden, dann binden nach Erstellung eines Dummies.
				BindToElement();
			}

			if (m_element is ISelectable)
			{
				ISelectable selectable = m_element as ISelectable;
				return selectable.Select();
			}

			return true;
		}

		/// <summary>
		/// Deselektiert.
		/// </summary>
		/// <returns></returns>
		public override bool UnSelect()
		{
			// Same order as Select: base first, then lazy binding, then the element's UnSelect if
			// it is ISelectable.
			bool bret = base.UnSelect();
			if (!bret)
			{
				return false;
			}

			if (m_element == null)
			{ // noch nicht gebunden, dann binden nach Erstellung eines Dummies.
				BindToElement();
			}

			if (m_element is ISelectable)
			{
				ISelectable selectable = m_element as ISelectable;
				return selectable.UnSelect();
			}

			return true;
		}

		/// <summary>
		/// Zeichnet die Markierung.
		/// </summary>
		/// <param name="e"></param>
		protected override void internalDrawSelection(PaintArgs e)
		{
			if (!(m_layer is ILogicalAreaLayer))
			{
				// Nur für Flächenlayer soll die Schattierung angezeigt werden.
				// Bei anderen wird die Selektion normal als Linie dargestellt.
				return;
			}

			// The graphics state is saved because the clip and transform are replaced below; the
			// finally block restores it even if drawing throws. Area-layer elements must be
			// IPolygonBound for the cast to succeed.
			var savedGraphicsState = e.Graphics.Save();

			try
			{
				IRegion region;
				using (PolyPolygonF plPoly = ((IPolygonBound)m_element).Shape)
				using (IGraphicsPath innerPath = plPoly.GetPath(e.Graphics.DrawingFactory))
				{
					region = e.Graphics.DrawingFactory.CreateRegion(innerPath);
				}

				// Region and clip are intersected while both are still under the current
				// transform. The region is then mapped with CompositeTransform before the
				// transform is reset, so it matches the untransformed graphics used for the
				// texture fill over RootLocation.Bounds.
				region.Intersect(e.Graphics.Clip);
				IRegion newClip = RegionOps.TransformRgn(region, CompositeTransform);
				e.Graphics.ResetTransform();

				e.Graphics.Clip = newClip;

				using (var brush = new TextureBrush(Properties.Resources.SelectionRaster.FromGDI()))
				{
					e.Graphics.FillRectangle(brush, RootLocation.Bounds);
				}
			}
			finally
			{
				e.Graphics.Restore(savedGraphicsState);
			}
		}

		/// <summary>
		/// Zeichnet die Hervorhebung.
		/// </summary>
		/// <param name="g"></param>
		protected override void internalDrawHighlighted(IGraphics g)
		{
			if (m_element == null)
			{
				return;
			}

			// Uses the interactive host's highlight pen, or red when the host is not interactive.
			Pen pen = this.Control is IInteractiveWindowlessHost ? ((IInteractiveWindowlessHost)this.Control).HighlightPen : Pens.Red;

			var context = StylingContextHelper.GetStylingContext(this);

			var pb = m_element as IBoundaryPainter;
			if (pb != null && pb.UseDrawBoundary)
			{
				// The pen width is scaled by the inverse composite transform while the boundary is
				// drawn under the current transform, then set back so the pen keeps its original
				// width afterwards.
				var pen_width = pen.Width;
				pen.Width = InverseCompositeTransform.TransformSize(pen.Width);
				pb.DrawBoundary(new DrawSelectionArgs(g, context, new BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer.SelectionFilter(this.Parent as GeographicLayer), pen, null));
				pen.Width = pen_width;
			}
			else 
			{
				if (m_element.RepresentativePoint == PointF.Empty)
				{
					return;
				}

				// The path comes from the polyline outline clipped to the clip bounds, else from
				// the styled output shape, else from the polygon shape; the last case requires
				// IPolygonBound.
				IPolylineBound pbNet = m_element as IPolylineBound;
				IOutputShapeSupport outsup = m_element as IOutputShapeSupport;

				IGraphicsPath path = null;
				if (pbNet != null)
				{
					var ppoly = pbNet.Outline;
					path = ppoly == null ? null : ppoly.GetClippedPath(g.ClipBounds, g.DrawingFactory);
				}
				else if (outsup != null)
				{
					using (var poly = outsup.GetOutputShape(new OutputBoundsArgs(StylingContextHelper.GetStylingContext(this))))
						path = poly.GetPath(g.DrawingFactory);
				}
				else
				{
					path = ((IPolygonBound)m_element).Shape.GetPath(g.DrawingFactory);
				}

				if (path == null)
				{
					return;
				}

				var savedTransform = GraphicsStateHelper.SaveTransform(g);
				try
				{
					// The path is moved into the graphics' current transform and the transform is
					// reset, so the pen is drawn without being scaled by the transform. The saved
					// transform is restored in finally.
					path.Transform(g.Transform);
					g.ResetTransform();
					g.DrawPath(pen, path);
				}
				finally
				{
					GraphicsStateHelper.RestoreTransform(g, savedTransform);
				}

				if (path != null)
				{
					path.Dispose();
				}
			}
		}

		public override string ToString()
		{
			// Three cases: unbound with layer and key gives "layer key"; bound gives the element's
			// text; otherwise "Empty".
			if (m_element == null && m_layer != null && m_key != null)
			{
				return m_layer.ToString() + " " + m_key?.ToString();
			}

			if (m_element != null)
			{
				return m_element.ToString();
			}

			return "Empty";
		}

		/// <summary>
		/// Wird aufgerufen, wenn sich die Größe des Elementes ändert.
		/// </summary>
		/// <param name="sizeOld"></param>
		/// <param name="sizeNew"></param>
		protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
		{
			// Pushes component moves to the element. Nothing happens during RecheckLocation, for
			// non-placeable elements, when the size is unchanged, or when the element forbids
			// moving.
			IPlaceable element = m_element as IPlaceable;
			if (m_bIgnoreResize || element == null || sizeNew.CompareTo(sizeOld) == 0)
			{
				return;
			}

			if (!element.AllowMove())
			{
				return;
			}

			m_bIgnoreInvalidated = true;
			// Moves the element by the pivot offset; for example, an old pivot of (100,50) and a
			// new one of (120,45) give Move(20,-5). m_Location is then set directly from the
			// element's bounds, bypassing the Location setter.
			VectorF vec = new VectorF(sizeOld.Pivot, sizeNew.Pivot);
			element.Move(vec.X, vec.Y);
			m_Location = GetLocationFromElementBounds();
			m_bIgnoreInvalidated = false;
		}

		protected override MetricFloat GetMinimumSensitiveLocationWidth()
		{
			// Border and point layers get the global minimum pixel width so that thin lines and
			// small symbols can still be hit; area layers need none, and other layers use the base
			// value.
			if (Layer is ILogicalBorderLayer || Layer is ILogicalPointLayer)
			{
				// Sonst lassen sich Symbole nicht erwischen.
				return Maps.Providers.AssemblyGlobalProperties.MinimumSensitiveLocationPixelWidth;
			}
			if (Layer is ILogicalAreaLayer)
			{
				return new MetricFloat(0f, MetricUnit.Pixel);
			}

			return base.GetMinimumSensitiveLocationWidth();
		}

		public override bool HitTest(HitTestArgs args)
		{
			// Unbound wrappers are never hit. A fine test only refines a bounding-box hit, trying
			// in order the element's custom pick test, its styled output shape and finally its
			// polygon shape.
			if (this.Element == null)
				return false;

			bool bbox = base.HitTest(args);

			if (bbox && args.Accuracy == HitTestAccuracy.Fine)
			{
				var custompick = m_element as ICustomPickTest;
				if (custompick != null)
				{
					var stylingContext = StylingContextHelper.GetStylingContext(this);
					return custompick.IsPicked(new CustomPickTestArgs(args.Point, stylingContext, MinimumSensitiveLocationWorldWidth));
				}
				var outsup = m_element as IOutputShapeSupport;
				if (outsup != null)
				{
					using (var poly = outsup.GetOutputShape(new OutputBoundsArgs(StylingContextHelper.GetStylingContext(this))))
						return poly.Contains(args.Point);
				}
				else
				{
					using (var poly = ((IPolygonBound)m_element).Shape)
						return m_element != null && poly.Contains(args.Point);
				}
			}

			return bbox;
		}

		public override bool HitTest(GetInPolygonHandler handler, PolyPolygonF poly, HitTestAccuracy accuracy)
		{
			// The base test runs first; only a fine test on a bounding-box hit asks the element's
			// polygon shape whether it contains the given polygon.
			bool bbox = base.HitTest(handler, poly, accuracy);

			if (bbox && accuracy == HitTestAccuracy.Fine)
			{
				if (m_element == null)
					return false;

				using (var p = ((IPolygonBound)m_element).Shape)
					return p.Contains(poly);
			}

			return bbox;
		}

		/// <summary>
		/// Das Element, das zur Bearbeitung verwendet werden soll.
		/// </summary>
		protected virtual ILayerElement ElementForEditing
		{
			get
			{
				// Binds a wrapper created from layer and key on first access, so callers always
				// receive the bound element.
				if (m_element == null) // noch nicht gebunden, dann binden nach Erstellung eines Dummies.
				{
					BindToElement();
				}

				return m_element;
			}
		}


		#endregion

		#region IComparable Members

		/// <summary>
		/// Vergleich zu anderen Objekten
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			MapObjectWrapper mapObject = obj as MapObjectWrapper;
			if (mapObject == null)
			{
				return 1;
			}

			// The layer is compared by reference and the key with Equals. Any mismatch, as well as a
			// non-wrapper, returns 1, so this only tells equal apart from unequal and does not
			// give an order.
			if (m_layer != mapObject.m_layer || !object.Equals(m_key, mapObject.m_key))
			{
				return 1;
			}

			return 0;
		}

		#endregion

		#region IFormatter Members

		/// <summary>
		/// Position formatiert als String ausgeben.
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		public string FormatPosition(PointF pt)
		{
			// Formats through the GeographicLayer parent, or through DefaultFormatter when the
			// parent is something else.
			GeographicLayer gl = this.Parent as GeographicLayer;
			if (gl == null)
			{
				return DefaultFormatter.FormatPosition(pt);
			}

			return gl.FormatPosition(pt);
		}
		/// <summary>
		/// Länge formatiert als String ausgeben.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public string FormatDistance(float d)
		{
			GeographicLayer gl = this.Parent as GeographicLayer;
			if (gl == null)
			{
				return DefaultFormatter.FormatDistance(d);
			}

			return gl.FormatDistance(d);
		}

		#endregion

		#region IIconProvider Members

		public IImage GetIcon(IconProviderArgs args)
		{
			// Prefers the element's icon, then the parent's; the result is null if neither
			// supplies one.
			IImage ico = null;
			if (this.Element is IIconProvider)
			{
				ico = ((IIconProvider)this.Element).GetIcon(args);
			}

			if (ico != null)
			{
				return ico;
			}

			if (this.Parent is IIconProvider)
			{
				ico = ((IIconProvider)this.Parent).GetIcon(args);
			}

			return ico;
		}
		#endregion

		public override bool CanDelete
		{
			get
			{
				// Only a bound element that itself permits deletion can be deleted.
				return Element != null && Element.CanDelete;
			}
		}

		public override bool Deleted
		{
			get
			{
				// Deleted when marked so on the base or on the element; an unbound wrapper counts
				// as deleted only through the base flag.
				if (base.Deleted == true)
				{
					return true;
				}

				if (Element == null)
				{
					return false;
				}

				return Element.Deleted;
			}
			set
			{
				base.Deleted = value;
			}
		}

		/// <summary>
		/// Deletion marks the element as deleted, and Handled is set in every case, including an
		/// unbound wrapper where nothing is marked.
		/// </summary>
		void ICustomizedDelete.DoDelete(CustomizedDeleteArgs a)
		{
			if (Element != null)
			{
				Element.Deleted = true;
			}

			a.Handled = true;
		}

		#region VirtualChildComponent

		protected override object GetVirtualChildKey()
		{
			return this.ElementKey;
		}

		/// <summary>
		/// Element.Index is cast to int, which requires a bound element.
		/// </summary>
		protected override int GetVirtualChildIndex()
		{
			return (int)this.Element.Index;
		}

		#endregion

		#region IResetable Members

		bool IResetable.Reset()
		{
			// Reset members forward to the element and report false when it does not implement the
			// interface.
			var resetable = this.Element as IResetable;
			return resetable != null && resetable.Reset();
		}

		bool IResetable.CanReset()
		{
			var resetable = this.Element as IResetable;
			return resetable != null && resetable.CanReset();
		}

		#endregion

		#region IReposionResetable Members

		bool ILocationResetable.CanResetLocations()
		{
			// Location-reset members forward the same way and report false when the element lacks
			// ILocationResetable.
			var resetable = this.Element as ILocationResetable;
			return resetable != null && resetable.CanResetLocations();
		}

		bool ILocationResetable.ResetLocations()
		{
			var resetable = this.Element as ILocationResetable;
			return resetable != null && resetable.ResetLocations();
		}

		#endregion

		#region IRotateable Members

		bool IRotateable.SupportsRotation
		{
			get
			{
				// Without an IRotateable element, rotation is reported unsupported, the angle is 0
				// and Rotate does nothing.
				var rotator = this.Element as IRotateable;
				if (rotator == null)
				{ return false; }

				return rotator.SupportsRotation;
			}
		}

		float IRotateable.Angle
		{
			get
			{
				var rotator = this.Element as IRotateable;
				if (rotator == null)
				{ return 0; }

				return rotator.Angle;
			}
		}

		void IRotateable.Rotate(float fAngle)
		{
			var rotator = this.Element as IRotateable;
			if (rotator != null)
			{
				rotator.Rotate(fAngle);
			}
		}

		RectangleF IRotateable.GetUnrotatedBounds()
		{
			var rotator = this.Element as IRotateable;
			if (rotator == null)
			{
				// The fallback returns the element's ParentPlacement as its unrotated bounds.
				return ((IRectBound)this.Element).ParentPlacement;
			}

			return rotator.GetUnrotatedBounds();
		}

		#endregion

		#region commands

		/// <summary>
		/// Handlers receive the collection that is being built and may add commands to it.
		/// </summary>
		public class CommandsRequestedArgs : EventArgs
		{
			internal CommandsRequestedArgs(CommandCollection commands)
			{ 
				this.Commands = commands; 
			}

			public CommandCollection Commands
			{
				get;
				internal set;
			}
		}
		public delegate void CommandsRequestedEventHandler(object sender, CommandsRequestedArgs args);

		public WeakEvent<CommandsRequestedEventHandler> CommandsRequested
		{
			get;
			set;
		}

		public sealed override CommandCollection Commands
		{
			get
			{
				// The first read takes the base collection, or a new one when the base has none,
				// and adds the two reset commands. It then fires CommandsRequested so subscribers
				// can add their own, and finally appends the element's commands if the element is
				// an ICommandSupport.
				CommandCollection baseCommands = base.Commands;
				if (baseCommands == null)
				{
					baseCommands = new CommandCollection();
				}

				// attempt to enfore the virtual function not to be called externally
				// more than once preventing accumulations to the command collection.
				if (m_bFilledCommands) 
				{
					return baseCommands;
				}
				m_bFilledCommands = true;
				
				// add common commands, e.g. reset
				baseCommands.Add(new CommandReset(this));
				baseCommands.Add(new CommandResetLocations(this));
				
				// fire optional commands requested event
				if (CommandsRequested != null) 
				{
					// The sender and args are passed as an object array matching the handler's
					// parameters.
					CommandsRequested.Fire(new object[] { this, new CommandsRequestedArgs(baseCommands) });
				}
				
				// piggypack commands from element
				var commandsSupport = this.Element as ICommandSupport;
				if (commandsSupport != null) 
				{
					baseCommands.AddRange(commandsSupport.Commands);
				}
				
				return baseCommands;
			}
		}

		#endregion

	}
}
