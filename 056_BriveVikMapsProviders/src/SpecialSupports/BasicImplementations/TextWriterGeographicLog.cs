/*
 * Writes geographic log entries as delimited text rows to a TextWriter. A header row comes before
 * the first entry, then one row per entry with its type, description, and the X and Y of its
 * location. The separator is the current UI culture's list separator, descriptions are quoted when
 * needed, and coordinates use XmlConvert's culture-independent number format. Both report methods
 * go through InternalLogError.
 */
using System.Globalization;
using System.IO;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Logging;
using CommandLog = BriveVik.Common.Logging.CommandLog;

namespace BriveVik.Maps.Providers.SpecialSupports.BasicImplementations
{
    public class TextWriterGeographicLog : IGeographicLog,IGeographicLog2
    {
        /// <summary>
        /// True until the first entry is written; Close resets it to true.
        /// </summary>
        public bool IsEmpty { get; private set; }

        public TextWriterGeographicLog(TextWriter tw)
        {
            IsEmpty = true;
            TextWriter = tw;
            this.Separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
        }

        public void Close()
        {
            TextWriter.Close();
            IsEmpty = true;
        }

        public TextWriter TextWriter { get; private set; }

        public string Separator { get; private set; }

        void InternalLogError(string description, CommandLog.LogItemTypes lit, PointF location)
        {
            // The header row is written only once, just before the first entry.
            if (IsEmpty)
            {
                TextWriter.WriteLine("Typ" + Separator + "Beschreibung" + Separator + "Rechtswert" + Separator + "Hochwert");
            }

            IsEmpty = false;
            string strX = location.IsEmpty
                ? string.Empty
                : System.Xml.XmlConvert.ToString(location.X);

            string strY = location.IsEmpty
                ? string.Empty
                : System.Xml.XmlConvert.ToString(location.Y);

            TextWriter.WriteLine(lit.ToString() + Separator + QuoteCell(description) + Separator + strX + Separator + strY);
        }

        private string QuoteCell(string value)
        {
            // Quotes only text that contains the separator, a double quote or a line break, and
            // doubles the quotes inside it: a"b becomes "a""b".
            if (value == null || (value.IndexOf(Separator, System.StringComparison.Ordinal) < 0 && value.IndexOf('"') < 0 && value.IndexOf('\n') < 0 && value.IndexOf('\r') < 0))
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        #region IGeographicLog Members

        public void ReportError(string description, bool isError, ILayerElement element)
        {
            // Without an element the location is PointF.Empty, which leaves both coordinate cells
            // blank.
            PointF location = (element != null) ? element.RepresentativePoint : PointF.Empty;
            InternalLogError(description, isError ? CommandLog.LogItemTypes.Error : CommandLog.LogItemTypes.Warning, location);
        }

        #endregion

        #region IGeographicLog2 Members

        void IGeographicLog2.ReportError(CommandLog.LogItemTypes lit, string action, string description, PointF ptError)
        {
            InternalLogError(description, lit, ptError);
        }

        #endregion
    }
}
