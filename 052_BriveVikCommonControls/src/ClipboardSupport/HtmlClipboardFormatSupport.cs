/*
 * Builds HTML for the clipboard from a raw fragment, from any ITabularData, or from a
 * DataGridView. Each overload ends in the fragment overload, which passes the inner HTML, header
 * and URL to HtmlFragment.GetFullClipboardData.
 */
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.UIServices;

namespace BriveVik.Common.Controls.ClipboardSupport
	{
	using DataGridView = System.Windows.Forms.DataGridView;

	public static class HtmlClipboardFormatSupport
		{
		public static string GetHtmlClipboardContent(string innerHtml, string header, Uri relativeUrl)
			{
			// see https://msdn.microsoft.com/de-de/library/ms649015(v=vs.85).aspx for headers
			// example check against https://www.w3.org/2012/pyRdfa/extract?formless=true

			string html = HtmlFragment.GetFullClipboardData(innerHtml, header, relativeUrl);
			return html;
			}

		/// <summary>
		/// Renders the data as one bordered table: a first row of bold, HTML-encoded column names,
		/// then one row per data row. For example, 2 columns and 3 rows give 4 tr elements with 2
		/// td each.
		/// </summary>
		public static string GetHtmlClipboardContent(ITabularData tabData, string header, Uri relativeUrl)
			{
			StringBuilder sb = new StringBuilder();
			sb.Append("<table style=\"border: 1px solid black; border-collapse:collapse\">\r\n");
			sb.Append("<tr>");
			for (int col = 0; col < tabData.ColumnCount; col++)
				{
				sb.AppendFormat("<td><b>{0}</b></td>", WebUtility.HtmlEncode(tabData.GetColumnName(col)));
				}
			sb.Append("</tr>\r\n");
			for (int row = 0; row < tabData.RowCount; row++)
				{
				sb.Append("<tr>");
				for (int col = 0; col < tabData.ColumnCount; col++)
					{
					// add nbsp character to empty cells, otherwise word tables will contain empty content
					string val = WebUtility.HtmlEncode(tabData.GetValue(row, col));
					if (string.IsNullOrEmpty(val))
						{
						val = "&nbsp;";
						}
					sb.AppendFormat("<td>{0}</td>",
						 val);
					}
				sb.Append("</tr>\r\n");
				}
			sb.Append("</table>\r\n");

			return GetHtmlClipboardContent(sb.ToString(), header, relativeUrl);
			}

		public static string GetHtmlClipboardContent(DataGridView dgv, string header, Uri relativeUrl)
			{
			// Wraps the grid in DataGridViewTabularData so that the tabular overload can read it.
			DataGridViewTabularData dgvData = new DataGridViewTabularData(dgv);

			return GetHtmlClipboardContent(dgvData, header, relativeUrl);
			}
		}
	}
