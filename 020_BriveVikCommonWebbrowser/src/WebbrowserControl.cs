using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace BriveVik.Common.Webbrowser
{
	/// <summary>
	/// Browser control on WebView2. The page reaches ObjectForScripting as window.chrome.webview.hostObjects.external.
	/// A navigation requested before WebView2 is ready is made once it is; where no WebView2 runtime is
	/// installed the control stays blank.
	/// </summary>
	public class WebbrowserControl : UserControl
	{
		private readonly WebView2 m_WebView;
		private string m_WebView2CachePath;
		private object m_ObjectForScripting;
		private Uri m_PendingSource;
		private Task m_Initialization;
		private bool m_UseContextMenu = true;

		public WebbrowserControl()
		{
			m_WebView = new WebView2();
			m_WebView.Dock = DockStyle.Fill;
			m_WebView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
			Controls.Add(m_WebView);
		}

		/// <summary>
		/// Shows the browser's own context menu.
		/// </summary>
		public bool UseContextMenu
		{
			get { return m_UseContextMenu; }
			set
			{
				m_UseContextMenu = value;
				if (m_WebView.CoreWebView2 != null)
				{
					m_WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = value;
				}
			}
		}

		/// <summary>
		/// Same as <see cref="UseContextMenu"/> (name of the WinForms WebBrowser).
		/// </summary>
		public bool IsWebBrowserContextMenuEnabled
		{
			get { return UseContextMenu; }
			set { UseContextMenu = value; }
		}

		/// <summary>
		/// Object the page script calls; set it before <see cref="Navigate(string)"/>.
		/// </summary>
		public object ObjectForScripting
		{
			get { return m_ObjectForScripting; }
			set
			{
				m_ObjectForScripting = value;
				if (m_WebView.CoreWebView2 != null)
				{
					AddObjectForScripting();
				}
			}
		}

		public string WebView2CachePath
		{
			get { return m_WebView2CachePath; }
			set { m_WebView2CachePath = value; }
		}

		/// <summary>
		/// The user data folder of WebView2 for one kind of browser window, below the local application data.
		/// </summary>
		public static string CreateWebView2CachePath(string instanceName)
		{
			string product = string.IsNullOrEmpty(Application.ProductName) ? "EasyMap" : Application.ProductName;
			string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), product, "WebView2");
			return string.IsNullOrEmpty(instanceName) ? root : Path.Combine(root, instanceName);
		}

		public void InitializeWebView2CachePath()
		{
			InitializeWebView2CachePath(FindForm()?.GetType().Name ?? GetType().Name);
		}

		public void InitializeWebView2CachePath(string instanceName)
		{
			WebView2CachePath = CreateWebView2CachePath(instanceName);
		}

		/// <summary>
		/// The page shown; setting it navigates there (as the WinForms WebBrowser's Url).
		/// </summary>
		public Uri Url
		{
			get { return m_WebView.Source ?? m_PendingSource; }
			set { Navigate(value); }
		}

		/// <summary>
		/// Raised when the page asks for a new window; Cancel keeps WebView2 from opening one.
		/// </summary>
		public event EventHandler<NewWindowEventArgs> NewWindow;

		public class NewWindowEventArgs : System.ComponentModel.CancelEventArgs
		{
			public NewWindowEventArgs(string uri)
			{
				Uri = uri;
			}

			public string Uri { get; }
		}

		public void Navigate(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}
			Navigate(new Uri(url, UriKind.RelativeOrAbsolute));
		}

		public void Navigate(Uri url)
		{
			if (url == null)
			{
				return;
			}
			if (m_WebView.CoreWebView2 != null)
			{
				m_WebView.Source = url;
				return;
			}
			m_PendingSource = url;
			EnsureInitialized();
		}

		/// <summary>
		/// Calls a script function of the page without arguments and returns its result as JSON
		/// ("null" when it returns nothing; null when no page is loaded).
		/// </summary>
		public async Task<string> InvokeScriptFunctionAsync(string functionName)
		{
			if (m_WebView.CoreWebView2 == null)
			{
				return null;
			}
			return await m_WebView.CoreWebView2.ExecuteScriptAsync(functionName + "()");
		}

		private void EnsureInitialized()
		{
			if (m_Initialization != null || IsDisposed)
			{
				return;
			}
			try
			{
				m_Initialization = InitializeAsync();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceWarning("WebbrowserControl: WebView2 not available: " + ex.Message);
			}
		}

		private async Task InitializeAsync()
		{
			try
			{
				var environment = await CoreWebView2Environment.CreateAsync(null, m_WebView2CachePath);
				await m_WebView.EnsureCoreWebView2Async(environment);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceWarning("WebbrowserControl: WebView2 not available: " + ex.Message);
			}
		}

		private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			if (!e.IsSuccess)
			{
				return;
			}
			m_WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = m_UseContextMenu;
			m_WebView.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
			AddObjectForScripting();
			if (m_PendingSource != null)
			{
				m_WebView.Source = m_PendingSource;
				m_PendingSource = null;
			}
		}

		private void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
		{
			var handler = NewWindow;
			if (handler == null)
			{
				return;
			}
			var args = new NewWindowEventArgs(e.Uri);
			handler(this, args);
			e.Handled = args.Cancel;
		}

		private void AddObjectForScripting()
		{
			m_WebView.CoreWebView2.RemoveHostObjectFromScript("external");
			if (m_ObjectForScripting != null)
			{
				m_WebView.CoreWebView2.AddHostObjectToScript("external", m_ObjectForScripting);
			}
		}
	}
}
