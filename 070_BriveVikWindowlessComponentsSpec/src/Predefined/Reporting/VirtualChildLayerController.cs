/*
 * Adapts a layer that supplies virtual children to the iteration-controller interface, so that
 * each virtual child is one element and one page. A subclass supplies the layer and can optionally
 * name the properties read for keys and names. Bounds, shape, key and name all fetch the child
 * through Layer.GetVChild, and key and name are read by reflection. A single ElementPageSupport
 * instance prepares and restores pages, using this controller's bounds and map-matrix methods.
 * Count and the element accessors dereference Layer, so IsValid should hold first.
 */
using System;
using BriveVik.Drawing;
using Drawing2D = BriveVik.Drawing.Drawing2D;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	#region VirtualChildLayerController

	/// <summary>
	/// Iterationssteuerung über die virtuellen Childs eines Layers.
	/// </summary>
	public abstract class VirtualChildLayerController : IIterationController
	{
		#region Layer

		/// <summary>
		/// Gibt den kontrollierten Layer zurück, der die virtuellen Childs bereitstellt.
		/// </summary>
		public abstract IVirtualChildProvidingLayer Layer { get;}

		public bool IsValid
		{
			get {return Layer!=null;}
		}
		#endregion

		#region Systeminterface

		public int Count
		{
			get
			{
				return Layer.VChildCount;
			}
		}

		public virtual bool IsElementDisplayable(uint n)
		{
			return GetElementBounds(n).IsEmpty == false;
		}

		public RectangleF GetElementBounds(uint n)
		{
			IVirtualChild wc = Layer.GetVChild((int)n);
			// A missing child yields empty bounds, which makes it undisplayable and shapeless.
			if (wc==null) return RectangleF.Empty;
			return wc.Location.Bounds;
		}

		public virtual PolyPolygonF GetElementShape(uint n)
		{
			RectangleF r = GetElementBounds(n);
			// The default shape is just the bounding rectangle, and empty bounds give null.
			if (!r.IsEmpty) {
				return new PolyPolygonF(r);
			} else {
				return null;
			}
		}

		#endregion

		#region Optional Key/Name-Interface

		protected virtual string ChildsKeyMember {get {return null;}}
		public bool SupportElementKeys {get {return ChildsKeyMember!=null;}}
		public object GetElementKey(uint n)
		{
			if (!SupportElementKeys) throw new InvalidOperationException("Check SupportElementKeys before calling this");
			IVirtualChild wca = Layer.GetVChild((int)n);
			if (wca==null) return null;
			// Reflection looks up the public property named by ChildsKeyMember on the child's
			// runtime type, and a child lacking it throws.
			var prop = wca.GetType().GetProperty(ChildsKeyMember);
			if (prop==null) throw new InvalidOperationException("Objekt hat die bei ChildsKeyMember gelieferte Eigenschaft nicht.");
			return prop.GetValue(wca,null);
		}

		protected virtual string ChildsNameMember {get {return null;}}
		public bool SupportElementNames {get {return ChildsNameMember!=null;}}
		public string GetElementName(uint n)
		{
			if (!SupportElementNames) throw new InvalidOperationException("Check SupportElementNames before calling this");
			IVirtualChild wca = Layer.GetVChild((int)n);
			if (wca==null) return null;
			var prop = wca.GetType().GetProperty(ChildsNameMember);
			if (prop==null) throw new InvalidOperationException("Objekt hat die bei ChildsNameMember gelieferte Eigenschaft nicht.");
			object o = prop.GetValue(wca,null);
			// A null property value gives a null name, which GetPageCaption replaces with its
			// fallback caption.
			return o==null?null:o.ToString();
		}
		#endregion
		#region Hilfsmethoden

		public Drawing2D.Matrix GetMatrixToMap(GeographicArea ga)
		{
			WindowlessComponent wc = Layer as WindowlessComponent;
			// A null Layer, or one that is not a WindowlessComponent, gets an identity matrix.
			if (wc==null) return new Drawing2D.Matrix();
			return ga.GetChildSpecificTransform(wc);
		}

		#endregion

		public virtual string EntitySingularName
		{
			get { return Reporting_Resources.Objekt; }
		}

		#region Seiten (Seite n ist Element n)

		/// <summary>
		/// Holds the page state shared by PreparePage, RestorePage and LastPreparedPageIndex.
		/// </summary>
		private readonly ElementPageSupport m_pageSupport = new ElementPageSupport();

		public bool IsPageDisplayable(int n)
		{
			// The range check comes before the uint cast, so a negative page never wraps to a huge
			// element index.
			return n >= 0 && n < Count && IsElementDisplayable((uint)n);
		}

		public IOuputState PreparePage(PreparePageArgs args)
		{
			return m_pageSupport.PreparePage(this, args, GetElementBounds, GetMatrixToMap);
		}

		public void RestorePage(RestorePageArgs args)
		{
			m_pageSupport.RestorePage(args);
		}

		public int LastPreparedPageIndex
		{
			get { return m_pageSupport.LastPreparedPageIndex; }
		}

		/// <summary>Name des Elements, sonst Objektbezeichnung und laufende Nummer.</summary>
		public string GetPageCaption(int n)
		{
			string name = SupportElementNames ? GetElementName((uint)n) : null;
			// Example: page 0 without a usable name gets the entity name followed by 1, because
			// captions count from one.
			return !string.IsNullOrEmpty(name) ? name : EntitySingularName + " " + (n + 1);
		}

		/// <summary>Schlüssel des Elements als Text, ohne Schlüssel die Seitennummer.</summary>
		public string GetPageTag(int n)
		{
			object key = SupportElementKeys ? GetElementKey((uint)n) : null;
			// Example: page 3 without a key gets the tag 3, while its caption would end in 4.
			return key == null ? n.ToString() : key.ToString();
		}

		#endregion
	}

	#endregion
}
