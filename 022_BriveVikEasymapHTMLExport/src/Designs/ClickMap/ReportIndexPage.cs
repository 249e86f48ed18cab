using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace BriveVik.Easymap.HTMLExport.Designs.ClickMap
{
    /// <summary>
    /// Index page of a report exported page by page: a heading and one link per exported page,
    /// in the order the pages were added. Links are written relative to
    /// <see cref="IndexFileDirectory"/>, so the folder can be moved as a whole.
    /// </summary>
    public class ReportIndexPage
    {
        private readonly List<KeyValuePair<string, string>> m_Links = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Folder the index page is written to.
        /// </summary>
        public string IndexFileDirectory { get; set; }

        public string Header { get; set; }

        public string SubHeader { get; set; }

        /// <summary>
        /// Adds the link to one page; an empty caption shows the file name.
        /// </summary>
        public void AddLink(string path, string caption)
        {
            if (string.IsNullOrEmpty(caption))
                caption = Path.GetFileName(Path.GetDirectoryName(path));

            m_Links.Add(new KeyValuePair<string, string>(path, caption));
        }

        public string GetHtml()
        {
            var sb = new StringBuilder();
            string title = string.IsNullOrEmpty(Header) ? Properties.Resources.IndexPageTitle : Header;

            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta charset=\"utf-8\">");
            sb.AppendFormat("<title>{0}</title>", WebUtility.HtmlEncode(title)).AppendLine();
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");
            sb.AppendFormat("<h1>{0}</h1>", WebUtility.HtmlEncode(title)).AppendLine();

            if (!string.IsNullOrEmpty(SubHeader))
                sb.AppendFormat("<h2>{0}</h2>", WebUtility.HtmlEncode(SubHeader)).AppendLine();

            sb.AppendLine("<ul>");
            foreach (var link in m_Links)
            {
                sb.AppendFormat("<li><a href=\"{0}\">{1}</a></li>",
                    WebUtility.HtmlEncode(GetRelativeUrl(link.Key)),
                    WebUtility.HtmlEncode(link.Value)).AppendLine();
            }
            sb.AppendLine("</ul>");
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            return sb.ToString();
        }

        /// <summary>
        /// A page below the index folder gets a relative URL with forward slashes; any other path
        /// becomes a file URL.
        /// </summary>
        private string GetRelativeUrl(string path)
        {
            string fullPath = Path.GetFullPath(path);

            if (!string.IsNullOrEmpty(IndexFileDirectory))
            {
                string dir = Path.GetFullPath(IndexFileDirectory);
                if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    dir += Path.DirectorySeparatorChar;

                if (fullPath.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
                    return Uri.EscapeUriString(fullPath.Substring(dir.Length).Replace(Path.DirectorySeparatorChar, '/'));
            }

            return new Uri(fullPath).AbsoluteUri;
        }
    }
}
