using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Controls.WebBrowser;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Feed
{
	/// <summary>
	/// Shows the news feed page written by <see cref="FeedHelper"/>. Links open in the default
	/// browser; the install link of an update starts the update.
	/// </summary>
	internal class FeedBrowser : HighDpiWebBrowser
	{
		public FeedBrowser()
		{
			this.AllowWebBrowserDrop = false;
			this.IsWebBrowserContextMenuEnabled = false;
			this.WebBrowserShortcutsEnabled = false;
			this.ScriptErrorsSuppressed = true;
		}

		/// <summary>
		/// Shows the feed page of the current UI language.
		/// </summary>
		public void NavigateToFeed()
		{
			string filename = Path.Combine(Application.LocalUserAppDataPath, FeedHelper.Current.FeedFilename);
			if (File.Exists(filename))
				this.Navigate(new Uri(filename));
		}

		protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
		{
			Uri uri = e.Url;
			if (uri != null && !uri.IsFile && uri.Scheme != "about")
			{
				// The feed itself is a local file; everything else leaves the control.
				e.Cancel = true;
				if (!FeedHelper.Current.HandleInstallUpdate(uri))
				{
					try
					{
						Process.Start(uri.ToString());
					}
					catch (Exception ex)
					{
						TraceHelper.TraceAndReportError(ex, true, true);
					}
				}
				return;
			}
			base.OnNavigating(e);
		}
	}
}
