/*
 * Tracks a document's report state as a container node hidden by HideNode, and creates the
 * permanent report state lazily for that document; otherwise it only warns on saves during an
 * active report and passes XML through to the base container.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Reporting;

namespace BriveVik.Easymap.App.Doc
{
	[HideNode]
	public class ReportsManager : LTContainer
	{
		private EMDocument doc;

		public ReportsManager(EMDocument Doc)
		{
			doc = Doc;
		}

		#region permanent reporting

		private PermanentReportState m_permRepState;

		/// <summary>
		/// The first call creates the state and later calls return that same instance, so report
		/// state lasts as long as this manager.
		/// </summary>
		internal PermanentReportState GetPermanentReportState()
		{
			if (m_permRepState == null)
			{
				m_permRepState = new PermanentReportState(doc);
			}
			return m_permRepState;
		}

		#endregion

		/// <summary>
		/// This only raises a non-blocking assertion and does not stop the save; if the state was
		/// never requested, nothing is checked.
		/// </summary>
		internal void VerifySave()
		{
			if (m_permRepState != null && m_permRepState.ActiveReport != null)
			{
				BriveVik.Common.Logging.TraceHelper.Assert(false, "WARNUNG: Kartenmappe wird während eines aktiven Reports gespeichert!", false);
			}
		}
		#region IDisposable Members

		public override void Dispose()
		{
			base.Dispose();
		}

		#endregion

		#region IXmlReadWrite Members

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Only base container content is written, because this class adds no XML fields of its
			// own.
			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		public override System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// The status is set before elements are read, so it shows during the whole read.
			XmlStatus.SetStatus(reader, BriveVik.Easymap.App.Properties.Resources.LeseReports);
			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		#endregion
	}
}
