/*
 * Modal property-grid editor that shows the proxy login dialog and, on OK, builds its display text
 * from the proxy user name stored in the registry. Cancelling keeps the old value.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using BriveVik.Common;
using BriveVik.Common.Controls.ProxyAuthentication;
using BriveVik.Common.Registry;
using System.ComponentModel;

namespace BriveVik.Easymap.GlobalSettingsClasses
{
	public class ProxyAuthenticationEditor:UITypeEditor
	{
		public ProxyAuthenticationEditor()
		{
		}

		#region UITypeEditor Members

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null)
			{
				// Returns null rather than the incoming value when there is no editor service.
				return null;
			}
			using (frmProxyLogin form = new frmProxyLogin())
			
			if (form.ShowDialog(editorService as IWin32Window) == DialogResult.OK)
			{
				// The name is read from the registry after the dialog closes, not from the form.
				// For example, "proxy1" gives "Username: proxy1", and a missing or empty name
				// gives an empty string.
				string userName = Registry.Default.ReadValue("Settings", "ProxyUsername", null);
					
				if (!string.IsNullOrEmpty(userName)) 
					return string.Format("Username: {0}", userName);
				else
					return String.Empty;
			}
			else
			{
				return value;
			}
		}
		
		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			// No preview box is drawn next to the value in the grid.
			return false;
		}

		#endregion
	}
}
