/*
 * Paints a small anchor icon next to the value. A red square a third of the preview's width and
 * height starts centred and moves half its size plus 2 pixels toward each anchored side. A black
 * dot 4 pixels across marks the centre.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	#region Using directives

	#endregion

	using System;
	using System.Windows.Forms.Design;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Drawing;
	using AnchorStyles = BriveVik.Drawing.AnchorStyles;

	public class AnchorStylesEditorWithIcon : UITypeEditor
		{
		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
			{
			return true;
			}

		public override void PaintValue( PaintValueEventArgs e )
			{
			base.PaintValue( e );

			var center = GeometryExtensionMethods.GetCenter(e.Bounds);
			var xd = e.Bounds.Width / 3;
			var yd = e.Bounds.Height / 3;
			// Integer division, e.g. 21x15 bounds give a 7x5 square, and Left then shifts it by
			// -(3+2) = -5 pixels.
			var r = new Rectangle( center.X - xd / 2, center.Y - yd / 2, xd, yd );

			var offs = 2;
			var value = (e.Value is AnchorStyles) ? (AnchorStyles)e.Value : AnchorStyles.Left;
			// Opposite flags cancel out, so Top|Bottom moves the square up and back down, leaving
			// it vertically centred.
			if( ( value & AnchorStyles.Top ) == AnchorStyles.Top )
				r.Offset( 0, -yd / 2 - offs );
			if( ( value & AnchorStyles.Bottom ) == AnchorStyles.Bottom )
				r.Offset( 0, yd / 2 + offs );
			if( ( value & AnchorStyles.Left ) == AnchorStyles.Left )
				r.Offset( -xd / 2 - offs, 0 );
			if( ( value & AnchorStyles.Right ) == AnchorStyles.Right )
				r.Offset( xd / 2 + offs, 0 );

			e.Graphics.FillRectangle( Brushes.Red, r );
			e.Graphics.FillEllipse( Brushes.Black, center.X - offs, center.Y - offs, 2 * offs, 2 * offs );
			}
		}
	}
