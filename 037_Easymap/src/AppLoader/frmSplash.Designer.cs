using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using BriveVik.WinApi;
using Microsoft.Win32;
using Easymap.AppLoader.Properties;
using XamlImage = BriveVik.Common.Graphics.XamlImage;

namespace Easymap.AppLoader
{
	internal class frmSplash : SpecialForms.TransparentSplashForm
	{
		private IContainer components;
		public bool hasErrors;
		private Timer timer2;

		public frmSplash()
		{
			InitializeComponent();
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmSplash));
			timer2 = new Timer(components);
			SuspendLayout();

			timer2.Interval = 5000;
			timer2.Tick += timer2_Tick;

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(440, 250);
			FormBorderStyle = FormBorderStyle.None;
			Icon = Properties.Resources.app;
			Name = "frmSplash";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Shown += frmSplash_Shown;
			ResumeLayout(false);
		}

		public static string ExecutablePath => Assembly.GetEntryAssembly()?.Location;

		protected override void OnLoad(EventArgs e)
		{
			BackgroundImageLayout = ImageLayout.Center;

			Screen screen = Screen.FromControl(this);

			Size dpiSize = Win32.GetDpiForWindow(this.Handle, false);
			if (dpiSize.IsEmpty) dpiSize = new Size(96, 96);

			int width = (int)(4.370078805789479 * dpiSize.Width);
			int height = (int)(2.480314997880515 * dpiSize.Height);

			Rectangle workingArea = screen.WorkingArea;
			SetBounds(workingArea.Left + (workingArea.Width - width) / 2, workingArea.Top + (workingArea.Height - height) / 2, width, height, BoundsSpecified.All);

			int edition = 1;
			try
			{
				using (RegistryKey key =
					Registry.CurrentUser.OpenSubKey(
						$"Software\\{Application.CompanyName}\\{Application.ProductName}\\{Application.ProductVersion}"))
				{
					if (key != null) 
						edition = (int)key.GetValue("Edition", -1);
				}
			}
			catch
			{
				// old version or not admin
			}

			bool isPro = false;
			try
			{
				using (RegistryKey key = Application.UserAppDataRegistry)
				{
					var pro = (int) (key?.GetValue("Pro", 0) ?? 0);
					isPro = pro == 1;
				}
			}
			catch
			{
				// old version or not admin
			}

			string executablePath = ExecutablePath;
            string legalCopyright = "© by Northwind Geodata";
            try
            {
	            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(executablePath);
				legalCopyright = versionInfo.LegalCopyright;
            }
            catch { }
			string version = "";
			
			bool isDropShadowEnabled = SystemInformation.IsDropShadowEnabled;
			
			string sEdition = (edition == 1) ? Resources.txtDistrictmanager : (edition == -1) ? "" : Resources.txtBasic;
			if (isPro)
				sEdition = Resources.txtPro;

            StringBuilder splashXaml = new StringBuilder(Resources.xamlSplash);
            splashXaml.Replace("[Edition]", sEdition);
            splashXaml.Replace("[Version]", version);
            splashXaml.Replace("[Copyright]", legalCopyright);

            WinformsFactory winformsFactory = new WinformsFactory();

            XamlImage image = new XamlImage(splashXaml.ToString());
            SizeF dpi = this.GetDpi();
            BriveVik.Drawing.IBitmap bitmap = image.GetBitmap(new BriveVik.Drawing.Size(this.Width, this.Height), dpi.FromGDI(), false);

            BackgroundImage = bitmap.ToGDI();
            base.OnLoad(e);
		}

		// Load preload assemblies
		private void frmSplash_Shown(object sender, EventArgs e)
		{
			string assembly = null;
			try
			{
				var preloadAssemblies = (System.Collections.Specialized.NameValueCollection) ConfigurationSettings.GetConfig("preloadAssembly");
				if (preloadAssemblies != null)
				{
					for (int i = 0; i <= preloadAssemblies.Count - 1; i++)
					{
						assembly = preloadAssemblies[i];
						Assembly dll = null;
						dll = Assembly.Load(assembly);
					}
				}
			}
			catch (Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex, Properties.Resources.FehlerBeimLadenDerDll + " " + assembly, true);
				hasErrors = true;
			}

			timer2.Start();
		}

		private void timer2_Tick(object sender, EventArgs e)
		{
			timer2.Stop();
			Hide();
		}
	}
}
