/*
 * Edits a BriveVik color with the standard Windows Forms ColorDialog. The dialog is seeded from
 * the current value, and ColorDialogRecentColorManager is called to prepare it before it opens and
 * to save from it after it closes.
 */
namespace BriveVik.Common.Controls.TypeEditors
	{
	#region Using directives
	using BriveVik.Common.Conversion;
	using BriveVik.Common.Controls.TypeEditors.Attributes;
	using BriveVik.Common.Controls.TypeEditors.Helper;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Winforms;

	#endregion

	using System.Windows.Forms.Design;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Drawing;
	using System;

	[PreferredDisplaySize( 32, 16 )]
	public class ColorEditor : UITypeEditor
		{
		public ColorEditor()
			{
			}

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
			{
			return UITypeEditorEditStyle.Modal;
			}

		public override object EditValue( ITypeDescriptorContext context,
			IServiceProvider provider, object value )
			{
			var edSvc =
				(IWindowsFormsEditorService)provider.GetService(
				typeof( IWindowsFormsEditorService ) );
			if( edSvc == null )
				return null;
			var be = new ColorDialog();
			if( value is BriveVik.Drawing.Color )
				{
				be.Color = ( (BriveVik.Drawing.Color)value ).ToGDI();
				}

			ColorDialogRecentColorManager.InitDialog( be );

			// The editor service is passed as the dialog's owner through an as-cast.
			var result = be.ShowDialog( edSvc as System.Windows.Forms.IWin32Window );

			// Saving happens whether the dialog was accepted or cancelled.
			ColorDialogRecentColorManager.SaveDialog( be );

			// On OK a System.Drawing.Color is returned, not a BriveVik color. On cancel the
			// original value comes back unchanged.
			if( result == DialogResult.OK )
				return be.Color;
			return value;
			}

		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
			{
			return true;
			}
		}
	}
