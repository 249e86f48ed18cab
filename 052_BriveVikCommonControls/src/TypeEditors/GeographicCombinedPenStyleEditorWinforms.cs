using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// geographic combined pen style editor for winforms
	/// </summary>
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.GeographicCombinedPenStyleEditor))]
	public class GeographicCombinedPenStyleEditorWinforms : BriveVik.Common.TypeEditors.GeographicCombinedPenStyleEditor
	{
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// constructor
		/// </summary>
		public GeographicCombinedPenStyleEditorWinforms()
			: base()
		{ }

		/// <summary>
		/// gets the edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// edits a value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Have to do this, but this service isn't important in this solution, 
			// so don't throw an exception if the service cannot be returned
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return null;
			}

			// Without a property owner the allowed styles cannot be determined, so null is
			// returned.
			if (context == null || context.Instance == null || context?.PropertyDescriptor == null)
				return null;

			object owner = context.GetPropertyOwner();
			IGeographicCombinedPenStyleProvider styleProvider = owner as IGeographicCombinedPenStyleProvider;

			GeographicCombinedPenStyleList geographicCombinedPenStyleBox = new GeographicCombinedPenStyleList();
			if (styleProvider != null)
			{
				// The loop runs backwards so that RemoveAt does not shift items that have not been
				// checked yet.
				for (int i = geographicCombinedPenStyleBox.Items.Count - 1; i >= 0; i--)
				{
					if (!styleProvider.IsStyleSupported((BriveVik.Common.Graphics.GeographicCombinedPenStyle)geographicCombinedPenStyleBox.Items[i]))
						geographicCombinedPenStyleBox.Items.RemoveAt(i);
				}
			}
			// The direct cast throws if value is null or of another type.
			geographicCombinedPenStyleBox.SelectedItem = (BriveVik.Common.Graphics.GeographicCombinedPenStyle)value;
			// use an event to determine when the value is picked from Windows Forms Control
			geographicCombinedPenStyleBox.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
			edSvc.DropDownControl(geographicCombinedPenStyleBox);

			object selectedStyle = geographicCombinedPenStyleBox.SelectedItem;
			geographicCombinedPenStyleBox.Dispose();
			return selectedStyle;
		}

		/// <summary>
		/// event handler for selected index changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lcc_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (edSvc == null)
				return;

			// Any change of selection closes the drop-down at once.
			edSvc.CloseDropDown();
		}
	}
}
