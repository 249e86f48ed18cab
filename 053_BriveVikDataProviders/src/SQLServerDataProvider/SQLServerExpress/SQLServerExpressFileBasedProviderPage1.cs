/*
 * Page for choosing an .mdf database file, built on PageChooseFilename. When the page is
 * initialized or activated, it copies the provider's stored MDF path into the filename, and it
 * writes the filename back to the provider on every change. Validation blocks leaving the page
 * unless the path is on a fixed local drive.
 */
namespace BriveVik.Data.Providers.SQLServerDataProvider.SQLServerExpress
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.IO;
	using Common;

	public class SQLServerExpressFileBasedProviderPage1 : PageChooseFilename
	{
		public SQLServerExpressFileBasedProviderPage1()
		{
			InitializeComponent();

			CaptionXamlImageDefinition = Properties.Resources.SQLDB;

			FileFilter        = "MDF-Dateien (*.mdf)|*.mdf";
			DefaultExtension  = ".mdf";
			MruSubKey         = "MRU_MDF";

			ValidatingPage    += SQLServerExpressFileBasedProviderPage1_ValidatingPage;
		}


		protected override bool CheckRetrieveData
		{
			get
			{
				return false;
			}
		}


		private void AccessDataProviderPage1_PageActivating(object sender, EventArgs e)
		{
			var provider = (SQLServerExpressFileBasedProvider) Provider;

			if (!string.IsNullOrEmpty(provider.MDFFileName))
			{
				FileName = provider.MDFFileName;
			}
		}


		private void AccessDataProviderPage1_Changed(object sender, EventArgs e)
		{
			var provider = (SQLServerExpressFileBasedProvider) Provider;

			provider.MDFFileName = FileName;
		}


		/// <summary>
		/// Returns false for UNC paths, for roots not ending in ":\", and for any exception (for
		/// example, a relative path makes the Uri constructor throw). For "C:\db\x.mdf" the root
		/// "C:\" is cut to "C", and only DriveType.Fixed passes.
		/// </summary>
		private static Boolean IsLocalFile(String s)
		{
			try
			{
				var uri = new Uri(s);

				if (uri.IsUnc)
				{
					return false;
				}

				var root = Path.GetPathRoot(s);

				if (!root.EndsWith(@":\"))
				{
					return false;
				}

				root = root.Substring(0, 1);

				var drive     = new DriveInfo(root);
				var driveType = drive.DriveType;

				return (driveType == DriveType.Fixed);
			}
			catch
			{
				return false;
			}
		}


		private void SQLServerExpressFileBasedProviderPage1_ValidatingPage(Object sender, CancelEventArgs e)
		{
			// Setting Cancel keeps the user on this page and shows the error.
			e.Cancel = !IsLocalFile(FileName);

			if (e.Cancel)
			{
				MessageBox.Show(this, @"Die Datei """ + FileName + "\" kann nicht verwendet werden.\r\nMDF-Dateien müssen sich auf einem lokalen Festplattenlaufwerk befinden.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// An empty provider path leaves the current FileName untouched.
		/// </summary>
		protected override void InitProvider()
		{
			var provider = (SQLServerExpressFileBasedProvider) Provider;

			if (!string.IsNullOrEmpty(provider.MDFFileName))
			{
				FileName = provider.MDFFileName;
			}
		}


		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(SQLServerExpressFileBasedProviderPage1));

			SuspendLayout();

			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			Name                               = "SQLServerExpressFileBasedProviderPage1";
			PageActivating                     += AccessDataProviderPage1_PageActivating;
			Changed                            += AccessDataProviderPage1_Changed;

			ResumeLayout(false);
			PerformLayout();
		}
	}
}
