namespace BriveVik.Common.Controls.TypeEditors
	{
	#region Using directives
	using BriveVik.Common.Conversion;
	using BriveVik.Common.TypeConverter;
	using System.Collections.Generic;
	using System.Linq;

	#endregion

	using System.Windows.Forms.Design;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System;

	/// <summary>
	/// Flags drop-down listing the converter's standard values as check boxes; zero is skipped,
	/// since it has no bits to check.
	/// </summary>
	public class FlagsKlartextEditor : UITypeEditor
		{
		public FlagsKlartextEditor( FlagsKlartextTypeConverter converter )
			{
			if( converter == null )
				throw new ArgumentNullException();
			m_converter = converter;
			}

		FlagsKlartextTypeConverter m_converter;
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
			var clb = new CheckedListBox();

			// Checked here instead of in the constructor, so a converter without standard values
			// fails only on edit.
			if( !m_converter.GetStandardValuesSupported() )
				throw new InvalidOperationException( "Der FlagsKlartextTypeConverter unterstützt keine Standardwerte" );
			var sa = m_converter.GetStandardValues().Cast<int>().ToArray();
			var iaf = new List<int>();
			foreach( int i in sa )
				{
				if( i == 0 )
					continue;
				string s = m_converter.ConvertToString( i );
				var item = clb.Items.Add( s );
				// The value must be a boxed int; any other type throws on these casts.
				if( i == (int)value )
					clb.SelectedIndex = item;
				// An item is checked when all of its bits are set in the value, so a combined item
				// counts as checked only if it is fully set.
				if( ( i & (int)value ) == i )
					clb.SetItemChecked( item, true );
				// Kept parallel to clb.Items so the result can be rebuilt by index.
				iaf.Add( i );
				}
			// setup event handler
			clb.ItemCheck += new ItemCheckEventHandler( Clb_ItemCheck );

			clb.CheckOnClick = true;

			// The ItemCheck handler closes the drop-down on the first check change.
			edSvc.DropDownControl( clb );

			//Ermitteln des ausgewählten Wertes
			int iKnick = 0;
			int iCleared = 0;
			// The result is the OR of all checked items, less the bits of items that were fully
			// set and are now unchecked; no checks gives 0.
			for( int i = 0; i < clb.Items.Count; i++ )
				if( clb.GetItemChecked( i ) )
					iKnick |= iaf[ i ];
				else if( ( iaf[ i ] & (int)value ) == iaf[ i ] )
					iCleared |= iaf[ i ];
			return iKnick & ~iCleared;
			}
		private int m_nIgnoreItemCheck = 0;
		void Clb_ItemCheck( object sender, ItemCheckEventArgs e )
			{
			if( edSvc == null )
				return;
			// While the counter is above zero, check changes leave the drop-down open.
			if( m_nIgnoreItemCheck > 0 )
				return;
			edSvc.CloseDropDown();
			}
		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
			{
			return false;
			}
		}
	}
