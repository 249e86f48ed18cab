/*
 * Declares a contract that COM clients call late-bound through IDispatch, for an analysis layer
 * component. It covers naming, child items, selection and focus state, styling, geometry,
 * coordinate conversion, hit testing and spatial queries, visibility groups, and links to an
 * analysis, a map and a map layer. Only signatures appear here; each implementing class supplies
 * the behavior. Location, root location and viewport are exposed as Get/Set method pairs instead
 * of properties.
 */
using Easymap.AddIn.Common;
using Easymap.AddIn.Common.Graphics;

namespace Easymap.AddIn.COM
{
	/// <summary>
	/// ComVisible(true) exposes the interface to COM even when the assembly default hides types.
	/// InterfaceIsIDispatch makes clients bind to members by name at run time, not through a
	/// vtable.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface IAnalysisLayer 
	{
		string Name { get; set; }
		string Caption { get; set; }
		Easymap.AddIn.Common.LTComponentCollection Items { get; }
		bool Deleted { get; }
		bool AllowCopy { get; }
		Easymap.AddIn.Common.Graphics.Pen Border { get; }
		bool CanDrag { get; }
		bool CanFocus { get; }
		bool CanInsertInto(Easymap.AddIn.Common.WindowlessComponent container);
		bool CanSelect { get; }
		Document Document { get; }
		bool EffectiveVisible { get; }
		Easymap.AddIn.Common.Graphics.Brush Fill { get; }
		void Focus();
		bool HasFocus { get; }
		bool HideSelection { get; }
		bool Highlighted { get; set; }
		bool HitsOutsideLocation { get; }
		void Invalidate();
		bool IsBorderVisible { get; }
		bool IsShadowVisible { get; }
		bool KeepAspectRatio { get; }
		Location GetLocation();
		void SetLocation(Location location);
		Common.Graphics.Measurement Measurement { get; }
		bool Moveable { get; }
		Easymap.AddIn.Common.MoveMode MoveMode { get; }
		Easymap.AddIn.Common.WindowlessComponent Parent { get; }
		string Path { get; }
		Easymap.AddIn.Common.WindowlessComponent Root { get; }
		Location GetRootLocation();
		void SetRootLocation(Location location);
		bool Select(bool multiselect);
		bool Selected { get; set; }
		Location SensitiveLocation { get; }
		Easymap.AddIn.Common.Graphics.Pen Shadow { get; }
		Sheet Sheet { get; }
		bool Sizable { get; }
		Easymap.AddIn.Common.Graphics.Transform Transform { get; }
		bool UnSelect();
		Location UsableArea { get; }
		Location GetViewport();
		void SetViewport(Location location);
		bool Visible { get; set; }
		/// <summary>
		/// The point and accuracy are passed together; the three child lookups below take the same
		/// pair.
		/// </summary>
		bool HitTest(PointF location, HitTestAccuracy accuracy);
		WindowlessComponentArray GetChildsAt(PointF location, HitTestAccuracy accuracy);
		/// <summary>
		/// The first pair converts a rectangle and the second pair a point, each to screen or to
		/// parent coordinates.
		/// </summary>
		RectangleF RectangleToScreen(RectangleF value);
		RectangleF RectangleToParent(RectangleF value);
		PointF PointToScreen(PointF value);
		PointF PointToParent(PointF value);
		WindowlessComponent GetFirstChildAt(PointF location, HitTestAccuracy accuracy);
		bool CanSelectChilds { get; }




		/// <summary>
		/// Bounds can be written either through this setter or through SetBounds with four separate
		/// floats.
		/// </summary>
		Easymap.AddIn.Common.Graphics.RectangleF Bounds { get; set; }

		void SetBounds(float left, float top, float width, float height);


	
		Easymap.AddIn.Common.Graphics.RectangleF ClientBounds { get; set; }


		void SetClientBounds(float left, float top, float width, float height);

		Easymap.AddIn.Common.WindowlessComponentArray GetAllElementsAtLocation(PointF pt);
		Easymap.AddIn.Common.ScaleSettings ScaleSettings { get; }
		string ExclusiveVisibilityGroup { get; set; }
		string UniformVisibilityGroup { get; set; }
		Easymap.AddIn.Analyse.Analysis Analysis { get; }
		Easymap.AddIn.Mapping.Map MapComponent { get; }
		Easymap.AddIn.Mapping.MapLayer MapLayer { get; }
		/// <summary>
		/// Children can be reached by key or by index, and the two methods after the count map a
		/// child back to its key or index.
		/// </summary>
		WindowlessComponent GetChildForKey(object key);
		WindowlessComponent GetChildForIndex(int index);
		int GetChildCount();
		object GetKeyForChild(WindowlessComponent child);
		int GetIndexForChild(WindowlessComponent child);
		/// <summary>
		/// Latitude and longitude are single-precision floats. Near 50 degrees the gap between
		/// neighbouring values is about 3.8e-6 degrees, roughly 0.4 m.
		/// </summary>
		WindowlessComponentArray GetByRadius(float wgs84Lat, float wgs84Lon, float radiusInMeters, HitTestMode hitTestMode);
		WindowlessComponentArray GetByRect(RectangleF rect, HitTestMode hitTestMode);
		WindowlessComponentArray GetByPolygon(PointArray points, HitTestMode hitTestMode);
		bool HasClip();
		ElementInfoCollection ElementInfos { get; }

	}

}
