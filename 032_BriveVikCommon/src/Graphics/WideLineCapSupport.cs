using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Support for wider RoundCap and SquareCap linecaps
	/// On some occasions the windows GDI ignores a custom LineCap, e.g. if the curve is too sharp
	/// so we need a way to enlarge the custom cap. If you care to know the details, read this:
	/// http://social.msdn.microsoft.com/Forums/en-US/winforms/thread/ab56b027-3377-480e-8078-ace2d2f038a3/
	/// </summary>
	public static class WideLineCapSupport
	{
		/// <summary>
		/// prepares the given pen's custom cap properties for the given linecapenlargefactor
		/// </summary>
		public static void PreparePenInplace( IDrawingFactory fact, Pen p, float fLineCapEnlargeFactor )
		{
			if( p == null )
				return;

			// Pens with flat caps at both ends have nothing to enlarge and are left unchanged.
			if( p.StartCap == LineCap.Flat && p.EndCap == LineCap.Flat )
				return;

			if( p.Width == 0f )
				return;

			// Half the enlarge factor is used because each cap shape spans from -f to +f, so
			// factor 4 gives a cap 4 units across.
			float f = fLineCapEnlargeFactor / 2;
			CustomLineCap clc = null;
			// Only anchor caps are replaced; Flat, Square, Round, Triangle and NoAnchor keep their
			// built-in cap because CreateLineCap returns false for them.
			if( CreateLineCap( fact, p.StartCap, f, out clc ) )
			{
				p.CustomStartCap = clc;
				// Assigning a custom cap must switch the cap kind to Custom; anything else means
				// the pen did not take the cap.
				if( p.StartCap != LineCap.Custom )
					throw new Exception( "Error setting CustomStartCap" );
			}
			if( CreateLineCap( fact, p.EndCap, f, out clc ) )
			{
				p.CustomEndCap = clc;
				if( p.EndCap != LineCap.Custom )
					throw new Exception( "Error setting CustomStartCap" );
			}
		}

		/// <summary>
		/// clones and prepares the given pen's custom cap properties for the given linecapenlargefactor
		/// </summary>
		/// <param name="fLineCapEnlargeFactor"></param>
		/// <param name="p"></param>
		/// <returns></returns>
		public static Pen PreparePen( IDrawingFactory fact, Pen p, float fLineCapEnlargeFactor )
		{
			// Works on a clone so the caller's pen keeps its original caps; the caller owns and
			// disposes the returned pen.
			var pen = (Pen)p.Clone();
			PreparePenInplace( fact, pen, fLineCapEnlargeFactor );
			return pen;
		}

		/// <summary>
		/// creates one of the known linecaps (LineCap.SquareAnchor,LineCap.RoundAnchor,LineCap.DiamondAnchor,LineCap.ArrowAnchor)
		///  with width (+Radius/+width) fRadius.
		/// Calling this method with other linecaps returns false
		/// </summary>
		/// <param name="f">width/radius of the linecaps</param>
		public static bool CreateLineCap( IDrawingFactory fact, LineCap l, float f, out CustomLineCap clc )
		{
			IGraphicsPath gp = fact.CreateGraphicsPath();
			clc = null;
			switch( l )
			{
				case LineCap.Flat:
				case LineCap.Square:
				case LineCap.Round:
				case LineCap.Triangle:
				case LineCap.NoAnchor:
					gp.Dispose();
					return false;
				case LineCap.SquareAnchor:
					// Square centred on the line end: with f = 2 it spans -2..2, a side of 4.
					gp.AddRectangle( new RectangleF( -f, -f, 2 * f, 2 * f ) );
					break;

				case LineCap.RoundAnchor:
					gp.AddEllipse( new RectangleF( -f, -f, 2 * f, 2 * f ) );
					break;

				case LineCap.ArrowAnchor:
					// Arrow caps are built directly with width and height 2f instead of from a
					// path.
					gp.Dispose();
					clc = new AdjustableArrowCap( 2 * f, 2 * f );
					return true;

				case LineCap.DiamondAnchor:
					// The first point is repeated at the end so the diamond outline is closed.
					PointF[] lp = { new PointF( 0, f ), new PointF( -f, 0 ), new PointF( 0, -f ), new PointF( +f, 0 ), new PointF( 0, f ) };
					gp.AddLines( lp );
					break;

				default:
					gp.Dispose();
					return false;
			}

			// The path is used as the stroke path with no fill path; LineCap.Round is the base
			// cap.
			clc = new CustomLineCap( gp, null, LineCap.Round );
			return true;
		}
	}
}
