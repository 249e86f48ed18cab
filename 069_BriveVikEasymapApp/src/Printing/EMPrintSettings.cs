/*
 * Holds a snapshot of print options and moves it between a MultiMapViewPrintDocument and XML.
 * LoadFromPrintDocument copies the document's own options into the properties, plus the printer
 * options when its PrinterSettings are valid. SaveToPrintDocument writes them back, switching the
 * printer first and restoring the previous printer name if the stored one fails. ReadXml and
 * WriteXml keep every property as one attribute of a single element, so an instance can be stored
 * and later replayed onto a print document.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

using BriveVik.Common.Xml;


namespace BriveVik.Easymap.App.Printing
{
    public class EMPrintSettings : IXmlSerializable
    {
        /// <summary>
        /// Printer fields keep their previous values when the document has no valid
        /// PrinterSettings, so a later save still carries the last known printer options.
        /// </summary>
        public void LoadFromPrintDocument(MultiMapViewPrintDocument document)
        {
            this.EMPrintRange = document.EMPrintRange;
            this.PrintAreaName = document.PrintAreaName;
            this.ReportName = document.ReportName;
            this.FitIntoPage = document.StretchIntoOnePage;
            this.AutodetectOrientation = document.AutoDetectOrientation;

            if (document.PrinterSettings != null && document.PrinterSettings.IsValid)
            {
                this.PrinterName = document.PrinterSettings.PrinterName;
                this.Landscape = document.PrinterSettings.DefaultPageSettings.Landscape;
                this.FromPage = document.PrinterSettings.FromPage;
                this.ToPage = document.PrinterSettings.ToPage;
                this.Copies = document.PrinterSettings.Copies;
                this.PrintToFile = document.PrinterSettings.PrintToFile;
                this.PrintRange = document.PrinterSettings.PrintRange;
                this.PaperName = document.PrinterSettings.DefaultPageSettings.PaperSize.PaperName;
            }
        }

        /// <summary>
        /// Probes the settings by reading Copies. It returns true when that read throws (after
        /// tracing the exception) or gives a negative count, and false otherwise. Used as a second
        /// check after PrinterName has been changed.
        /// </summary>
        private static bool PrinterSettingsProducesErrors(PrinterSettings ps)
        {
            try
            {
                var c = ps.Copies;
                return c < 0;
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);

                return true;
            }
        }

		/// <summary>
		/// Document-level options are always written; printer options only when the document starts
		/// with valid PrinterSettings.
		/// </summary>
		public void SaveToPrintDocument( MultiMapViewPrintDocument document )
		{
			document.PrintAreaName = this.PrintAreaName;
			document.ReportName = this.ReportName;
            document.StretchIntoOnePage = this.FitIntoPage;
			document.EMPrintRange = this.EMPrintRange;
            document.AutoDetectOrientation = this.AutodetectOrientation;

			if(document.PrinterSettings != null && document.PrinterSettings.IsValid )
			{
                // Remembered so the document can be put back on its current printer when the
                // stored name does not give usable settings.
                string pn = document.PrinterSettings.PrinterName;
                if (document.PrinterSettings.PrinterName != this.PrinterName)
				{
                    document.PrinterSettings.PrinterName = this.PrinterName;
				}

                // On failure the old name is restored and the method returns without applying
                // range, orientation, pages, copies, file output or paper. The document keeps a
                // working printer with its existing options.
                if (!document.PrinterSettings.IsValid || PrinterSettingsProducesErrors(document.PrinterSettings))
                {
                    document.PrinterSettings.PrinterName = pn;
                    return;
                }

                document.PrinterSettings.PrintRange = this.PrintRange;
				document.PrinterSettings.DefaultPageSettings.Landscape = this.Landscape;
				document.PrinterSettings.FromPage = this.FromPage;
				document.PrinterSettings.ToPage = this.ToPage;
				document.PrinterSettings.Copies = (short)this.Copies;
				document.PrinterSettings.PrintToFile = this.PrintToFile;


                // Takes the first paper size of the newly selected printer whose PaperName matches
                // exactly; with no match the current paper size stays.
                var ps = (from PaperSize pSize in document.PrinterSettings.PaperSizes
                          where pSize.PaperName == this.PaperName
                          select pSize
                         ).FirstOrDefault();

                if (ps != null)
                {
                    document.PrinterSettings.DefaultPageSettings.PaperSize = ps;
                }
			}
		}

		public string PrinterName { get; set; }

		public EMPrintRange EMPrintRange { get; set; }

		public PrintRange PrintRange { get; set; }

		public string PrintAreaName { get; set; }

		public string ReportName { get; set; }

		public int Copies { get; set; }

        public bool FitIntoPage { get; set; }

        public int FromPage { get; set; }

        public int ToPage { get; set; }

        public bool Landscape { get; set; }

		public bool PrintToFile { get; set; }

        public bool AutodetectOrientation { get; set; }

        public string PaperName { get; set; }

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

			// Each attribute is read with the current property value as fallback, so an attribute
			// missing from the XML leaves that property unchanged. The two range values are cast
			// to their enum types.
			this.PrinterName = rh.GetAttribute("PrinterName", this.PrinterName);
			this.PrintRange = (PrintRange)rh.GetAttribute("PrintRange", this.PrintRange);
			this.EMPrintRange = (EMPrintRange)rh.GetAttribute("EMPrintRange", this.EMPrintRange);
			this.PrintAreaName = rh.GetAttribute("PrintAreaName", this.PrintAreaName);
			this.ReportName = rh.GetAttribute("ReportName", this.ReportName);
            this.Copies = rh.GetAttribute("Copies", this.Copies);
            this.FitIntoPage = rh.GetAttribute("FitIntoPage", this.FitIntoPage);
            this.FromPage = rh.GetAttribute("FromPage", this.FromPage);
            this.ToPage = rh.GetAttribute("ToPage", this.ToPage);
            this.Landscape = rh.GetAttribute("Landscape", this.Landscape);
            this.PrintToFile = rh.GetAttribute("PrintToFile", this.PrintToFile);
            this.AutodetectOrientation = rh.GetAttribute("AutodetectOrientation", this.AutodetectOrientation);
            this.PaperName = rh.GetAttribute("PaperName", this.PaperName);

			rh.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

			// Uses the same attribute names ReadXml reads; renaming one only here would make that
			// value fall back to its current value on load.
			wh.WriteAttributeString("PrinterName", this.PrinterName);
			wh.WriteAttributeString("PrintRange", this.PrintRange);
			wh.WriteAttributeString("EMPrintRange", this.EMPrintRange);
			wh.WriteAttributeString("PrintAreaName", this.PrintAreaName);
			wh.WriteAttributeString("ReportName", this.ReportName);
            wh.WriteAttributeString("Copies", this.Copies);
            wh.WriteAttributeString("FitIntoPage", this.FitIntoPage);
            wh.WriteAttributeString("FromPage", this.FromPage);
            wh.WriteAttributeString("ToPage", this.ToPage);
            wh.WriteAttributeString("Landscape", this.Landscape);
            wh.WriteAttributeString("PrintToFile", this.PrintToFile);
            wh.WriteAttributeString("AutodetectOrientation", this.AutodetectOrientation);
            wh.WriteAttributeString("PaperName", this.PaperName);
		}
		#endregion IXmlSerializable Members

	}
}
