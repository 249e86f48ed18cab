/*
 * Host object that the chat page calls through WebView2. It returns product, display and token
 * data as JSON, returns the document structure, and reads or writes a chat history id stored in
 * the open document. Document access goes through the ChatWindow's ServiceProvider, which
 * ChatControlUI sets when it binds.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;
using CYRINO.Easymap.Chat.Controls;
using BriveVik.Common.Help;
using BriveVik.Common.Web;
using BriveVik.Easymap;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;

namespace CYRINO.Easymap.Chat.Script
{
	/// <summary>
	/// WebView2 can only hand COM-visible objects to page script.
	/// </summary>
	[ComVisible(true)]
	public class ScriptObject
    {
        readonly ChatWindow _chatWindow;

		internal ScriptObject(ChatWindow chatWindow)
		{
			_chatWindow = chatWindow;
		}

	
		private static string GetToken(IServiceProvider serviceProvider, TimeSpan? valid)
		{
			if (serviceProvider is null)
			{
				throw new ArgumentNullException(nameof(serviceProvider));
			}

			// A null validity means one hour.
			valid ??= TimeSpan.FromHours(1);
			var tokenProvider = serviceProvider.GetRequiredService<ITokenProvider>();
			// Trailing slashes are trimmed, so the token is requested for the configured address
			// without them.
			var token = tokenProvider.GetToken(Properties.Settings.Default.ChatWindowUrl.TrimEnd('/'), valid);

			return token;
		}

		private Info GetInfo()
		{
			var doc = _chatWindow.ServiceProvider.GetRequiredService<EMDocument>();
			var version = EMApplication.AppVersion;
			var productName = EMApplication.ProductName;
			var backColor = System.Drawing.ColorTranslator.ToHtml( _chatWindow.BackColor);
			var foreColor = System.Drawing.ColorTranslator.ToHtml(_chatWindow.ForeColor);
			var styleName = GlobalSettings.Current.VisualStyle.ToString();
			var sendTelemetry = GlobalSettings.Current.SendTelemetry;

			return new Info
			{
				ProductName = productName,
				Version = version.ToString(2),
				VersionInstalled = version.ToString(),
				Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
				Backcolor = backColor,
				Forecolor = foreColor,
				Theme = styleName,
				Token = GetToken(_chatWindow.ServiceProvider, TimeSpan.FromMinutes(10)),
				TokenValidUntil = (DateTimeOffset.UtcNow + TimeSpan.FromMinutes(10)).ToString("O"),
				SupportHotlineUrl = LTHelpProvider.GetHelpUrl("Hotline"),
				PrivacyUrl = LTHelpProvider.GetHelpUrl("Datenschutzbestimmungen"),
				AllowTelemetry = sendTelemetry
			};
		}
	
		public string GetInfoJson()
		{
			var info = GetInfo();

			return JsonSerializer.Serialize(info);
		}

		public string GetDocJson()
		{
			var doc = _chatWindow.ServiceProvider.GetRequiredService<EMDocument>();
			return Commands.DebugCommands.GetDocumentStructure(doc);
		}

		private string GetDocumentPropertyName()
		{
			// One property per machine and user, e.g. machine M and user U give
			// chat-history-id.M.U, so users sharing the document keep separate histories.
			string propName = $"chat-history-id.{System.Environment.MachineName}.{System.Environment.UserName}";
			return propName;
		}

		public string? getHistoryId()
		{
			// Yields null when no window, provider or document is available, or when the property
			// was never set.
			var doc = _chatWindow?.ServiceProvider?.GetService<EMDocument>();
			var id = doc?.DocumentProperties[GetDocumentPropertyName(), (string)null];

			return id;
		}

		public void setHistoryId(string value)
		{
			var doc = _chatWindow?.ServiceProvider?.GetService<EMDocument>();
			if (doc == null)
			{
				return;
			}

			var currentValue = doc.DocumentProperties[GetDocumentPropertyName(), (string)null];
			doc.DocumentProperties[GetDocumentPropertyName(), (string)null] = value;

			// Only a real change marks the document modified, so writing the same id again leaves
			// it unchanged.
			if (currentValue != value)
			{
				doc.SetModified();
			}
		}
	}
}
