using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.Internal;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App.Reporting
{
	/// <summary>
	/// Page generator of a map based report (EMSimpleReport) in a document: the pages are copies
	/// made by the document's copy creator; a file production monitor (for example the
	/// SubdirectorySorter) is told about the files written for the pages.
	/// </summary>
	public class EMSimpleReportGenerator : SimpleReportGenerator
	{
		private EMDocument m_Document;

		public EMSimpleReportGenerator()
		{
		}

		/// <summary>
		/// The document whose report is produced; the page copies are made for it.
		/// </summary>
		public EMDocument Document
		{
			get { return m_Document; }
			set
			{
				m_Document = value;
				if (m_Document != null && CopyCreator == null)
				{
					CopyCreator = new SimpleReportWindowlessComponentCopyCreator { Document = m_Document };
				}
			}
		}

		/// <summary>
		/// Receives the files written for the pages (null: none is told).
		/// </summary>
		public IFileProductionMonitor FileProductionMonitor { get; set; }
	}
}
