/*
 * User control that shows a web chat page in a WebView2 browser and exposes a ScriptObject to it.
 * Setup is deferred to the first paint: Initialize checks the service, chat and license switches,
 * creates the browser environment, registers the host object and navigates to the configured chat
 * address. The navigation handlers keep the browser on pages under that address, hand other links
 * to the system shell, and show an error label when initialization, the main document's response
 * or a navigation fails. The hosting ChatControlUI sets ServiceProvider, through which GetService
 * and the script object reach the document.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Easymap.App;
using CYRINO.Easymap.Chat.ControlUI;
using CYRINO.Easymap.Chat.Script;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Webbrowser;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Easymap;
using BriveVik.Easymap.App.Doc;
using Microsoft.Web.WebView2.Core;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Color = System.Drawing.Color;

namespace CYRINO.Easymap.Chat.Controls
{
	public partial class ChatWindow : LTComponentUserControl, IServiceProvider, IServiceProviderSite, IIconProvider
	{
		/// <summary>
		/// Set at the start of Initialize, before any await, so later paints cannot start a second
		/// setup; it stays set even when a check fails, so the instance never retries.
		/// </summary>
		bool _Initialized;
		/// <summary>
		/// Read once per instance; decides whether context menus, dev tools and browser accelerator
		/// keys are enabled.
		/// </summary>
		readonly bool DebugFeatures = BriveVik.Common.GlobalConfig.DebugFeatures;
		/// <summary>
		/// Prefix every allowed URI must start with; null until Initialize sets it from settings.
		/// </summary>
		string? _CurrentNavigationUrl;
		/// <summary>
		/// Reset when a navigation starts and set by a main-document status of 400 or more or by a
		/// failed navigation; decides whether NavigationCompleted hides the error label.
		/// </summary>
		bool _WebViewFailed;
		string? _WebView2CachePath;
		IServiceProvider? _ServiceProvider;
        
        public ChatWindow()
		{
			InitializeComponent();
			// Set during construction because the WebView2CachePath getter throws while the path
			// is blank, and EnsureWebView2Async reads it.
			InitializeWebView2CachePath("chat");

		}
		
		private void ChatWindow_Load(object sender, EventArgs e)
		{
			menuStrip1.Visible = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// After the first call Initialize returns at its guard, so later paints cost only a
			// flag check.
			Initialize();
		}
		
		private async void Initialize()
		{
			if (IsDisposed || DesignMode || _Initialized)
			{
				return;
			}

			_Initialized = true;
			try
			{
				if (!GlobalSettings.ServicesEnabledSwitch.Value)
				{
					this.lblInitializationMessage.Text = Properties.Resources.ServicesDisabled;
					return;
				}

				if (!GlobalSettings.ChatEnabledSwitch.Value)
				{
					this.lblInitializationMessage.Text = Properties.Resources.ChatDisabled;
					return;
				}

                // Missing license info counts as not Pro.
                var pro = EMApplication.Current.GetLicenseInfo(null)?.IsPro ?? false;
                if (!pro)
				{
					this.lblInitializationMessage.Text = Properties.Resources.EMProRequired;
					return;
				}

                // Both awaits inside EnsureWebView2Async resume on the captured context, so the code
                // below continues on the UI thread.
                await EnsureWebView2Async();
                _CurrentNavigationUrl = Properties.Settings.Default.ChatWindowUrl;
                // Registered before Navigate so the object exists when the page loads; WebView2
                // exposes it to script as chrome.webview.hostObjects.easymap.
                webView.CoreWebView2.AddHostObjectToScript("easymap", new ScriptObject(this));
				webView.CoreWebView2.Navigate(_CurrentNavigationUrl);

				lblInitializationMessage.Visible = false;
			}
			catch (Exception ex)
			{
				// Also catches the getter exception for a blank cache path thrown inside
				// EnsureWebView2Async.
				TraceHelper.TraceAndReportError("ChatWindow Initialize failed", ex, silent: true);
				lblInitializationMessage.Text = Properties.Resources.Err;
				lblInitializationMessage.Visible = true;
			}
		}

		private void webView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			if (e.IsSuccess)
			{
				// All three follow DebugFeatures, so without debug features the page gets no
				// browser context menu, dev tools or browser shortcuts.
				webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = DebugFeatures;
				webView.CoreWebView2.Settings.AreDevToolsEnabled = DebugFeatures;
				webView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = DebugFeatures;
				webView.CoreWebView2.NewWindowRequested += webView_CoreWebView2_NewWindowRequested;
				webView.CoreWebView2.WebResourceResponseReceived += WebView_WebResourceResponseReceived;
			}
			else
			{
				lblInitializationMessage.Text = Properties.Resources.Err;
				lblInitializationMessage.Visible = true;
				TraceHelper.TraceAndReportError("ChatWindow WebView2 initialization failed", e.InitializationException, silent: true);
			}
		}
		

		private void WebView_WebResourceResponseReceived(object? sender, CoreWebView2WebResourceResponseReceivedEventArgs e)
		{
			// Only the response for the current top-level document is checked; failures of
			// scripts, images or other subresources are ignored.
			if (string.Equals(e.Request.Uri, webView.CoreWebView2.Source, StringComparison.OrdinalIgnoreCase))
			{
				// The main document is sent.
				int statusCode = e.Response.StatusCode;
				// Any status from 400 up, e.g. 404 or 503, counts as a failure.
				if (statusCode >= 400)
				{
					_WebViewFailed = true;
					lblInitializationMessage.Text = Properties.Resources.Err;
					lblInitializationMessage.Visible = true;

					TraceHelper.TraceAndReportError($"ChatWindow failed to load {e.Request.Uri} with status code {statusCode}");
				}
			}
		}

		private void webView_NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
		{
			_WebViewFailed = false;
            // Case-insensitive prefix test: with a configured address ending in a slash, every
            // page below it stays in the view, while anything else is cancelled and offered to the
            // shell.
            if (!e.Uri.StartsWith(_CurrentNavigationUrl!, StringComparison.OrdinalIgnoreCase))
            {
				// Blocked
				e.Cancel = true;
                OpenExternalLink(e.Uri);
			}
		}

		private static void OpenExternalLink(string uri)
		{
			// Only absolute http, https and mailto targets are opened, with their default handler
			// through the shell; relative strings and other schemes are dropped without notice.
			if (Uri.TryCreate(uri, UriKind.Absolute, out var target) &&
				(string.Equals(target.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) ||
				 string.Equals(target.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase) ||
				 string.Equals(target.Scheme, Uri.UriSchemeMailto, StringComparison.OrdinalIgnoreCase)))
			{
				Process.Start(new ProcessStartInfo(target.AbsoluteUri) { UseShellExecute = true });
			}
		}

		private void webView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
		{
			// OperationCanceled is excluded because cancelling a navigation in
			// webView_NavigationStarting ends it that way, which is not a page failure.
			if (!e.IsSuccess && e.WebErrorStatus != CoreWebView2WebErrorStatus.OperationCanceled)
			{
				_WebViewFailed = true;
                lblInitializationMessage.Text = Properties.Resources.Err;
				lblInitializationMessage.Visible = true;
				TraceHelper.TraceAndReportError($"ChatWindow Navigation to {webView.Source} failed with error code {e.WebErrorStatus}");
			}

			// A failure flagged by the response handler earlier in the same navigation keeps the
			// label visible.
			if (!_WebViewFailed)
			{
				lblInitializationMessage.Visible = false;
			}
		}

		private void webView_CoreWebView2_NewWindowRequested(object? sender, CoreWebView2NewWindowRequestedEventArgs e)
		{
			// Same prefix rule as for navigation; allowed targets are left to WebView2's default
			// handling, others are marked handled so no new window opens.
			if (!e.Uri.StartsWith(_CurrentNavigationUrl!, StringComparison.OrdinalIgnoreCase))
			{
				e.Handled = true;
                OpenExternalLink(e.Uri);
			}
		}

		async Task EnsureWebView2Async()
		{
			// OffscreenRendering reicht nicht aus, wir brauchen einen echten Designmodus, ohne dass die Anwendung startet
			if (IsDisposed || DesignMode)
			{
				return;
			}

			// Browser UI language follows the current UI culture; single sign-on with the OS
			// account is off.
			var options = new CoreWebView2EnvironmentOptions(additionalBrowserArguments: null, language: null,
				targetCompatibleBrowserVersion: null, allowSingleSignOnUsingOSPrimaryAccount: false)
			{
				Language = CultureInfo.CurrentUICulture.Name
			};

			var userDataFolder = WebView2CachePath;
			// The environment is created first so the user data folder and options apply to the
			// browser core created next.
			var webView2Environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder, options);
			await webView.EnsureCoreWebView2Async(webView2Environment);
		}

		protected virtual string? CreateWebView2CachePath()
		{
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEBVIEW2_USER_DATA_FOLDER")))
            {
                // The environment was exported from the process that started easymap,
                // so skip initialization of the user data folder 
                // because it was initialized in the calling process.
                // Setting a custom user data folder would cause the webview creation to fail 
                // with a COM error: "Cannot create object with specific user data directory 
                // when there is existing code globally creating the WebView2 Environment 
                // with a different user data directory. (Exception from HRESULT: 0x8007139F)".
                return null;
            }
            
			var appName = Assembly.GetEntryAssembly()!.GetName().Name;
			var prodName = Application.ProductName;
            var fallbackName = appName;

            if (!string.IsNullOrEmpty(prodName))
            {
                fallbackName = prodName;
            }
            
			// Example: with an empty product name and an entry assembly named App, the result is
			// App.webView inside the user's temp folder.
			return Path.Combine(Path.GetTempPath(), $"{fallbackName}.webView");
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string WebView2CachePath
		{
			get
			{
				// Empty or whitespace counts as not set, so "" throws just like null.
				if (!string.IsNullOrWhiteSpace(_WebView2CachePath))
				{
					return _WebView2CachePath;
				}

				throw new InvalidOperationException($"{nameof(WebView2CachePath)} is not initialized");
			}
			set { _WebView2CachePath = value; }
		}

		public void InitializeWebView2CachePath(string instanceName)
		{
			WebView2CachePath = WebbrowserControl.CreateWebView2CachePath(instanceName);
		}

		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				// Keeps the browser's background matching the control so no differing color shows
				// before the page paints.
				webView.DefaultBackgroundColor = value;
			}
		}


		/// <summary>
		/// Wenn der übergeordnete Control diese Anforderung am spezifischsten verarbeiten soll,
		/// dann kann der übergeordnete Control den Field SiteServices verwenden.
		/// Im Design-Time ist das EasymapDocument nicht verfügbar, dann kann man den SiteServices auch extern befüllen.
		/// </summary>
		public IServiceProvider? ServiceProvider
		{
			get { return _ServiceProvider; }
			set { _ServiceProvider = value; }
		}

		public object? GetService(Type serviceType)
		{
			// ChatControlUI sets itself as ServiceProvider, so its services take precedence over
			// the base lookup.
			object? service = ServiceProvider?.GetService(serviceType);

			if (service != null)
				return service;

			//häufig für ISite / IContainer wichtig
			return base.GetService(serviceType);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}


		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
		{
			// Cached bitmap rendered at the requested size on the requested back color.
			var icon = XamlImageCache.Instance.GetBitmap("Chat", BriveVik.Common.Resources.Chat, args.Size, args.BackColor);

			return icon;
		}

		public void ReloadPage()
		{
			// Does nothing after disposal or while the browser core is not created yet, e.g. when
			// Initialize stopped at a disabled switch.
			if (IsDisposed)
			{
				return;
			}

			if (webView?.CoreWebView2 != null)
			{
				webView.CoreWebView2.Reload();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);

			// Cleared after base disposal so the window no longer forwards service lookups.
			ServiceProvider = null;
		}
	}
}
