namespace CYRINO.Easymap.Chat.Controls
{
	partial class ChatWindow
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChatWindow));
			this.menuStrip1 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
			this.webView = new Microsoft.Web.WebView2.WinForms.WebView2();
			this.lblInitializationMessage = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.webView)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Name = "menuStrip1";
			// 
			// webView
			// 
			this.webView.AllowExternalDrop = false;
			this.webView.CreationProperties = null;
			this.webView.DefaultBackgroundColor = this.BackColor;
			resources.ApplyResources(this.webView, "webView");
			this.webView.Name = "webView";
			this.webView.ZoomFactor = 1D;
			this.webView.CoreWebView2InitializationCompleted += new System.EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs>(this.webView_CoreWebView2InitializationCompleted);
			this.webView.NavigationStarting += new System.EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs>(this.webView_NavigationStarting);
			this.webView.NavigationCompleted += new System.EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs>(this.webView_NavigationCompleted);
			// 
			// lblInitializationMessage
			// 
			resources.ApplyResources(this.lblInitializationMessage, "lblInitializationMessage");
			this.lblInitializationMessage.Name = "lblInitializationMessage";
			// 
			// ChatWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblInitializationMessage);
			this.Controls.Add(this.webView);
			this.Controls.Add(this.menuStrip1);
			this.Name = "ChatWindow";
			this.Load += new System.EventHandler(this.ChatWindow_Load);
			((System.ComponentModel.ISupportInitialize)(this.webView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private BriveVik.Easymap.Controls.Toolstrips.EMToolbar menuStrip1;
		private Microsoft.Web.WebView2.WinForms.WebView2 webView;
		private System.Windows.Forms.Label lblInitializationMessage;
	}
}
