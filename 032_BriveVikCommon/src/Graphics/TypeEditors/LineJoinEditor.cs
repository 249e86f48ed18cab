/*
 * Previews a LineJoin value by drawing a thick chevron with that join, then a thin gray centre
 * line over it.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TypeEditors
{
	public class LineJoinEditor : LTTypeEditor
	{
		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		public override void PaintValue( PaintValueEventArgs e )
		{
			base.PaintValue( e );
			var value = e.Value as LineJoin?;
			if (value == null)
				return;

			var g = e.Graphics;
			LineJoin lineJoin = (LineJoin)value;
			// The pen width is a quarter of the height, so the join scales with the row; for
			// example, a height of 16 gives a width of 4.
			var p = new Pen( e.Context.ForeColor(), e.Bounds.Height / 4 );
			p.LineJoin = lineJoin;
			var p2 = new Pen( Color.LightGray, 0 );

			// Starting a quarter width left of the bounds pushes the arms past the edge, so mostly
			// the join at (right, middle) shows. For example, bounds 0,0,20,16 give left -5, right
			// 13 and middle 8.
			var left = e.Bounds.Left - e.Bounds.Width / 4;
			var right = e.Bounds.Left + e.Bounds.Width * 2 / 3;
			var top = e.Bounds.Top;
			var middle = e.Bounds.Top + (e.Bounds.Height / 2);
			var bottom = e.Bounds.Bottom;
			PointF[] lp = { new PointF( left, top ), new PointF( right, middle ), new PointF( left, bottom ), };

			//smoothing mode prevents errors when q pen is to small
			SmoothingMode smh = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.DrawLines( p, lp );
			g.DrawLines( p2, lp );
			g.SmoothingMode = smh;
			p.Dispose();
			p2.Dispose();
		}
	}
}
