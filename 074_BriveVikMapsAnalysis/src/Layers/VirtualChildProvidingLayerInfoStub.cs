/*
 * Base for element-info stubs over a layer that provides virtual children. Counts and creation
 * state come from the layer. Bounds, visibility and the representative point come from the child
 * that GetVChild returns for the info's key. Subclasses supply the lookups by index and by key.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;

namespace BriveVik.Maps.Analysis.Layers
{
	public abstract class VirtualChildProvidingLayerInfoStub : IElementInfoStub
	{
		protected IVirtualChildProvidingLayer _Layer;
		public abstract IElementInfo GetElementInfo(int index);
		public abstract IElementInfo GetElementInfo(object key);

		public VirtualChildProvidingLayerInfoStub(IVirtualChildProvidingLayer layer)
		{
			_Layer = layer;
		}

		/// <summary>
		/// The cast throws if the layer does not also implement IElementInfoProvider.
		/// </summary>
		public IElementInfoProvider Provider
		{
			get { return (IElementInfoProvider)_Layer; }
		}

		#region IElementInfoProvider Members

		public virtual RectangleF GetBoundingBox(IElementInfo info)
		{
			var r = GetWindowlessComponent(info);
			if (r == null)
				return RectangleF.Empty;
			return r.Location.Bounds;
		}

		public virtual int GetCount()
		{
			return _Layer.VChildCount;
		}

		public virtual bool GetCreated(IElementInfo info)
		{
			return _Layer.IsVChildGenerated(info.Key);
		}

		public ILayerElement GetLayerElement(IElementInfo info) {

			return null;
		
		}

		public virtual PointF GetRepresentativePoint(IElementInfo info)
		{
			return GetBoundingBox(info).GetCenter();
		}

		public virtual bool GetVisible(IElementInfo info)
		{
			var r = GetWindowlessComponent(info);
			if (r == null)
				return false;
			return r.Visible;
		}

		/// <summary>
		/// The layer's GetVChild may create the child, so bounds and visibility queries can
		/// generate children; GetCreated never does.
		/// </summary>
		public virtual IWindowlessComponent GetWindowlessComponent(IElementInfo info)
		{
			return _Layer.GetVChild(info.Key);
		}

		#endregion
	}
}
