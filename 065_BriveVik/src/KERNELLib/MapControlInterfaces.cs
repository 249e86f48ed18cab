// Stand-in for the parts of the PTV map control's interop assembly (KERNELLib) that the program
// names but that were not decompiled with it. The ActiveX control itself does not exist here, so
// these are plain .NET interfaces: nothing implements them and the COM calls behind them are
// never reached (PTVControlHost fails before the control is created, see VerifyControlVersion).
// Only the members the program calls are declared.
using System;
using System.Runtime.InteropServices;

namespace KERNELLib
{
	/// <summary>
	/// The control's class interface; the engine passes it to every IMapControlEvents callback.
	/// </summary>
	public interface mapControl : IMapControl
	{
	}

	/// <summary>
	/// One layer of the map control; it is only passed through (draw position, event arguments).
	/// </summary>
	public interface ILayer
	{
	}

	/// <summary>
	/// Navigation history of the map control (returned by IMapControl.History).
	/// </summary>
	public interface IHistory
	{
	}

	/// <summary>
	/// Scrolling settings of the map control (returned by IMapControl.Scrolling).
	/// </summary>
	public interface IScrolling
	{
	}

	/// <summary>
	/// Zoom settings of the map control (returned by IMapControl.Zooming).
	/// </summary>
	public interface IZooming
	{
	}

	/// <summary>
	/// Temporary drawing objects of the map control (returned by IMapControl.Temporary).
	/// </summary>
	public interface ITemporary
	{
	}

	/// <summary>
	/// Compass display of the map control (returned by IMapControl.Compass).
	/// </summary>
	public interface ICompass
	{
	}

	/// <summary>
	/// Base of IMapPresenter3.
	/// </summary>
	public interface IMapPresenter2
	{
	}

	/// <summary>
	/// Base of IMapView5.
	/// </summary>
	public interface IMapView4
	{
	}

	/// <summary>
	/// Base of IScaleInteractor3.
	/// </summary>
	public interface IScaleInteractor2
	{
	}

	/// <summary>
	/// Base of ILayerView3; a layer view that offers it also is an ILayerView.
	/// </summary>
	public interface ILayerView2 : ILayerView
	{
	}

	/// <summary>
	/// Layer view of a polyline (area) layer.
	/// </summary>
	public interface IPolylineView
	{
	}

	/// <summary>
	/// Base of IPolylineView4.
	/// </summary>
	public interface IPolylineView3 : IPolylineView
	{
	}

	/// <summary>
	/// Layer view of the street layer.
	/// </summary>
	public interface IStreetView
	{
	}

	/// <summary>
	/// Enumerator the view manager hands out for its layer views and map interactors
	/// (IEnumUnknown); RemoteNext fetches up to celt objects, pceltFetched tells how many came.
	/// </summary>
	public interface EnumUnknown
	{
		void RemoteNext([In] uint celt, [MarshalAs(UnmanagedType.IUnknown)] out object rgelt, out uint pceltFetched);
	}
}
