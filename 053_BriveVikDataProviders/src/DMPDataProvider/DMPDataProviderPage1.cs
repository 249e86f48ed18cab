/*
 * Provides the first wizard page for the DMP provider: it reuses the XML provider's file-chooser
 * page and sets the DMP filter, default extension and captions, plus a recently-used list key
 * taken from that extension.
 */
using BriveVik.Data.Providers.Properties;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Data.Providers.XMLDataProvider;

namespace BriveVik.Data.Providers.DMPDataProvider
{
	public class DMPDataProviderPage1 : XMLDataProviderPage1
	{
		public DMPDataProviderPage1()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();
			this.FileFilter = Resources.DMPDataProviderFilter;
			this.DefaultExtension = Resources.DMPDataProviderDefaultExtension;
			this.MruSubKey = MRUList.GetMRUSubkeyForExtension(this.DefaultExtension);
			this.Caption = Resources.ChooseDMP;
			this.Description = Resources.ChooseDMPDescription;
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DMPDataProviderPage1));
			this.SuspendLayout();
			// 
			// DMPDataProviderPage1
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DMPDataProviderPage1";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
