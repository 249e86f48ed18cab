/*
 * Adapts the modal BrushEditor to EditableBrush values by converting to a BriveVik Brush before
 * painting and editing and back afterwards.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	using System;
	using BriveVik.Common.Controls.TypeEditors.Attributes;
	using BriveVik.Common.Graphics;
	using BriveVik.Drawing;
	using Design = System.Windows.Forms.Design;

	#region Using directives


	#endregion

	[PreferredDisplaySize( 32, 16 )]
	public class EditableBrushEditor : BrushEditor
		{
		public override void PaintValue( System.Drawing.Design.PaintValueEventArgs e )
			{
			var zb = e.Value as EditableBrush ;

			var zb2 = (BriveVik.Drawing.Brush)zb;

			var ep = new System.Drawing.Design.PaintValueEventArgs(
				e.Context, zb2, e.Graphics, e.Bounds );
			base.PaintValue( ep );
			}

		public override object EditValue( System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value )
			{
			var zb = value as EditableBrush;
			var zb2 = (BriveVik.Drawing.Brush)zb;
			// The base returns the form's brush on OK, or else the converted input, and either one
			// is cast back to EditableBrush.
			return (EditableBrush)(BriveVik.Drawing.Brush)base.EditValue( context, provider, zb2 );
			}
		}
	}
