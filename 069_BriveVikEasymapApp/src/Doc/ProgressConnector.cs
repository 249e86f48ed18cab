/*
 * Relays progress events from any number of IProgressReporter objects to the document's
 * SomeProgressChanged, dropping quick repeats. AddProgressReporter subscribes a reporter,
 * RemoveProgressReporter unsubscribes it, and Dispose unsubscribes all of them. Document must be
 * set before a reporter raises an event.
 */
using BriveVik.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace BriveVik.Easymap.App.Doc
{
	public class ProgressConnector : IDisposable
	{
		private EMDocument m_doc;
		private string m_sLastMsgText;
		private int m_nMinTimeForNextmessage = 1000;
		private int m_nLastMsg = int.MinValue;
		private List<IProgressReporter> m_currentProgressReporters = new List<IProgressReporter>();
		public ProgressConnector()
		{
		}
		public ProgressConnector(EMDocument doc, IProgressReporter pr)
		{
			Document = doc;
			if (pr != null)
			{
				AddProgressReporter(pr);
			}
		}
		public EMDocument Document {
			get {
				return m_doc;
			}
			set {
				m_doc = value;
			}
		}
		public void Dispose()
		{
			// Iterates a copy because RemoveProgressReporter changes the list.
			IProgressReporter[] array = m_currentProgressReporters.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				RemoveProgressReporter(array[i]);
			}
		}
		[DefaultValue(1000)]
		public int MinTimeForNextMessage {
			get {
				return m_nMinTimeForNextmessage;
			}
			set {
				m_nMinTimeForNextmessage = value;
			}
		}
		private void SomeProgressChanged(object sender, ProgressEventArgs e)
		{
			// A message is dropped only when it arrives within MinTimeForNextMessage milliseconds
			// of the last forwarded one, is not finished and has the same text. For example,
			// "Loading" at 0 ms and again at 400 ms drops the second, while new text or a finished
			// event always passes.
			if (Math.Abs(Environment.TickCount - m_nLastMsg) < MinTimeForNextMessage && !e.Finished && object.Equals(m_sLastMsgText, e.Text))
			{
				return;
			}
			Document.SomeProgressChanged(sender, e);
			m_nLastMsg = Environment.TickCount;
			m_sLastMsgText = e.Text;
		}
		public void AddProgressReporter(IProgressReporter pr)
		{
			if (pr == null)
			{
				throw new ArgumentNullException();
			}
			m_currentProgressReporters.Add(pr);
			pr.ProgressChanged += SomeProgressChanged;
		}
		public void RemoveProgressReporter(IProgressReporter pr)
		{
			if (pr == null)
			{
				throw new ArgumentNullException();
			}
			m_currentProgressReporters.Remove(pr);
			pr.ProgressChanged -= SomeProgressChanged;
		}
	}
}
