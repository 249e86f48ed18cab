using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TypeEditors
{
	/// <summary>
	/// Once in a while one sees other applications with custom pens, e.g. Office Organizer.
	/// Here the pen style is very handy to visualize the chosen dash style
	/// </summary>
	public class DashStyleEditor : LTTypeEditor
	{
		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		public override void PaintValue( PaintValueEventArgs e )
		{
			base.PaintValue( e );
			// Values that are not a DashStyle draw only the base background.
			var value = e.Value as DashStyle?;
			if (value == null)
				return;
			DashStyle dashStyle = (DashStyle)value;
			// Width 3 keeps the dashes distinguishable at property-grid swatch size.
			var p = new Pen( e.Context.ForeColor(), 3 );
			p.DashStyle = dashStyle;
			// The line is drawn across the full width at vertical centre.
			var y = e.Bounds.Top + e.Bounds.Height / 2;

			e.Graphics.DrawLine( p,
			                    e.Bounds.Left, y,
			                    e.Bounds.Left + e.Bounds.Width, y );
			p.Dispose();
		}
	}
}
