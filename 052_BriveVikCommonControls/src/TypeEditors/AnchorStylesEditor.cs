/*
 * Edits an anchor-style value in a drop-down. EditValue loads an AnchorStylesPicker with the
 * current value, shows it through the editor service, and returns the picker's value only if
 * StyleSelected fired before the drop-down closed. The handler clears _Cancelled and closes the
 * drop-down, so any other way of closing keeps the starting value.
 */
#region Using directives


#endregion

using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System;
using AnchorStyles = BriveVik.Drawing.AnchorStyles;

namespace BriveVik.Common.Controls.TypeEditors
	{
	public class AnchorStylesEditor : UITypeEditor
		{
		#region Members

		IWindowsFormsEditorService m_edSvc = null;
		#endregion

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
			{
			return UITypeEditorEditStyle.DropDown;
			}

		protected virtual bool ShowNoColor
			{
			get
				{
				return true;
				}
			}
		public override object EditValue( ITypeDescriptorContext context,
			IServiceProvider provider, object value )
			{
			m_edSvc =
				(IWindowsFormsEditorService)provider.GetService(
				typeof( IWindowsFormsEditorService ) );
			if( m_edSvc == null )
				return null;

			var asp = new Controls.AnchorStylesPicker();

			// Null or any value that is not a BriveVik AnchorStyles starts the picker at Left, and
			// Left is then also what a cancel returns.
			if( !( value is AnchorStyles ) )
				value = AnchorStyles.Left;

			asp.Value = (AnchorStyles)value;
			asp.StyleSelected += new EventHandler( asp_StyleSelected );

			// The flag lives on the editor instance, so it is reset before every edit.
			_Cancelled = true;

			m_edSvc.DropDownControl( asp );

			asp.StyleSelected -= new EventHandler( asp_StyleSelected );
			if( !_Cancelled )
				return asp.Value;
			return value;
			}
		bool _Cancelled = true;
		void asp_StyleSelected( object sender, EventArgs e )
			{
			if( m_edSvc == null )
				return;
			_Cancelled = false;
			m_edSvc.CloseDropDown();
			}

		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
			{
			return false;
			}
		}
	}
