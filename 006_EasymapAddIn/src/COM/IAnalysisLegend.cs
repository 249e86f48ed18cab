/*
 * Declares the late-bound COM surface of an analysis legend, in blocks for its component,
 * windowless layout element, scale settings, analysis visibility and legend text styling. The
 * interface is dispatch-only, so scripting clients look up every member by name at run time.
 * Renaming or removing a member therefore breaks such callers with no compile-time error. Location
 * and viewport are reached through Get/Set method pairs, not properties. Bounds and ClientBounds
 * each have both a property and a four-float setter.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IAnalysisLegend 
	{
		#region LTComponent
		/// <summary>
		/// These four component members also open several other interfaces here, such as the
		/// analyses, columns and data sources, so script code can use them by the same names on
		/// each.
		/// </summary>
		string Name{get;set;}
		string Caption{get;set;}
		Common.LTComponentCollection Items{get;}
		bool Deleted{get;}
		#endregion

		#region WindowlessComponent

		bool AllowCopy{get;}
		Common.Graphics.Pen Border{get;}
		bool CanDrag{get;}
		bool CanFocus{get;}
		bool CanInsertInto(Common.WindowlessComponent container);
		bool CanSelect{get;}
		Document Document{get;}
		bool EffectiveVisible{get;}
		Common.Graphics.Brush Fill{get;}
		void Focus();
		bool HasFocus{get;}
		bool HideSelection{get;}
		bool Highlighted{get;set;}
		bool HitsOutsideLocation{get;}
		void Invalidate();
		bool IsBorderVisible{get;}
		bool IsShadowVisible{get;}
		bool KeepAspectRatio{get;}
		/// <summary>
		/// Location travels as a Common.Graphics.Location object; root location and viewport use
		/// the same Get/Set method pair pattern below.
		/// </summary>
		Common.Graphics.Location GetLocation();
		void SetLocation(Common.Graphics.Location location);
		Common.Graphics.Measurement Measurement{get;}
		bool Moveable{get;}
		Common.MoveMode MoveMode{get;}
		Common.WindowlessComponent Parent{get;}
		string Path{get;}
		Common.WindowlessComponent Root{get;}
		Common.Graphics.Location GetRootLocation();
		void SetRootLocation(Common.Graphics.Location location);
		bool Select(bool multiselect);
		bool Selected{get;set;}
		Common.Graphics.Location SensitiveLocation{get;}
		Common.Graphics.Pen Shadow{get;}
		Sheet Sheet{get;}
		bool Sizable{get;}
		Common.Graphics.Transform Transform{get;}
		bool UnSelect();
		Common.Graphics.Location UsableArea{get;}
		Common.Graphics.Location GetViewport();
		void SetViewport(Common.Graphics.Location location);
		bool Visible{get;set;}
		bool HitTest(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy);
		Common.WindowlessComponentArray GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy);
		Common.Graphics.RectangleF RectangleToScreen(Common.Graphics.RectangleF value);
		Common.Graphics.RectangleF RectangleToParent(Common.Graphics.RectangleF value);
		Common.Graphics.PointF PointToScreen(Common.Graphics.PointF value);
		Common.Graphics.PointF PointToParent(Common.Graphics.PointF value);
		Common.WindowlessComponent GetFirstChildAt(Common.Graphics.PointF location,Common.HitTestAccuracy accuracy);
		bool CanSelectChilds{get;}
		Common.Graphics.RectangleF	Bounds{get;set;}
		/// <summary>
		/// SetBounds takes left, top, width and height as separate floats, so a script can place
		/// the legend without first building a RectangleF.
		/// </summary>
		void SetBounds(float left, float top, float width, float height);
		Common.Graphics.RectangleF ClientBounds{get;set;}
		void SetClientBounds(float left, float top, float width, float height);
		Common.WindowlessComponentArray	GetAllElementsAtLocation(Common.Graphics.PointF pt);

		#endregion

		#region ISKMapElement

		Common.ScaleSettings ScaleSettings{get;}

		#endregion

		#region Analysis

		string ExclusiveVisibilityGroup{get;set;}
		string UniformVisibilityGroup{get;set;}
		Analyse.Analysis Analysis{get;}
		bool FollowAnalysisVisibility{get;set;}

		#endregion

		#region Analysis Lengend

		string HeaderText{get;set;}
		Common.Graphics.cFont HeaderFont{get;set;}
		/// <summary>
		/// HeaderColor takes a System.Drawing.Color, while IBrush also offers ARGB integer and HTML
		/// string forms for its colors.
		/// </summary>
		System.Drawing.Color	HeaderColor{get;set;}
		float	LineSpacing{get;set;}
		Common.Graphics.cFont Font{get;set;}
		#endregion

	}
}
