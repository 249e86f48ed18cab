/*
 * Plain data carrier that ScriptObject.GetInfo fills and GetInfoJson serializes with
 * System.Text.Json, so each property name becomes a JSON key unchanged for the chat page.
 */
using System;

namespace CYRINO.Easymap.Chat.Script
{
	public class Info
	{
		public string ProductName { get; set; }
		public string Version { get; set; }
		public string VersionInstalled { get; set; }
		public string Language { get; set; }
		public string Backcolor { get; set; }
		public string Forecolor { get; set; }
		public string Theme { get; set; }
		public string Token { get; set; }
		public string TokenValidUntil { get; set; }
		public string SupportHotlineUrl { get; set; }
		public string PrivacyUrl { get; set; }
		public bool AllowTelemetry { get; set; }
	}
}
