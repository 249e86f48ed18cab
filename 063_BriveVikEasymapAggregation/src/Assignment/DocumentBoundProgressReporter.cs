/*
 * Forwards progress reports to the document it was built with, passing itself as sender to that
 * document's SomeProgressChanged method.
 */
using BriveVik.Classify;
using BriveVik.Services;
using BriveVik.Common.Interfaces;
using EMDoc = BriveVik.Easymap.App.Doc.EMDocument;

namespace BriveVik.Easymap.Aggregation.Assignment
{
	public class DocumentBoundProgressReporter : IProgressReporterEx
	{
		private EMDoc m_doc = null;

		public DocumentBoundProgressReporter(EMDoc doc)
		{
			m_doc = doc;
		}

		public void RaiseProgressChanged(ProgressEventArgs e)
		{
			m_doc.SomeProgressChanged(this, e);
		}
	}
}
