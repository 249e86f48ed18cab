/*
 * Edits an EditableBrush as a single color. The brush is reduced to its representative color,
 * edited in ColorDropDownEditor's drop-down, and returned as a new solid brush.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	using BriveVik.Common.Controls.TypeEditors.Attributes;
	using BriveVik.Common.Graphics;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;

	#region Using directives


	#endregion

	[PreferredDisplaySize( 32, 16 )]
	public class EditableBrushColorOnlyDropDownEditor : ColorDropDownEditor
		{
		public override void PaintValue( System.Drawing.Design.PaintValueEventArgs e )
			{
			var zb = e.Value as EditableBrush;
			// Values that are not an EditableBrush paint nothing.
			if( zb == null )
				return;
			var zb2 = (Brush)zb;
			var c = BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor( zb2 );
			var ep = new System.Drawing.Design.PaintValueEventArgs(
				e.Context, c, e.Graphics, e.Bounds );
			base.PaintValue( ep );
			}

		public override object EditValue( System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value )
			{
			var zb = value as EditableBrush;
			EditableBrush zb2 = zb;
			// A null brush starts the picker at Transparent.
			var c = (EditableBrush)zb == null ? Color.Transparent : CommonBrush.GetRepresentativeColor( (Brush)zb2 );
			try
				{
				object col = base.EditValue( context, provider, c );
				if( col is System.Drawing.Color )
					col = ( (System.Drawing.Color)col ).FromGDI();

				Brush b = new SolidBrush( (Color)col );
				return (EditableBrush)b;
				}
			catch
				{
				return value;
				}
			}
		}
	}
