/*
 * Turns HTML-style descriptions into plain tooltip text: uppercase <BR> becomes a newline, then
 * every remaining tag is removed. GetFirstLine returns the text before the first newline.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals
{
    static class HtmlDescriptionExtractor
    {
        #region Members

        private static Regex s_rex = new Regex("<[^>]*>");

        #endregion

        #region Methods

        public static string PrepareHtmlDescriptionForTooltip(string s)
        {
            if (s == null)
            {
                return null;
            }
            // Only exact uppercase <BR> becomes a newline, so "A<br>B" turns into "AB".
            s = s.Replace("<BR>", "\n");
            s = s_rex.Replace(s, string.Empty);
            return s;
        }

        public static string GetFirstLine(string s)
        {
            if (s == null)
            {
                return null;
            }
            return s.Split('\n').FirstOrDefault();
        }
        #endregion
    }
}
