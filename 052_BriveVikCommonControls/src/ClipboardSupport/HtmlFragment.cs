using System;
using System.Text;

namespace BriveVik.Common.Controls.ClipboardSupport
{
	/// <summary>
	/// Builds the clipboard format "HTML Format" (CF_HTML): a header with the byte offsets of the
	/// document and of the fragment, then the HTML document with the fragment marked.
	/// </summary>
	public static class HtmlFragment
	{
		private const string HeaderTemplate =
			"Version:0.9\r\n" +
			"StartHTML:{0:0000000000}\r\n" +
			"EndHTML:{1:0000000000}\r\n" +
			"StartFragment:{2:0000000000}\r\n" +
			"EndFragment:{3:0000000000}\r\n";

		private const string StartFragment = "<!--StartFragment-->";
		private const string EndFragment = "<!--EndFragment-->";

		/// <summary>
		/// innerHtml is the fragment; header goes into the head of the document (e.g. a title or
		/// style); relativeUrl, if given, is written as SourceURL so relative links resolve.
		/// </summary>
		public static string GetFullClipboardData(string innerHtml, string header, Uri relativeUrl)
		{
			string sourceUrl = relativeUrl != null ? "SourceURL:" + relativeUrl.AbsoluteUri + "\r\n" : string.Empty;

			var doc = new StringBuilder();
			doc.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">\r\n");
			doc.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
			if (!string.IsNullOrEmpty(header))
				doc.Append(header);
			doc.Append("</head><body>\r\n");
			doc.Append(StartFragment);
			string beforeFragment = doc.ToString();
			doc.Append(innerHtml ?? string.Empty);
			string uptoFragmentEnd = doc.ToString();
			doc.Append(EndFragment);
			doc.Append("\r\n</body></html>");
			string html = doc.ToString();

			// The offsets count UTF-8 bytes from the start of the data; the header has a fixed
			// length because all numbers have ten digits.
			int headerLength = Encoding.UTF8.GetByteCount(string.Format(HeaderTemplate, 0, 0, 0, 0) + sourceUrl);
			int startHtml = headerLength;
			int startFragment = startHtml + Encoding.UTF8.GetByteCount(beforeFragment);
			int endFragment = startHtml + Encoding.UTF8.GetByteCount(uptoFragmentEnd);
			int endHtml = startHtml + Encoding.UTF8.GetByteCount(html);

			return string.Format(HeaderTemplate, startHtml, endHtml, startFragment, endFragment) + sourceUrl + html;
		}
	}
}
