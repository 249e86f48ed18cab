using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;

namespace System.Windows.Forms
{
    /// <summary>
    /// Extensions that add additional functionality to System.Windows.Forms.DataGridView
    /// </summary>
    public static class DataGridViewExtensions2
    {
        /// <summary>
        /// Adds an event handler to the DataError event which supplies more information to the exception log than the simple DataGridView.
        /// </summary>
        public static void DefaultDataError(this DataGridView view)
        {
            if (view == null)
                return;

            var handler = new DataGridViewDataErrorHandler();
            view.DataError += handler.View_DataError;
        }


        private class DataGridViewDataErrorHandler
        {
            /// <summary>
            /// This starts one interval in the past so the first error is reported immediately. The
            /// unchecked arithmetic keeps the wraparound of TickCount harmless.
            /// </summary>
            int lastReport = unchecked(Environment.TickCount - TimeBetweenReportError);
            const int TimeBetweenReportError = 15000; // report at most one error every 15sec.

            public void View_DataError(object sender, DataGridViewDataErrorEventArgs e)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                try
                {
                    // Try to make as much output as possible in order to
                    // get a good grip about which parts on the toolwindow this fault came from
                    DataGridView v = sender as DataGridView;
                    if (v != null)
                    {
                        var nextSource = v.DataSource;
                        // For a BindingSource, the underlying source is examined so the log names
                        // the real data object.
                        var bs = nextSource as BindingSource;
                        if (bs != null)
                            nextSource = bs.DataSource;
                        sb.AppendLine("20220302: DataGridView");
                        BriveVik.Common.ComponentModel.ILTComponent ds = nextSource as BriveVik.Common.ComponentModel.ILTComponent;
                        if (ds != null)
                        {
                            sb.AppendLine(" DataSource: "
                                + ds.Caption + ", " + ds.Name
                                );
                        }
                        sb.AppendLine(
                            " Type: " + v.GetType().FullName +
                            ", Name=" + v.Name);
                        for (var parent = v.Parent; parent != null; parent = parent.Parent)
                        {
                            sb.AppendLine(
                                " Parent: " + parent.GetType().FullName +
                                ", ParentName=" + parent.Name);
                        }

                        var form = v.FindForm();
                        if (form != null)
                        {
                            sb.AppendLine(
                                " Form: " + form.GetType().FullName +
                                ", ParentName=" + form.Name);
                        }

                    }
                }
                catch
                {
                }
                // Errors within 15 seconds of the last report are dropped entirely, which keeps a
                // grid that fails on every cell from flooding the log.
                if (unchecked(Environment.TickCount - lastReport) > TimeBetweenReportError)
                {
                    TraceHelper.TraceAndReportError(sb.ToString(), e.Exception);
                    lastReport = Environment.TickCount;
                }
            }
        }

    }
}
