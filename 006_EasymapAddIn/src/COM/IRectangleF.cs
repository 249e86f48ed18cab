/*
 * Exposes a floating-point rectangle to COM clients. Its edges and IsEmpty are read-only, while
 * position, size, width and height can be set. Inflate, Intersect and Offset return nothing, so
 * their effect is on this rectangle itself.
 */
namespace Easymap.AddIn.COM {
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Common;
	using Easymap.AddIn.Common.Graphics;
	
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRectangleF {
		float Bottom { get; }
        bool Contains(PointF pt);
        bool Contains(RectangleF rect);
		bool Contains(float x, float y);
		float Height {get; set;}
        void Inflate(SizeF size);
		void Inflate(float x, float y);
        void Intersect(RectangleF rect);
        bool IntersectsWith(RectangleF rect);
		bool IsEmpty {get;}
		float Left {get;}
        PointF Location {get; set;}
		void Offset(float x, float y);
        void Offset(PointF pos);
		float Right {get;}
        SizeF Size {get; set;}
		float Top {get;}
		/// <summary>
		/// Declaring ToString here places it on the dispatch surface, where clients can call it by
		/// name.
		/// </summary>
		string ToString();
		float Width {get; set;}
		float X {get; set;}
		float Y {get; set;}		

    }
}
