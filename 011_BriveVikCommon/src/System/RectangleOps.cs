using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;

namespace System
{
	using ContentAlignment = System.Drawing.ContentAlignment;
	/// <summary>
	/// Rectangle helpers that exist twice, once for the System.Drawing types and once for the
	/// BriveVik.Drawing types.
	/// </summary>
	public static class RectangleOps
	{
		/// <summary>
		/// Gibt die Matrix zurück, die ein Rechteck in ein anderes überführt.
		/// </summary>
		/// <param name="rt1">Das Quellrechteck.</param>
		/// <param name="rt2">Das gewünschte Zielrechteck.</param>
		/// <returns>Die passende Transformationsmatrix.</returns>
		public static Matrix GetTransformation( Rectangle rt1, Rectangle rt2)
		{
			// The matrix comes from mapping the two rectangles as parallelograms.
			return ParallelogramFExtensions.GetTransformation(new ParallelogramF(rt1), new ParallelogramF(rt2));
		}

		/// <summary>
		/// Gibt die Matrix zurück, die ein Rechteck in ein anderes überführt.
		/// </summary>
		/// <param name="rtSrc">Das Quellrechteck.</param>
		/// <param name="rtDst">Das gewünschte Zielrechteck.</param>
		/// <returns>Die passende Transformationsmatrix.</returns>
		public static Matrix GetTransformation( RectangleF rtSrc, RectangleF rtDst)
		{
			return ParallelogramFExtensions.GetTransformation(new ParallelogramF(rtSrc), new ParallelogramF(rtDst));
		}

		/// <summary>
		/// Gets the Center of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Center.</returns>
		public static Drawing.Point GetCenter( this Drawing.Rectangle rt)
		{
			// Integer division rounds toward zero, so for a width of 5 the center X is Left + 2.
			return new Drawing.Point(rt.Left + rt.Width/2, rt.Top + rt.Height/2);
		}

		/// <summary>
		/// Gets the Center of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Center.</returns>
		public static Drawing.PointF GetCenter( this Drawing.RectangleF rt)
		{
			return new Drawing.PointF(rt.Left + rt.Width/2, rt.Top + rt.Height/2);
		}

		/// <summary>
		/// Gets the Top Left corner of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Top Left corner.</returns>
		public static PointF GetTopLeft( this RectangleF rt)
		{
			return new PointF(rt.Left, rt.Top);
		}

		/// <summary>
		/// Gets the Top Left corner of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Top Left corner.</returns>
		public static Drawing.PointF GetTopLeft( this Drawing.RectangleF rt)
		{
			return new Drawing.PointF(rt.Left, rt.Top);
		}

		/// <summary>
		/// Gets the Bottom Right corner of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Bottom Right corner.</returns>
		public static PointF GetBottomRight( this RectangleF rt)
		{
			return new PointF(rt.Right, rt.Bottom);
		}

		/// <summary>
		/// Gets the Bottom Right corner of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Bottom Right corner.</returns>
		public static Drawing.PointF GetBottomRight( this Drawing.RectangleF rt)
		{
			return new Drawing.PointF(rt.Right, rt.Bottom);
		}

		/// <summary>
		/// Gets the bottom left corner of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Bottom Left corner.</returns>
		public static PointF GetBottomLeft( this RectangleF rt)
		{
			return new PointF(rt.Left, rt.Bottom);
		}

		/// <summary>
		/// Gets the top right corner of a Rectangle.
		/// </summary>
		/// <param name="rt">The Rectangle.</param>
		/// <returns>Top Right corner.</returns>
		public static PointF GetTopRight( this RectangleF rt)
		{
			return new PointF(rt.Right, rt.Top);
		}

		/// <summary>
		/// Mirrors (at the X-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static RectangleF Flip(RectangleF frt)
		{
			// The top moves to the old bottom and the height becomes negative, so the same area is
			// kept with the Y direction reversed. GetNormalized undoes this.
			return new RectangleF( frt.Left, frt.Top+frt.Height, frt.Width, -frt.Height);
		}

		/// <summary>
		/// Mirrors (at the X-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static Drawing.RectangleF Flip(Drawing.RectangleF frt)
		{
			return new Drawing.RectangleF( frt.Left, frt.Top+frt.Height, frt.Width, -frt.Height);
		}

		/// <summary>
		/// Mirrors (at the X-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static RectangleF FlipAt(RectangleF frt, PointF fptFlip)
		{
			// Fall down to negative or infinite heights...
			RectangleF frtFlip = new RectangleF( frt.Left, 2*fptFlip.Y - frt.Bottom, frt.Width, frt.Height);

			// The reflected top is 2*flipY - Bottom; because the height stays positive,
			// normalizing usually changes nothing and only takes effect when the input height was
			// negative.
			return frtFlip.GetNormalized();
		}

		/// <summary>
		/// Mirrors (at its Y-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static RectangleF Mirror(RectangleF frt)
		{
			// Same idea as Flip but along X: the left edge moves to the old right edge and the
			// width becomes negative.
			return new RectangleF( frt.Left+frt.Width, frt.Top, -frt.Width, frt.Height);
		}

		/// <summary>
		/// Mirrors (at its Y-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static Drawing.RectangleF Mirror(Drawing.RectangleF frt)
		{
			return new Drawing.RectangleF( frt.Left+frt.Width, frt.Top, -frt.Width, frt.Height);
		}

		/// <summary>
		/// Swaps the x- and y-axis values of the rectangle.
		/// </summary>
		/// <param name="frt">The Rectangle.</param>
		/// <returns>The swaped Rectangle.</returns>
		public static Drawing.RectangleF SwapXY( this Drawing.RectangleF frt)
		{
			// Both the position and the size are swapped, so the result is the rectangle mirrored
			// across the diagonal x = y.
			return new Drawing.RectangleF( frt.Y, frt.X, frt.Height, frt.Width);
		}

		/// <summary>
		/// Reverses Flip and Mirror depending on current Values.
		/// </summary>
		/// <param name="frt">A RectangleF to Normalize.</param>
		/// <returns>Is frt is the Normal Form return frt, otherwise return a Normal Form of frt.</returns>
		public static RectangleF GetNormalized( this RectangleF frt)
		{
			RectangleF frtNormalized = frt;

			// Mirror must come before Flip for the width and Flip for the height; each only runs
			// when its extent is negative, so a normalized rectangle passes through unchanged.
			if(frtNormalized.Width < 0)
			{
				frtNormalized = Mirror(frtNormalized);
			}

			if(frtNormalized.Height < 0)
			{
				frtNormalized = Flip(frtNormalized);
			}

			return frtNormalized;
		}

		/// <summary>
		/// Reverses Flip and Mirror depending on current Values.
		/// </summary>
		/// <param name="frt">A RectangleF to Normalize.</param>
		/// <returns>Is frt is the Normal Form return frt, otherwise return a Normal Form of frt.</returns>
		public static Drawing.RectangleF GetNormalized( this Drawing.RectangleF frt)
		{
			Drawing.RectangleF frtNormalized = frt;

			if(frtNormalized.Width < 0)
			{
				frtNormalized = Mirror(frtNormalized);
			}

			if(frtNormalized.Height < 0)
			{
				frtNormalized = Flip(frtNormalized);
			}

			return frtNormalized;
		}

		/// <summary>
		/// Mirrors (at the X-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static Rectangle Flip(Rectangle frt)
		{
			return new Rectangle( frt.Left, frt.Top+frt.Height, frt.Width, -frt.Height);
		}

		/// <summary>
		/// Mirrors (at the X-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static Drawing.Rectangle Flip(Drawing.Rectangle frt)
		{
			return new Drawing.Rectangle( frt.Left, frt.Top+frt.Height, frt.Width, -frt.Height);
		}

		/// <summary>
		/// Mirrors (at its Y-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static Rectangle Mirror(Rectangle frt)
		{
			return new Rectangle( frt.Left+frt.Width, frt.Top, -frt.Width, frt.Height);
		}

		/// <summary>
		/// Mirrors (at its Y-Axis) the given RectangleF.
		/// </summary>
		/// <param name="frt">The RectangleF that should be mirrored.</param>
		/// <returns>The mirrored RectangleF.</returns>
		public static Drawing.Rectangle Mirror(Drawing.Rectangle frt)
		{
			return new Drawing.Rectangle( frt.Left+frt.Width, frt.Top, -frt.Width, frt.Height);
		}

		/// <summary>
		/// Reverses Flip and Mirror depending on current Values.
		/// </summary>
		/// <param name="frt">A Rectangle to Normalize.</param>
		/// <returns>Is frt is the Normal Form return frt, otherwise return a Normal Form of frt.</returns>
		public static Rectangle GetNormalized( this Rectangle frt)
		{
			Rectangle frtNormalized = frt;

			if(frtNormalized.Width < 0)
			{
				frtNormalized = Mirror(frtNormalized);
			}

			if(frtNormalized.Height < 0)
			{
				frtNormalized = Flip(frtNormalized);
			}

			return frtNormalized;
		}

		/// <summary>
		/// Centers the given rectangle on the given point.
		/// </summary>
		/// <param name="frt">The rectangle to Center.</param>
		/// <param name="fpt">The point where the rectangle should be center.</param>
		/// <returns>passende einfaches an fpt zentrierte Rectangle == The centered Rectangle.</returns>
		public static RectangleF CenterOn( this RectangleF frt, PointF fpt)
		{
			// Only the size of frt is kept; its location is replaced.
			return new RectangleF(fpt.X - frt.Width/2, fpt.Y - frt.Height/2, frt.Width, frt.Height);
		}

		/// <summary>
		/// Centers the given rectangle on the given point.
		/// </summary>
		/// <param name="frt">The rectangle to Center.</param>
		/// <param name="fpt">The point where the rectangle should be center.</param>
		/// <returns>passende einfaches an fpt zentrierte Rectangle == The centered Rectangle.</returns>
		public static Drawing.RectangleF CenterOn( this Drawing.RectangleF frt, Drawing.PointF fpt)
		{
			// Only the size of frt is kept; its location is replaced.
			return new Drawing.RectangleF(fpt.X - frt.Width/2, fpt.Y - frt.Height/2, frt.Width, frt.Height);
		}

		/// <summary>
		/// Gets a Rectangle of the given size centered on fptCenter.
		/// </summary>
		/// <param name="fptCenter"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		public static RectangleF GetCenteredRect(this PointF fptCenter, SizeF size)
		{
			return new RectangleF( fptCenter.X - size.Width/2, fptCenter.Y-size.Height/2, size.Width, size.Height);
		}

		/// <summary>
		/// Aligns one Rectangle on the other Rectangle.
		/// </summary>
		/// <param name="frt">The Rectangle that needs to be Aligned.</param>
		/// <param name="fpt">The Point where frt should be algined.</param>
		/// <param name="saVert">Vertical Alignment.</param>
		/// <param name="saHorz">Horizontal Alignment.</param>
		/// <returns>The Aligned Rectangle.</returns>
		public static RectangleF GetAlignedRect(RectangleF frt, PointF fpt, StringAlignment saVert, StringAlignment saHorz)
		{
			// Near alignment leaves the point as the top-left corner. Center moves it by half the
			// size, Far by the full size.
			if(saHorz == StringAlignment.Center)
				fpt.X = fpt.X - frt.Width/2;
			else if(saHorz == StringAlignment.Far)
				fpt.X = fpt.X - frt.Width;

			if(saVert == StringAlignment.Center)
				fpt.Y = fpt.Y - frt.Height/2;
			else if(saVert == StringAlignment.Far)
				fpt.Y = fpt.Y - frt.Height;

			return new RectangleF( fpt, frt.Size);
		}

		/// <summary>
		/// Scales the Rectangle linearly in X and Y Direction.
		/// </summary>
		/// <param name="rt">The rectangle.</param>
		/// <param name="ScaleX">Factor for x Direction.</param>
		/// <param name="ScaleY">Factor for y Direction.</param>
		/// <returns>The scaled rectangle.</returns>
		public static RectangleF Scale(this RectangleF rt, float ScaleX, float ScaleY)
		{
			// The scaling keeps the center in place. For example, X=0, W=10, ScaleX=2 gives X=-5,
			// W=20.
			RectangleF newRt = new RectangleF(rt.X - (ScaleX - 1) / 2 * rt.Width,
											  rt.Y - (ScaleY - 1) / 2 * rt.Height,
											  ScaleX * rt.Width,
											  ScaleY * rt.Height);

			return newRt;
		}

		/// <summary>
		/// Scales the Rectangle linearly in X and Y Direction.
		/// </summary>
		/// <param name="rt">The rectangle.</param>
		/// <param name="ScaleBoth">The scale factor for both dimensions.</param>
		/// <returns>The scaled rectangle.</returns>
		public static RectangleF Scale(this RectangleF rt, float ScaleBoth)
		{
			return Scale(rt,ScaleBoth,ScaleBoth);
		}

		/// <summary>
		/// Transformed a Rectangle using the transformation matrix of g.
		/// </summary>
		/// <param name="src">The source rectangle to transform.</param>
		/// <param name="g">The graphics object.</param>
		/// <returns>The transformed rectangle.</returns>
		public static RectangleF TransformRect(this RectangleF src, IGraphics g)
		{
			// The overload without a space target converts from world to device coordinates.
			return TransformRect(src,g, CoordinateSpace.Device);
		}

		/// <summary>
		/// Kovertiert die Rechteckkoordinaten von einem Koordinatensystem ins andere.
		/// </summary>
		/// <param name="src">das Recheck.</param>
		/// <param name="g">das graphics obj.</param>
		/// <param name="csDestination">
		///			das Zielkoordinatensystem. 
		///			(Default CoordinateSpace.Device)
		/// </param>
		/// <returns>
		///			das umgerechnete Rechteck.
		///		</returns>
		public static RectangleF TransformRect(this RectangleF src, IGraphics g, CoordinateSpace csDestination)
		{
			if(g == null)
				throw new ArgumentNullException("g");

			PointF[] pts = new PointF[2];

			pts[0] = new PointF(src.Left, src.Top);
			pts[1] = new PointF(src.Right, src.Bottom);

			// Only two corners are transformed, so under rotation the result is not the bounding
			// box and its width or height can be negative.
			g.TransformPoints(csDestination, CoordinateSpace.World, pts);
			return new RectangleF(pts[0].X, pts[0].Y, pts[1].X - pts[0].X, pts[1].Y - pts[0].Y);
		}

		/// <summary>
		/// Transformiert ein Rectangle mit der transforamtionsmatrix von g.
		/// </summary>
		/// <param name="src">Das Quellrechteck.</param>
		/// <param name="g">Das Zielrectangle.</param>
		/// <returns></returns>
		public static Drawing.RectangleF TransformRect(this Drawing.RectangleF src, Drawing.Graphics g)
		{
			return TransformRect(src,g, Drawing.Drawing2D.CoordinateSpace.Device);
		}

		/// <summary>
		/// Kovertiert die Rechteckkoordinaten von einem Koordinatensystem ins andere.
		/// </summary>
		/// <param name="src">das Recheck.</param>
		/// <param name="g">das graphics obj.</param>
		/// <param name="csDestination">
		///			das Zielkoordinatensystem. 
		///			(Default CoordinateSpace.Device)
		/// </param>
		/// <returns>
		///			das umgerechnete Rechteck.
		///		</returns>
		public static Drawing.RectangleF TransformRect(this Drawing.RectangleF src, Drawing.Graphics g,Drawing.Drawing2D.CoordinateSpace csDestination)
		{
			if(g == null)
				throw new ArgumentNullException("g");

			Drawing.PointF[] pts = new Drawing.PointF[2];

			pts[0] = new Drawing.PointF(src.Left, src.Top);
			pts[1] = new Drawing.PointF(src.Right, src.Bottom);

			g.TransformPoints(csDestination, Drawing.Drawing2D.CoordinateSpace.World, pts);
			return new Drawing.RectangleF(pts[0].X, pts[0].Y, pts[1].X - pts[0].X, pts[1].Y - pts[0].Y);
		}

		/// <summary>
		/// Tranformiert ein Rectangle mit einem Matrixobjekt
		/// </summary>
		/// <param name="src">Der Quellrectangle.</param>
		/// <param name="m">Die matrix.</param>
		/// <returns>the transformed rectangle.</returns>
		public static Drawing.RectangleF TransformRect(this Drawing.RectangleF src, Drawing.Drawing2D.Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			if(m.IsIdentity)
				return src;

			Drawing.PointF[] pts = new Drawing.PointF[2];

			pts[0] = new Drawing.PointF(src.Left, src.Top);
			pts[1] = new Drawing.PointF(src.Right, src.Bottom);

			m.TransformPoints(pts);
			Drawing.RectangleF retval;

            // The corners are reordered after transforming so that a mirroring matrix still yields
            // a positive width and height. A rotation is still reduced to these two corners.
            if(pts[0].Y > pts[1].Y)
			{
				float efZW = pts[0].Y;
				pts[0].Y = pts[1].Y;
				pts[1].Y = efZW;
			}

			if(pts[0].X > pts[1].X)
			{
				float efZW = pts[0].X;
				pts[0].X = pts[1].X;
				pts[1].X = efZW;
			}

			retval = new Drawing.RectangleF(pts[0].X, pts[0].Y, pts[1].X - pts[0].X, pts[1].Y - pts[0].Y);

			return retval;
		}

		/// <summary>
		/// Ausrichtung einer kleineren Rechteckfläche bezüglich der Fläche einer größeren.
		/// </summary>
		/// <param name="small">das kleine Rect.</param>
		/// <param name="large">das große Rect.</param>
		/// <param name="align">die Ausrichtung.</param>
		/// <returns>der zurecht geschobene rt.</returns>
		public static Rectangle Align(Rectangle small, Rectangle large, ContentAlignment align)
		{
			// The rectangle starts at the top-left of large; the remaining space (which can be
			// negative when small is bigger) is split by the alignment. Integer halving means a
			// spare of 5 gives an offset of 2.
			Rectangle ret = new Rectangle(large.Location, small.Size);
			int tw = large.Width - small.Width,
				th = large.Height - small.Height, 
				x = 0, 
				y = 0;
						
			
			// vertical
			if(align == ContentAlignment.BottomCenter || align == ContentAlignment.BottomLeft || align == ContentAlignment.BottomRight)
			{
				y = th;
			}
			else if(align == ContentAlignment.MiddleCenter || align == ContentAlignment.MiddleLeft || align == ContentAlignment.MiddleRight)
			{
				y = th / 2;
			}

			// horizontal
			if(align == ContentAlignment.TopCenter || align == ContentAlignment.MiddleCenter || align == ContentAlignment.BottomCenter)
			{
				x = tw / 2;
			}
			else if(align == ContentAlignment.TopRight || align == ContentAlignment.MiddleRight || align == ContentAlignment.BottomRight)
			{
				x = tw;
			}

			ret.Offset(x, y);

			return ret;
		}

		/// <summary>
		/// Gives the isotropic picture of master in rt.
		/// </summary>
		/// <param name="master">A rectangle whose shape should resemble in the resulting rectangle.</param>
		/// <param name="rt">A rectangle whose screen area should be taken to resemble the the resulting rectangle master.</param>
		/// <returns>The resulting rectangle in the very view as master with the same screen area as rt.</returns>
		public static RectangleF IsotropicFit(RectangleF master, RectangleF rt)
		{
			// rt is narrowed in height or width around its center so that it gets the aspect ratio
			// of master while fitting inside rt. A master with zero width or height makes the
			// ratio division by zero.
			if(rt.Width*master.Height/master.Width < rt.Height)
			{
				float height = rt.Height-rt.Width*master.Height/master.Width;
				rt.Height-=height;
				rt.Y+=height/2;
			}
			else
			{
				float width = rt.Width-rt.Height*master.Width/master.Height;
				rt.Width-=width;
				rt.X+=width/2;
			}

			return rt;
		}

		/// <summary>
		/// Gives the isotropic picture of master in rt.
		/// </summary>
		/// <param name="master">A rectangle whose shape should resemble in the resulting rectangle.</param>
		/// <param name="rt">A rectangle whose screen area should be taken to resemble the the resulting rectangle master.</param>
		/// <returns>The resulting rectangle in the very view as master with the same screen area as rt.</returns>
		public static Rectangle IsotropicFit(Rectangle master, Rectangle rt)
		{
			if(rt.Width*master.Height/master.Width < rt.Height)
			{
				// Integer arithmetic truncates at each step: for rt 100x100 and master 4x3, the
				// new height is 75 and Y is offset by 12.
				int height = rt.Height-rt.Width*master.Height/master.Width;
				rt.Height-=height;
				rt.Y+=height/2;
			}
			else
			{
				int width = rt.Width-rt.Height*master.Width/master.Height;
				rt.Width-=width;
				rt.X+=width/2;
			}

			return rt;
		}

		/// <summary>
		/// Gives the isotropic picture of master in rt.
		/// </summary>
		/// <param name="master">A rectangle whose shape should resemble in the resulting rectangle.</param>
		/// <param name="rt">A rectangle whose screen area should be taken to resemble the the resulting rectangle master.</param>
		/// <returns>The resulting rectangle in the very view as master with the same screen area as rt.</returns>
		public static RectangleF IsotropicFitEnlarge(RectangleF master, RectangleF rt)
		{
			// The choice of branch is swapped compared to IsotropicFit, so the result has master's
			// aspect ratio and contains rt instead of being fitted inside it.
			if(rt.Width*master.Height/master.Width < rt.Height)
			{
				float width = rt.Width-rt.Height*master.Width/master.Height;
				rt.Width-=width;
				rt.X+=width/2;
			}
			else
			{
				float height = rt.Height-rt.Width*master.Height/master.Width;
				rt.Height-=height;
				rt.Y+=height/2;
			}


			return rt;
		}

		/// <summary>
		/// Gives the isotropic picture of master in rt.
		/// </summary>
		/// <param name="master">A rectangle whose shape should resemble in the resulting rectangle.</param>
		/// <param name="rt">A rectangle whose screen area should be taken to resemble the the resulting rectangle master.</param>
		/// <returns>The resulting rectangle in the very view as master with the same screen area as rt.</returns>
		public static ParallelogramF IsotropicFitEnlarge(ParallelogramF master, ParallelogramF rt)
		{
			// The clone keeps rt unchanged; the chosen axis is scaled by a ratio that gives
			// master's aspect ratio.
			ParallelogramF ret = (ParallelogramF)rt.Clone();

			if(rt.Width*master.Height/master.Width < rt.Height)
			{
				float width = rt.Height*master.Width/master.Height;
				ret = ret.Scale((width/rt.Width), 1);
			}
			else
			{
				float height = rt.Width*master.Height/master.Width;
				ret = ret.Scale(1, (height/rt.Height));
			}


			return ret;
		}

		/// <summary>
		/// Enlarges or deminshes a zero rectangle while keping the shape of master.
		/// </summary>
		/// <param name="master">Rectangle whose shape should be kept.</param>
		/// <param name="fArea">area in which the returning rectangle should have.</param>
		/// <returns></returns>
		public static RectangleF GetRectangle(SizeF master, float fArea)
		{
			// needed: returned.Height / returned.Width = master.Height / master.Width;

			double ratioMaster = (double)master.Height/(double)master.Width;

			// From h/w = r and h*w = A follows h = sqrt(A*r). For example, A=200 and a 2:1 master
			// (r=0.5) give h=10 and w=20.
			double height = Math.Sqrt(fArea* ratioMaster);
			double width = height / ratioMaster;

			return new RectangleF(PointF.Empty, new SizeF((float)width, (float)height));
		}

		/// <summary>
		/// Gives the isotropic picture of master in rt.
		/// </summary>
		/// <param name="master">A rectangle whose shape should resemble in the resulting rectangle.</param>
		/// <param name="rt">A rectangle whose screen area should be taken to resemble the the resulting rectangle master.</param>
		/// <returns>The resulting rectangle in the very view as master with the same screen area as rt.</returns>
		public static ParallelogramF IsotropicFit(ParallelogramF master, ParallelogramF rt)
		{
			ParallelogramF ret = (ParallelogramF)rt.Clone();

			if(rt.Width*master.Height/master.Width < rt.Height)
			{
				float height = rt.Width*master.Height/master.Width;
				ret = ret.Scale(1, (height/rt.Height));
			}
			else
			{
				float width = rt.Height*master.Width/master.Height;
				ret = ret.Scale((width/rt.Width), 1);
			}

			return ret;
		}

		/// <summary>
		/// Konvertiert ein Rectangle in ein RectangleF - (X,Y,Width,Height) direkt.
		/// </summary>
		/// <param name="src">der Quelle.</param>
		/// <returns>passendes RefangleF.</returns>
		public static RectangleF ToRectangleF(this Rectangle src)
		{
			return new RectangleF(src.X, src.Y, src.Width, src.Height);
		}

		/// <summary>
		/// Konvertiert ein Rectangle in ein RectangleF - (X,Y,Width,Height) direkt.
		/// </summary>
		/// <param name="src">der Quelle.</param>
		/// <returns>passendes RefangleF.</returns>
		public static Drawing.RectangleF ToRectangleF(this Drawing.Rectangle src)
		{
			return new Drawing.RectangleF(src.X, src.Y, src.Width, src.Height);
		}

		/// <summary>
		/// Konvertiert ein RectangleF in ein passendes gerundetes Rectangle - (X,Y,Width,Height).
		/// </summary>
		/// <param name="src">der Quelle.</param>
		/// <returns>passendes RefangleF.</returns>
		public static Rectangle ToRectangle(this RectangleF src)
		{
			// The edges are rounded rather than the width and height, so adjacent rectangles stay
			// adjacent; the size can differ from a rounded Width by 1.
			return Rectangle.FromLTRB((int)Math.Round(src.Left), (int)Math.Round(src.Top), 
									  (int)Math.Round(src.Right), (int)Math.Round(src.Bottom));
		}

		/// <summary>
		/// Gibt die Fläche des Rechtecks zurück.
		/// </summary>
		/// <param name="src">Das Rechteck.</param>
		/// <returns>Die FlächeDie Fläche.</returns>
		public static float GetArea(this RectangleF src)
		{
			return src.Height * src.Width;
		}

		/// <summary>
		/// Prüft ob es sich um eine Leere Area handelt.
		/// </summary>
		/// <param name="src">Das Rech eck.</param>
		/// <returns></returns>
		public static bool IsAreaEmpty(this RectangleF src)
		{
			// Only an exact zero counts as empty; negative sizes count as non-empty.
			return (src.Height == 0.0 || src.Width == 0.0);
		}

		/// <summary>
		/// Prüft ob es sich um eine Leere Area handelt.
		/// </summary>
		/// <param name="src">Das Rech eck.</param>
		/// <returns></returns>
		public static bool IsAreaEmpty(this Drawing.RectangleF src)
		{
			return (src.Height == 0.0 || src.Width == 0.0);
		}

		/// <summary>
		/// Prüft ob es sich um eine Leere Area handelt.
		/// </summary>
		/// <param name="src">Das Rech eck.</param>
		/// <returns></returns>
		public static bool IsAreaEmpty(this Rectangle src)
		{
			return (src.Height == 0 || src.Width == 0);
		}

		/// <summary>
		/// Moves frtToMove inside the limits of frtMaster.
		/// </summary>
		/// <param name="frtMaster">The limits should be set to this.</param>
		/// <param name="frtToMove">frtToMove should be moved inside frtMaster.</param>
		/// <returns>moved frtToMove.</returns>
		public static RectangleF MoveInto(RectangleF frtMaster, RectangleF frtToMove)
		{
			TLRBRectangleF tlrbFrtMove = (TLRBRectangleF)frtToMove;

			// The rectangle is moved only when it is smaller than the master on that axis.
			// Both edges are shifted by the same amount, so the size is kept.
			if(frtToMove.Width<frtMaster.Width)
			{
				float dx = Math.Max(frtMaster.Left - frtToMove.Left, 0f) + Math.Min(frtMaster.Right - frtToMove.Right, 0f);
				tlrbFrtMove.Left = frtToMove.Left + dx;
				tlrbFrtMove.Right = frtToMove.Right + dx;
			}

			if(frtToMove.Height < frtMaster.Height)
			{
				float dy = Math.Max(frtMaster.Top - frtToMove.Top, 0f) + Math.Min(frtMaster.Bottom - frtToMove.Bottom, 0f);
				tlrbFrtMove.Top = frtToMove.Top + dy;
				tlrbFrtMove.Bottom = frtToMove.Bottom + dy;
			}

			return (RectangleF)tlrbFrtMove;
		}

		/// <summary>
		/// Inflates the Rectangle on its left using the given width.
		/// </summary>
		/// <param name="src">The Rectangle.</param>
		/// <param name="width">The width of the Region that need to be added on the left to src.</param>
		/// <returns>Will return the same Rectangle where the Left Side has been translated left by width and width has been increased by width.</returns>
		public static Rectangle InflateLeft(this Rectangle src,int width)
		{
			// The right edge stays where it is; a negative width moves the left edge to the right.
			src.X-=width;
			src.Width+=width;

			return src;
		}

		/// <summary>
		/// Inflates the Rectangle on its left using the given width.
		/// </summary>
		/// <param name="src">The Rectangle.</param>
		/// <param name="width">The width of the Region that need to be added on the left to src.</param>
		/// <returns>Will return the same Rectangle where the Left Side has been translated left by width and width has been increased by width.</returns>
		public static RectangleF InflateLeft(this RectangleF src,float width)
		{
			src.X-=width;
			src.Width+=width;

			return src;
		}

		/// <summary>
		/// Inflates the Rectangle on its left using the given width.
		/// </summary>
		/// <param name="src">The Rectangle.</param>
		/// <param name="width">The width of the Region that need to be added on the left to src.</param>
		/// <returns>Will return the same Rectangle where the Left Side has been translated left by width and width has been increased by width.</returns>
		public static Drawing.Rectangle InflateLeft(this Drawing.Rectangle src,int width)
		{
			src.X-=width;
			src.Width+=width;

			return src;
		}

		/// <summary>
		/// Inflates the Rectangle on its left using the given width.
		/// </summary>
		/// <param name="src">The Rectangle.</param>
		/// <param name="width">The width of the Region that need to be added on the left to src.</param>
		/// <returns>Will return the same Rectangle where the Left Side has been translated left by width and width has been increased by width.</returns>
		public static Drawing.RectangleF InflateLeft(this Drawing.RectangleF src,float width)
		{
			src.X-=width;
			src.Width+=width;

			return src;
		}

		/// <summary>
		/// Inflates the Rectangle on its top using the given height.
		/// </summary>
		/// <param name="src">The Rectangle.</param>
		/// <param name="height">The height of the Region that need to be added on the top to src.</param>
		/// <returns>Will return the same Rectangle where the Top Side has been translated up by height and height has been increased by height.</returns>
		public static Drawing.Rectangle InflateTop(this Drawing.Rectangle src,int height)
		{
			src.Y-=height;
			src.Height+=height;

			return src;
		}



	}
}
