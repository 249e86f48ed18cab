using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Threading;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Printing
{
	/// <summary>Basis für printcontroller, welche printing-cancellation ermöglichen.</summary>
	/// <remarks>.NET: Wenn Benutzer während dem Drucken den Druckvorgang endet, so wird dennoch die gesamten Daten abgesendet
	/// und der Drucker druckt (beispielsweise bei USB) dennoch alle seiten. Dieser Controller wird integriert und sorgt dafür, 
	/// daß die übertragung an USB-/Netzwerk-/OS-Drucker sofort beendet wird.</remarks>
	public abstract class PrintControllerWithCancellation : StandardPrintController
	{
		private bool m_bCancelled;

		/// <summary>Please override this function to provide your own cancellation behavior.</summary>
		/// <returns>True wird zurückgegeben - falls der Vorgang abgebrochen werden soll; False - falls weitergedruckt werden soll.</returns>
		protected abstract bool ShouldCancel();

		public PrintControllerWithCancellation()
			: base()
		{
			// Cancellation is on by default. With AllowCancel set to false, OnEndPage sends each
			// page synchronously.
			AllowCancel = true;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
		{
			if (!m_bCancelled)
			{
				base.OnEndPrint(document, e);
				// The cancel state of the end-print event is taken over into Cancelled.
				m_bCancelled = e.Cancel;
			}
			else
			try
			{
				base.OnEndPrint(document, e);
			}
			catch (Exception) { }
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
		{
			if (!AllowCancel)
			{
				// Normal implementation:
				var logAction = PerformanceMonitor.BeginGlobalPerformanceAction(EndPrintLogAction);
				base.OnEndPage(document, e);
				PerformanceMonitor.EndGlobalPerformanceAction(logAction);
				return;
			}
			string errMsg = null;
			// Sending the page runs on a separate thread so that the calling thread can poll
			// ShouldCancel while the data goes to the printer.
			var t = new Thread(() =>
			{
				try
				{
					base.OnEndPage(document, e);
				}
				catch (ThreadAbortException)
				{
				}
				catch (Exception ex)
				{
					// The exception is captured as text only and is rethrown on the calling thread
					// after the join, so the original type and stack are lost.
					errMsg = ex.Message;
				}
			});
			var logAction2 = PerformanceMonitor.BeginGlobalPerformanceAction(EndPrintLogAction);
			t.Start();
			// ShouldCancel is polled every 500 ms until the send thread finishes.
			while (!t.Join(500))
			{
				if (ShouldCancel())
				{
					// The transfer is aborted and the page is marked cancelled, so the print loop
					// stops and Cancelled reports true.
					t.Abort();
					e.Cancel = true;
					m_bCancelled = true;
					break;
				}
			}
			PerformanceMonitor.EndGlobalPerformanceAction(logAction2);
			if (errMsg != null)
				throw new Exception(errMsg);
		}

		private static string EndPrintLogAction = "Senden der Daten an den Drucker";

		#region Status
		/// <summary>Gibt true zurück wenn der Benutzer im Dialog sich für 'Abbrechen' entschieden hatte.</summary>
		public bool Cancelled
		{
			get { return m_bCancelled; }
		}

		public bool AllowCancel { get; set; }
		#endregion
	}
}
