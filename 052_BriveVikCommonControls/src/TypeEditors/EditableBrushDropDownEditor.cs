/*
 * Adapts BrushDropDownEditor to EditableBrush values: they are converted to a BriveVik Brush for
 * painting and editing, and the edited brush is converted back to an EditableBrush.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	using BriveVik.Common.Controls.TypeEditors.Attributes;
	using BriveVik.Common.Graphics;
	using BriveVik.Drawing;

	#region Using directives
	#endregion

	[PreferredDisplaySize( 32, 16 )]
	public class EditableBrushDropDownEditor : BrushDropDownEditor
		{
		public override void PaintValue( System.Drawing.Design.PaintValueEventArgs e )
			{
			var zb = e.Value as EditableBrush;
			var zb2 = (Brush)zb;

			var ep = new System.Drawing.Design.PaintValueEventArgs(
				e.Context, zb2, e.Graphics, e.Bounds );
			base.PaintValue( ep );
			}

		public override object EditValue( System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value )
			{
			var zb = value as EditableBrush;
			var zb2 = (Brush)zb;
			return (EditableBrush)(Brush)base.EditValue( context, provider, zb2 );
			}
		}
	}
