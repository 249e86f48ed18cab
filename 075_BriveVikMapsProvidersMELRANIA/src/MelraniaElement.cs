using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using MelraniaAbstractionLayer.Keys;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Text;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using IPlaceable = BriveVik.Maps.Providers.SpecialSupports.IPlaceable;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
namespace BriveVik.Maps.Providers.MELRANIA
{
	/// <summary>
	/// Zugriff auf die MELRANIA-Struktur
	/// </summary>
	[DefaultResourceClass(typeof(Melrania_Abstraction_Resource))]
	public class MelraniaElement: IDisposable, IResetable, ILocationResetable, ICanShowOriginalPosition, IIconProvider, INotifyPropertyChanged
	{
		#region Members
		/// <summary>
		/// MELRANIA-Index des Elements
		/// </summary>
		protected uint m_index;
		/// <summary>
		/// Layer, in dem das Element liegt / liegen wird
		/// </summary>
		MelraniaLogicalLayer m_layer;

		
		#endregion
		/// <summary>
		/// Touching Initializer here starts its one-time registration before the first element is
		/// used.
		/// </summary>
		static MelraniaElement()
		{
			Initializer.Initialize();
		}


		public MelraniaElement(MelraniaLogicalLayer layer)
		{
			m_layer = layer;
		}

		#region Zeichnungsändernde Methoden

		/// <summary>
		/// Ressourcen freigeben
		/// </summary>
		public virtual void Dispose()
		{
			// Dropping the subscribers keeps the layer and listeners from holding on to this
			// element after disposal.
			Invalidated = null;
			ComponentPropertyChanged = null;
			PropertyChanged = null;
		}

		#endregion

		/// <summary>
		/// Kann für Lazy init überschrieben werden
		/// </summary>
		protected virtual void BeforeGetIndex() {}
		/// <summary>
		/// öffentlicher Zugriff auf den MELRANIA-Index des Objekts
		/// </summary>
		public uint Index
		{
			get 
			{ 
				BeforeGetIndex();
				return m_index; 
			}
		}

		/// <summary>
		/// Two elements are equal only with the same runtime type, the same layer instance and the
		/// same index; Index runs BeforeGetIndex, so lazy init happens first.
		/// </summary>
		public override bool Equals(object obj)
		{
			MelraniaElement ele = obj as MelraniaElement;
			if (null == ele)
			{
				return false;
			}
			if (ele.GetType() != this.GetType())
			{
				return false;
			}
			if (ele.m_layer != m_layer)
			{
				return false;
			}
			if (ele.Index != Index)
			{
				return false;
			}
			return true;
		}
		public  override int GetHashCode()
		{
				// Throws if the element has no layer, since m_layer is dereferenced without a
				// check.
				return m_layer.GetHashCode() ^ Index.GetHashCode();
		}

		#region Event-Handling
		int m_nSuspendEvents = 0;

		/// <summary>
		/// Event, das feuert, wenn entweder das Objekt ungültig wird, oder Kinder des Objekts ungültig werden und kein Parent existiert.
		/// </summary>
		public event InvalidationHandler Invalidated;
		/// <summary>
		/// Verwaltung des Layers
		/// </summary>
		internal virtual MelraniaLogicalLayer GetLayerForProperty(PropertyDescriptor pd)
		{
			return m_layer;
		}
		public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

		
		/// <summary>
		/// Benachrichtigung an den Container, dass sich und kindliche Elemente im Bereich der Rechtecke verändert haben.
		/// </summary>
		/// <param name="obj">Das aufrufende Objekt. Es muß das aufrufende Control, nicht notwendigerweise der sender des Events sein.</param>
		public void RaiseInvalidated(object obj, RectangleF frt1, RectangleF frt2)
		{
			// Each rectangle is normalized so negative widths or heights still give a valid redraw
			// area.
			if (SuspendedEvents)
				return;
			frt1 = frt1.GetNormalized();
			frt2 = frt2.GetNormalized();
			RaiseInvalidated(obj, frt1);
			RaiseInvalidated(obj, frt2);
		}
		/// <summary>
		/// Benachrichtigung an den Container, dass sich und kindliche Elemente im Bereich des Rechtecks verändert haben.
		/// </summary>
		/// <param name="obj">Das aufrufende Objekt. Es muß das aufrufende Control, nicht notwendigerweise der sender des Events sein.</param>
		public void RaiseInvalidated(object obj, RectangleF frt)
		{
			if (SuspendedEvents)
				return;
			frt = frt.GetNormalized();
			// A direct subscriber takes the notification alone; the layer is told only when nobody
			// listens here.
			if (null != Invalidated)
			{
				Invalidated(obj, new InvalidationEventArgs(frt));
				return;
			}
			if (null != m_layer)
			{
				m_layer.RaiseInvalidated(m_layer, frt);
			}
		}
		/// <summary>
		/// Benachrichtigung an den Container, dass sich das Objekt im Bereich des abgelegten Bereichs dieses Objekts mit dem Parent verändert haben 
		/// </summary>
		protected  void RaiseInvalidated()
		{
			if (this.SuspendedEvents)
				return;
			// During a batch update the layer's whole placement is invalidated instead of the
			// element's own area.
			if (m_layer?.BatchUpdateInProgress ?? false)
			{
				this.RaiseInvalidated(this, m_layer.ParentPlacement);
				return;
			}
			IRectBound r = this as IRectBound;
			if (null == r)
			{
				// Elements without a bounding rectangle have no area to invalidate, so this
				// overload cannot serve them.
				throw new InvalidOperationException("RaiseInvalidated wird nur für Ableitungen unterstützt, die IRectBound implementieren");
			}
			this.RaiseInvalidated(this, r.ParentPlacement);
		}
		#region ComponentResizerBehaviour.ComponentPropertyChanged-Weiterleitung
		/// <summary>
		/// Benachrichtung an den Container, dass sich die Eigenschaft [property] des Kindes geändert hat
		/// </summary>
		/// <param name="child">geändertes Kind</param>
		/// <param name="property">Name der geänderten Eigenschaft</param>
		/// <param name="oldVal">alter Wert der Eigenschaft</param>
		/// <param name="newVal">neuer Wert der Eigenschaft</param>
		public void RaiseComponentPropertyChanged(object child, string property, object oldVal, object newVal)
		{
			if (this.SuspendedEvents)
				return;
			// The notification goes to subscribers, to the layer and to INotifyPropertyChanged
			// listeners, in that order.
			if (null != this.ComponentPropertyChanged)
				ComponentPropertyChanged(child, property, oldVal, newVal);
			if (null != m_layer)
			{
				m_layer.RaiseChildComponentPropertyChanged(child, property, oldVal, newVal);
			}
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}
		#endregion
		#endregion
		#region Koordinaten
	

		/// <summary>
		/// Wird benötigt, damit das Element symbolhaft vergrößert und verkleinert werden kann.
		/// </summary>
		public virtual PointF RepresentativePoint
		{
			get 
			{ 
				IRectBound rb = this as IRectBound;
				if (null == rb)
				{
					return PointF.Empty;
				}
				return rb.ParentPlacement.GetCenter();
			}
			set
			{
				IPlaceable p = this as IPlaceable;
				if (null != p && p.AllowMove())
				{
					// Moves by the offset from the current centre, e.g. centre (10,10) to (13,8)
					// gives Move(3,-2); elements that cannot move ignore the value.
					float vx = value.X - RepresentativePoint.X;
					float vy = value.Y - RepresentativePoint.Y;
					p.Move(vx, vy);
				}
			}
		}

		protected void InvalidatePartiallyVisible()
		{
			// Forces the next PartiallyVisible call to compute visibility again instead of using
			// the cached answer.
			m_layer.VisibilityCache.SetVisibility(this.Index, VisibilityCache.VisibilityState.Unknown);
		}
		protected virtual bool IsVisibleAtMask(IMask mt)
		{
			IPolygonBound pb = this as IPolygonBound;
			if (null == pb)
			{
				return true;
			}
			// The shape is disposed after the test, so each call gets and releases its own
			// polygon.
			using (PolyPolygonF pp = pb.Shape)
			{
				return MaskGeometryOps.Touches(mt, pp);
			}
		}
		protected virtual bool internalPartiallyVisible
		{
			get
			{
				IFilterProvider ifp = m_layer;
				IFilter filter = null == ifp ? null : ifp.GetElementFilterFor(m_layer);
				ILayerElement ile = this as ILayerElement;
				// A layer filter decides alone, by the key text; the mask is then ignored.
				if (null != filter)
				{
					bool ret = filter.Contains(ile.Key.ToString());
					return ret;
				}
				/* Abfragen, ob der Referenzpunkt im, oder die Shape im oder über den Schnittbereich fällt.*/
				return null == m_layer.Mask || IsVisibleAtMask(m_layer.Mask);
			}
		}
		#endregion
		public bool PartiallyVisible
		{
			get
			{
				if (m_layer == null)
				{
					return false;
				}
				// Without a layer nothing is visible; without a mask or with an infinite mask
				// everything is.
				if (null == m_layer.Mask || m_layer.Mask.IsInfinite)
				{
					return true;
				}
				// The result is cached per index in the layer, so only the first query pays for
				// the mask test.
				VisibilityCache.VisibilityState s = m_layer.VisibilityCache.GetVisibility(Index);
				if (VisibilityCache.VisibilityState.Unknown != s)
				{
					return VisibilityCache.VisibilityState.Visible == s;
				}
				bool bret = internalPartiallyVisible;
				m_layer.VisibilityCache.SetVisibility(Index, bret ? VisibilityCache.VisibilityState.Visible : VisibilityCache.VisibilityState.Invisible);
				return bret;
			}
		}

		#region IResetable
		/// <returns>Fehlerzustand. Tritt auf, wenn eines der Properties nicht zurückgesetzt werden konnte.</returns>
		public virtual bool Reset()
		{
			
			// While the differential template is ignored the getters return the original values;
			// these are stored by name and then written back.
			m_layer.IngnoreDifferentialTemplate = true;
			MGeoMemTemplate template = m_layer.DifferentialTemplate;
			Hashtable current = new Hashtable();
			Type t = null;
			bool bErr = false;
			try
			{
				t = GetType();
				foreach (PropertyInfo pi in t.GetProperties())
				{
					if (pi.CanWrite && 
						pi.CanRead)
					{
						try
						{
							object currentValue = pi.GetValue(this, null);
							current.Add(pi.Name, currentValue);
						}
						catch
						{
							bErr = true;
						}
					}
				}
			}
			catch
			{
				bErr = true;
			}
			// The template is restored before reading again, so the second pass compares current
			// values with the originals.
			m_layer.DifferentialTemplate = template;
			m_layer.IngnoreDifferentialTemplate = false;
			foreach (PropertyInfo pi in t.GetProperties())
			{
				// Deleted is skipped so a reset never undoes a deletion; only differing values are
				// set to avoid needless change events.
				if (pi.Name == "Deleted" ||
					!pi.CanRead ||
					!pi.CanWrite)
					continue;
				try
				{
					object orig = current[pi.Name];
					object newer = pi.GetValue(this, null);
					if (!object.Equals(newer, orig))
					{
						pi.SetValue(this, orig, null);
					}
				}
				catch
				{
				}
			}
			// True means at least one original value could not be read; write failures are not
			// counted.
			return bErr;
		}
		public bool CanReset()
		{
			return true;
		}
		#endregion

		#region ILocationResetable Members

		public bool CanResetLocations()
		{
			try
			{
				// Location reset works only if the layer's element at this index can be placed;
				// any exception counts as no.
				return null != m_layer[m_index] as BriveVik.Maps.Providers.SpecialSupports.IPlaceable;
			}
			catch {}
			return false;
		}

		public virtual bool ResetLocations()
		{
			if (!CanResetLocations())
			{
				return false;
			}
			m_layer.IngnoreDifferentialTemplate = true;
			MGeoMemTemplate template = m_layer.DifferentialTemplate;
			Hashtable current = new Hashtable();
			bool bErr = false;
			PointF ptOrig = PointF.Empty;
			try
			{
				// Reads the original position while the template is ignored, then moves the
				// element there with the template active again.
				ptOrig = m_layer[m_index].RepresentativePoint;
			}
			catch
			{
				bErr = true;
			}
			m_layer.DifferentialTemplate = template;
			m_layer.IngnoreDifferentialTemplate = false;
			if (!bErr && this as IPlaceable != null)
			{
				RepresentativePoint = ptOrig;
			}
			// Returns true on error, false on success, matching Reset.
			return bErr;
		}

		#endregion

		#region ICanShowOriginalPosition
		public bool ShowOriginalPosition
		{
			get 
			{ 
				try
				{
					return m_layer.GetShowElementOrgPos(m_layer[m_index].Key);
				}
				catch (Exception e)
				{
					TraceHelper.TraceError(e, true);
					return false;
				}
			}
			set 
			{ 
				try
				{
					// Unchanged values return early so no needless invalidation happens.
					if (ShowOriginalPosition == value)
						return;
					// Kennzeichnung des Pfeils vorübergehend löschen, bzw. invalidieren
					m_layer.SetShowElementOrgPos(m_layer[m_index].Key, value);
					// Forced, because after hiding the arrow ShowOriginalPosition is false and the
					// old arrow area must still be redrawn.
					InvalidateOrgPosArrow(true);
				}
				catch
				{
				}
			}
		}

		protected internal void InvalidateOrgPosArrow()
		{
			InvalidateOrgPosArrow(false);
		}
		protected internal void InvalidateOrgPosArrow(bool bForce)
		{
			IRectBound rb = this as IRectBound;
			if (null == rb) // Objekt ist nicht lokalisierbar
			{
				return;
			}
			if (!ShowOriginalPosition && !bForce)// Pfeil wird an diesem Objekt nicht angezeigt
			{
				return;
			}
			PointF ptRep = PointF.Empty;
			// ptRep is the original position read with the template ignored; pt1 below is the
			// current one.
			m_layer.IngnoreDifferentialTemplate = true;
			try
			{
				ptRep = RepresentativePoint;
			}
			catch
			{

			}
			m_layer.IngnoreDifferentialTemplate = false;
			RectangleF orgBounds = rb.ParentPlacement; // Maßstab
			PointF pt1 = RepresentativePoint; // derzeitiger RepPt
			PointF pt2 = ptRep; // Original-RepPt
			if (pt1.Equals(pt2))
			{
				return;
			}
			// The redraw area spans both points with twice the element height as width, so the
			// whole arrow between them is covered.
			ParallelogramF cur = new ParallelogramF(pt1, pt2, Math.Abs(orgBounds.Height) * 2);
			RaiseInvalidated(this, cur.Bounds);
		}
		#endregion
		#region Icon-Ersatz
		public IImage GetIcon(IconProviderArgs args)
		{
			IBitmap bmp = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			IGraphics grImg = args.DrawingFactory.CreateGraphics(bmp);
			Rectangle rcImg = new Rectangle(0,0, args.Size.Width, args.Size.Height);
			grImg.Clip = args.DrawingFactory.CreateRegion(rcImg);
			IRectBound  rb = this as IRectBound;
			// Only elements with a bounding rectangle get an icon; an empty rectangle gives none
			// either.
			if (null == rb)
			{
				return null;
			}
			LinearGradientBrush b = new LinearGradientBrush(new Point(0, 0), new Point(args.Size.Width, args.Size.Height), Color.White, Color.LightGray);
			grImg.FillRectangle(b, rcImg);
			/* Zielrechteck */
			RectangleF frtTarget = new RectangleF(0, (float)args.Size.Height, (float)args.Size.Width, (float)(-args.Size.Height));
			/* 
				* Alle vorkommenden Elemente fassen in der Mittenposition etwas über die äußeren Eckpunkte. Das RectangleF hat
				* beispielsweise die Eckpunkte (0,0), (1,0), (1,1), (0,1). Der sichtbare Rasterpunkt, bzw die Linie sind
				* allerdings in der Mitte des Rechtecks, also bei (0,5; 0,5), gezeichnet. Um die Rechtecke eines Objekts
				* ganz zu umfassen, muss man also in die positive Richtung etwas auffüllen. Das Kommando erledigt dies.
					*/

			RectangleF frtSource = rb.ParentPlacement;
			frtSource = frtSource.GetNormalized();
			if (frtSource.IsEmpty)
			{
				return null;
			}
			frtSource = ((RectangleF)rcImg).IsotropicFitEnlarge(frtSource);

			// One fifth is added on each side so the element keeps a margin inside the icon.
			frtSource.Inflate(frtSource.Width / 5, frtSource.Height / 5);
			Matrix trf = frtSource.GetTransformation(frtTarget);
			grImg.Transform = trf;
			grImg.SmoothingMode = SmoothingMode.AntiAlias;
			grImg.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
			grImg.Clear(Color.Transparent);
			bool oldUseZoom = m_layer.UseZoomdependentDetails;
			// Zoom-dependent details are switched off for the icon and always restored in finally,
			// even if drawing fails.
			m_layer.UseZoomdependentDetails = false;
			try
			{
				DrawArgs drargs = new DrawArgs(grImg, m_layer.GetLastDisplayContext());
				m_layer.Draw(drargs);
				// Area layers draw their borders on a separate border layer, so it is drawn on top
				// here.
				if (m_layer is MelraniaAreaLayer)
				{
					MelraniaAreaBorderLayer albl = new MelraniaAreaBorderLayer(m_layer.Ebene);
					albl.UseZoomdependentDetails = false;
					albl.Draw(drargs);
				}
			}
			finally
			{
				m_layer.UseZoomdependentDetails = oldUseZoom;
				grImg.ResetTransform();
				grImg.DrawRectangleInt(
					Pens.DarkGray, 0, 0, 
					args.Size.Width - 1, args.Size.Height - 1);
				grImg.Dispose();
			}
			return bmp;
		}
		#endregion
		#region Implementation of INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		public bool SuspendedEvents
		{
			get
			{
				// Events are suppressed while any SuspendEvents call is not yet matched by
				// ResumeEvents, and always when there is no layer.
				if (m_nSuspendEvents > 0)
					return true;
				return
					null == m_layer;
			}
		}
		protected void SuspendEvents() { m_nSuspendEvents++; }
		protected void ResumeEvents() { m_nSuspendEvents--; }
	}
}
