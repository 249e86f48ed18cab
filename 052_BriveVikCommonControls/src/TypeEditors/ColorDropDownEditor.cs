/*
 * Edits a color in a drop-down SolidColorPicker rather than ColorEditor's ColorDialog. It accepts
 * System.Drawing and BriveVik colors and returns the same kind of color it was given. EditValue
 * builds the picker through CreateColorPicker, hides the no-color choice when ShowNoColor is
 * false, and sizes the picker for the grid. It takes optional back and fore colors from the
 * context and blocks in DropDownControl until ColorPicked closes it. The two subclasses change
 * only those hooks.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	#region Using directives
	using System;
	using BriveVik.Common.Conversion;
	using BriveVik.Common.Controls.TypeEditors.Attributes;
	using BriveVik.Common.Controls.TypeEditors.Controls;
	using BriveVik.Common.Controls.TypeEditors.Helper;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;
	using Design = System.Windows.Forms.Design;

	#endregion

	[PreferredDisplaySize( 32, 16 )]
	public class ColorDropDownEditor : ColorEditor
		{
		#region Members

		Design.IWindowsFormsEditorService m_edSvc = null;
		#endregion

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle( System.ComponentModel.ITypeDescriptorContext context )
			{
			return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
			}

		protected virtual bool ShowNoColor
			{
			get
				{
				return true;
				}
			}

		protected virtual SolidColorPicker CreateColorPicker() => new SolidColorPicker();

		public override object EditValue( System.ComponentModel.ITypeDescriptorContext context,
			IServiceProvider provider, object value )
			{
			m_edSvc =
				(Design.IWindowsFormsEditorService)provider.GetService(
				typeof( Design.IWindowsFormsEditorService ) );
			if( m_edSvc == null )
				return null;


			SolidColorPicker clrPick = CreateColorPicker();
			if( !ShowNoColor )
				clrPick.HideNoColor();

			// The base width of 100 and the probe height of 50 are scaled by the auto-scale
			// factor. The helper then sets the final width, and the height is whatever the picker
			// prefers at that width.
			var factor = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor( (System.Windows.Forms.ToolStrip)null );

			var size = new System.Drawing.Size();
			size.Width = EditorServiceHelper.GetLabelWidth( m_edSvc, 100.Scale( factor ) );
			size.Height = clrPick.GetPreferredSize( new System.Drawing.Size( size.Width, 50.Scale( factor ) ) ).Height;
			clrPick.Size = size;
			clrPick.ColorPicked += new EventHandler( cp_ColorPicked );

			// A value of any other type leaves the picker at its own starting color.
			if( value is System.Drawing.Color )
				clrPick.Color = ( (System.Drawing.Color)value ).FromGDI();
			else if( value is BriveVik.Drawing.Color )
				clrPick.Color = (BriveVik.Drawing.Color)value;

			//Optional Backcolor
			BriveVik.Drawing.Color backColor = context.BackColor( BriveVik.Drawing.Color.Transparent );
			BriveVik.Drawing.Color foreColor = context.ForeColor( BriveVik.Drawing.Color.Transparent );
			// Transparent serves as "not given", so the context can't set a transparent back or
			// fore color on the picker.
			if( backColor != BriveVik.Drawing.Color.Transparent )
				clrPick.BackColor = backColor.ToGDI();
			if( foreColor != BriveVik.Drawing.Color.Transparent )
				clrPick.ForeColor = foreColor.ToGDI();

			m_edSvc.DropDownControl( clrPick );
			clrPick.ColorPicked -= new EventHandler( cp_ColorPicked );
			// The color is read before Dispose and is returned however the drop-down was closed.
			BriveVik.Drawing.Color picked = clrPick.Color;
			clrPick.Dispose();

			// Only a GDI input gets a GDI color back. Null or other inputs get a BriveVik color.
			if( value is System.Drawing.Color )
				return picked.ToGDI();
			return picked;
			}

		void cp_ColorPicked( object sender, EventArgs e )
			{
			if( m_edSvc == null )
				return;
			m_edSvc.CloseDropDown();
			}
		}

	/// <summary>
	/// Hides the picker's no-color choice.
	/// </summary>
	public class ColorDropDownNoTransparencyEditor : ColorDropDownEditor
		{
		protected override bool ShowNoColor
			{
			get
				{
				//No TransparentColor
				return false;
				}
			}
		}

	/// <summary>
	/// Lets the picker offer transparent as well as solid.
	/// </summary>
	public class ColorAllowTransparencyDropDownEditor : ColorDropDownEditor
		{
		protected override SolidColorPicker CreateColorPicker()
			{
			var ret = new SolidColorPicker();
			ret.AllowedBrushTypes = BriveVik.Common.Graphics.BrushTypes.Solid | BriveVik.Common.Graphics.BrushTypes.Transparent;
			return ret;
			}
		}
	}
