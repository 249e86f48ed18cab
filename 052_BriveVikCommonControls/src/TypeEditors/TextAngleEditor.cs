/*
 * Edits a text angle in a TextAnglePicker drop-down and previews it as the word Text rotated by
 * that angle. EditValue converts the value to double, truncates it to int, and blocks in
 * DropDownControl until CloseRequested closes the drop-down. It returns the picker's angle however
 * it closed. PaintValue saves the graphics state, clips to the bounds, rotates about their centre
 * and draws. The finally block restores the state even if drawing throws.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	#region Using directives
	using BriveVik.Common.Conversion;
	using BriveVik.Common.Controls.TypeEditors.Controls;
	using BriveVik.Common.Graphics.Transformation;
	using BriveVik.Drawing.Winforms;

	#endregion

	using System.Windows.Forms.Design;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Drawing;
	using System;

	public class TextAngleEditor : UITypeEditor
		{
		public TextAngleEditor()
			{
			}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
			{
			return UITypeEditorEditStyle.DropDown;
			}
		IWindowsFormsEditorService edSvc;

		public override object EditValue( ITypeDescriptorContext context,
			IServiceProvider provider, object value )
			{
			edSvc =
				(IWindowsFormsEditorService)provider.GetService(
				typeof( IWindowsFormsEditorService ) );
			if( edSvc == null )
				return null;
			using( var ctrl = new TextAnglePicker() )
				{
				ctrl.BackColor = SystemColors.Window;
				// A null value leaves the picker's own starting angle. Otherwise 45.7 becomes 45.
				if( value != null )
					ctrl.Angle = (int)value.ToDoubleOrDefault();

				ctrl.CloseRequested += new EventHandler( ctrl_CloseRequested );
				edSvc.DropDownControl( ctrl );
				ctrl.CloseRequested -= new EventHandler( ctrl_CloseRequested );

				return ctrl.Angle;
				}
			}

		void ctrl_CloseRequested( object sender, EventArgs e )
			{
			if( edSvc == null )
				return;
			edSvc.CloseDropDown();
			}

		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
			{
			return true;
			}

		public override void PaintValue( PaintValueEventArgs e )
			{
			base.PaintValue( e );
			// Null draws nothing beyond the base painting.
			if( e.Value == null )
				return;

			var angle = (float)e.Value.ToDoubleOrDefault();
			var rot = new Rotation( angle );
			var gs = e.Graphics.Save();
			try
				{
				// Clipping keeps the rotated text inside the preview box, and Restore removes the
				// clip again.
				e.Graphics.IntersectClip( e.Bounds );
				var g = new WFGraphics( e.Graphics );
				rot.StartRotation( g, GeometryExtensionMethods.GetCenter(e.Bounds).FromGDI() );
				using( var sf = new StringFormat() )
					{
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Center;

					// The font is sized in pixels to the bounds height minus 2, so bounds 16
					// pixels high give a 14-pixel font, drawn centred on the rotation centre.
					using( var f = new Font( "Arial", e.Bounds.Height - 2, FontStyle.Regular, GraphicsUnit.Pixel ) )
						e.Graphics.DrawString( "Text", f, Brushes.Black, (PointF)GeometryExtensionMethods.GetCenter(e.Bounds), sf );
					}
				rot.EndRotation( g );
				}
			finally
				{
				e.Graphics.Restore( gs );
				}
			}
		}
	}
