/*
 * Edits a brush in a drop-down rather than BrushEditor's modal form, limiting the BrushPicker to
 * the types GetAllowedBrushTypes returns. EditValue sizes the picker, loads a clone of the current
 * brush, and blocks in DropDownControl until ColorPicked closes the drop-down. It then returns
 * whatever brush the picker holds. The editor service is kept in a field so the handler can close
 * the drop-down.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	#region Using directives
	using System;
	using BriveVik.Common.Controls.TypeEditors.Attributes;
	using BriveVik.Common.Controls.TypeEditors.Controls;
	using BriveVik.Common.Controls.TypeEditors.Forms;
	using BriveVik.Common.Controls.TypeEditors.Helper;
	using BriveVik.Common.Graphics;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;
	using Design = System.Windows.Forms.Design;

	#endregion

	[PreferredDisplaySize( 32, 16 )]
	public class BrushDropDownEditor : BrushEditor
		{
		#region Members

		Design.IWindowsFormsEditorService m_edSvc = null;
		#endregion

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle( System.ComponentModel.ITypeDescriptorContext context )
			{
			return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
			}

		public override object EditValue( System.ComponentModel.ITypeDescriptorContext context,
			IServiceProvider provider, object value )
			{
			m_edSvc =
				(Design.IWindowsFormsEditorService)provider.GetService(
				typeof( Design.IWindowsFormsEditorService ) );
			if( m_edSvc == null )
				return null;


			var clrPick = new BrushPicker();
			clrPick.AllowedBrushTypes = GetAllowedBrushTypes();

			var size = new System.Drawing.Size();
			// The probe size has width 0, because size is still empty, and height 50. The helper
			// derives the final width from the preferred width.
			var dialogSize = clrPick.GetPreferredSize( new System.Drawing.Size( size.Width, 50 ) );
			size.Width = EditorServiceHelper.GetLabelWidth( m_edSvc, dialogSize.Width );
			size.Height = dialogSize.Height;
			clrPick.Size = size;
			clrPick.ColorPicked += new EventHandler( cp_ColorPicked );

			// A clone is handed over so the picker works on its own brush object; GDI brushes are
			// converted to BriveVik brushes.
			if( value is Brush )
				clrPick.Brush = (Brush)( (Brush)value ).Clone();
			else if( value is System.Drawing.Brush )
				clrPick.Brush = ( (System.Drawing.Brush)value ).FromGDI();


			m_edSvc.DropDownControl( clrPick );


			// There is no cancel path: the picker's brush is returned however the drop-down
			// closed, and it is read before the picker is disposed.
			var result = clrPick.Brush;
			clrPick.ColorPicked -= new EventHandler( cp_ColorPicked );
			clrPick.Dispose();
			return result;
			}

		void cp_ColorPicked( object sender, EventArgs e )
			{
			if( m_edSvc == null )
				return;
			m_edSvc.CloseDropDown();
			}

		}
	}
