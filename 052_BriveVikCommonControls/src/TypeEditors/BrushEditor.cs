/*
 * Edits a brush in a modal BrushEditForm and paints a swatch of it in the property grid. EditValue
 * gives the form the current brush, or a transparent one when the value is not a BriveVik brush.
 * It returns the form's brush only on OK. Subclasses narrow the types through GetAllowedBrushTypes
 * and can adjust the form in OnCreatedEditForm. PaintValue accepts BriveVik and GDI brushes.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	#region Using directives
	using BriveVik.Common.Conversion;
	using BriveVik.Common.Controls.TypeEditors.Attributes;
	using BriveVik.Common.Controls.TypeEditors.Forms;
	using BriveVik.Common.Controls.TypeEditors.Helper;
	using BriveVik.Common.Graphics;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;

	#endregion

	using System.Windows.Forms.Design;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System;

	[PreferredDisplaySize( 32, 16 )]
	public class BrushEditor : UITypeEditor
		{
		#region Members

		#endregion

		public BrushEditor()
			{
			}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
			{
			return UITypeEditorEditStyle.Modal;
			}

		/// <summary>
		/// Called after Pinsel and AllowedTypes are set and just before the form is shown, so
		/// overrides see the form's final inputs.
		/// </summary>
		protected virtual void OnCreatedEditForm( BrushEditForm form )
			{
			}

		protected virtual BrushTypes GetAllowedBrushTypes() => BrushTypes.All;

		public override object EditValue( ITypeDescriptorContext context,
			IServiceProvider provider, object value )
			{
			var edSvc =
				(IWindowsFormsEditorService)provider.GetService(
				typeof( IWindowsFormsEditorService ) );
			if( edSvc == null )
				return null;
			using( var be = new BrushEditForm() )
				{
				// Null or a non-BriveVik value starts as Transparent, and that transparent brush
				// is what a cancel returns.
				if( !( value is Brush ) )
					value = Brushes.Transparent;
				be.Pinsel = (Brush)value;
				be.AllowedTypes = GetAllowedBrushTypes();
				OnCreatedEditForm( be );
				if( edSvc.ShowDialog( be ) == DialogResult.OK )
					return be.Pinsel;
				return value;
				}
			}

		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
			{
			return true;
			}

		public override void PaintValue( PaintValueEventArgs e )
			{
			base.PaintValue( e );
			var g = e.Graphics.FromGDI();
			var rect = e.Bounds.FromGDI();

			// Null, DBNull and anything that is neither kind of brush are drawn as a question mark
			// instead of a swatch.
			if( ( e.Value == null ) || ( e.Value is DBNull ) || ( ( !( e.Value is Brush ) ) && ( !( e.Value is System.Drawing.Brush ) ) ) )
				{
				TypeEditorDrawingHelper.FillCenteredQuestionMark( g, Brushes.Black, rect );
				return;
				}
			var brush = e.Value as Brush;
			if( brush == null && e.Value is System.Drawing.Brush )
				{
				brush = ( (System.Drawing.Brush)e.Value ).FromGDI();
				if( brush == null )
					{
					EditorServiceHelper.PaintError( e );
					return;
					}
				}

			var partConTrans = true;
			var solid = brush as SolidBrush;
			// Any non-solid brush, or a solid one with alpha below 255, first gets a white
			// background and a black circle. For example, red at alpha 128 shows the circle
			// through it, making transparency visible.
			partConTrans = ( solid == null || solid.Color.A < 255 );

			if( partConTrans )
				{
				g.FillRectangle( Brushes.White, rect );
				TypeEditorDrawingHelper.FillCenteredCircle( g, Brushes.Black, rect );
				}


			var gs = g.SaveTransform();
			bool error = true;
			try
				{
				// The swatch is filled at the origin after translating to the bounds' corner, so
				// the brush is prepared for a rectangle starting at 0,0.
				g.TranslateTransform( e.Bounds.X, e.Bounds.Y );

				var r = new Rectangle( Point.Empty, rect.Size );
				using( var pp = new PrepareBrushInplaceScope( brush ) )
					{
					pp.PrepareForDrawing( g, (RectangleF)r );
					g.FillRectangle( pp.Brush, r );
					}
				error = false;
				}
			finally
				{
				// The saved transform is restored even if preparing or filling throws.
				g.RestoreTransform( gs );
				}

			if( error )
				{
				EditorServiceHelper.PaintError( e );
				}
			}
		}
	}
