/*
 * Runs the start-print, end-page and end-print steps of the base print controller on a worker
 * thread while the calling thread waits, so that a step can be abandoned when the user asks to
 * cancel. DoThreaded starts the worker, which signals the shared AutoResetEvent in its finally
 * block. The calling thread waits on that event in five-second slices and checks
 * Progress.CancelRequested after each timeout. An exception thrown on the worker is stored and
 * rethrown on the calling thread once the wait ends. OnStartPage is not threaded and calls the
 * base directly, passing back its Graphics.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using System;

namespace BriveVik.Easymap.App.Printing
{
	class EMThreadedPrintController : EMPrintController
	{
		#region
        /// <summary>
        /// Every DoThreaded call on this instance shares this event, and each Set releases exactly
        /// one wait, so the threaded steps have to run one after another.
        /// </summary>
        private AutoResetEvent autoEvent = new AutoResetEvent(false);
		private void DoThreaded<Argtype>(Action<PrintDocument, Argtype> action, PrintDocument document, Argtype e) where Argtype:EventArgs
        {
            Exception error = null;
            var thread = new System.Threading.Thread(delegate()
                {
                    try
                     {
                         action(document, e);
                     }
                    catch (System.Threading.ThreadAbortException)
                    { }
                    catch (Exception ex)
                    {
                        // The exception is kept here and rethrown by the waiting thread at the end
                        // of DoThreaded, because an exception left on the worker would not reach
                        // the caller.
                        error = ex;
                    }
                    finally
                    {
                        autoEvent.Set();
                    }
                });
            thread.Name = Printing_Resources.ThreadNameThreadedPrintController;
            thread.Start();
            // On each five-second timeout the cancel flag is checked. After an abort the worker's
            // finally block still sets the event, which ends this loop.
            while (!autoEvent.WaitOne(5000))
            {
                if (Progress.CancelRequested)
                {
                    thread.Abort();
                    // Cancellation is reported back through whichever Cancel flag the event args
                    // carry: PrintEventArgs derives from CancelEventArgs, and PrintPageEventArgs
                    // has its own Cancel property.
                    CancelEventArgs c = e as CancelEventArgs;
                    if (c != null)
                        c.Cancel = true;
                    PrintPageEventArgs p = e as PrintPageEventArgs;
                    if (p != null)
                        p.Cancel = true;
                }
            }
            if (error != null)
                throw error;
        }

        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
                {
            DoThreaded(base.OnStartPrint, document, e);
        }

		public override System.Drawing.Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
				{
			return base.OnStartPage(document, e);
		}

        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
						{
			DoThreaded(base.OnEndPrint, document, e);
		}

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            				{

            DoThreaded(base.OnEndPage, document, e);
            			}

		#endregion

    }
}
