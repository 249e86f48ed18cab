/*
 * Builds a close-only wizard dialog with one page. The page holds a details list with one row per
 * visible log entry, showing its type text, action and description. Each row keeps its LogItem in
 * Tag. The ItemActivate handler uses that Tag to invoke the item's FurtherProcessing, with the
 * item as sender.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Common.Logging.CommandLog
{
    /// <summary>
    /// Shows a <see cref="Log"/> as a list (type, action, description) in a dialog with only a close
    /// button. Hidden entries are left out; double-clicking an entry with further processing runs it.
    /// </summary>
    public class DlgLog : WizardDialog
    {
        private readonly Log m_log;

        public DlgLog(Log log)
        {
            m_log = log ?? throw new ArgumentNullException(nameof(log));

            // An empty or missing title falls back to the fixed caption, and the page repeats the
            // dialog's caption and description.
            Caption = string.IsNullOrEmpty(log.Titel) ? "Protokoll" : log.Titel;
            Description = log.Description ?? string.Empty;

            WizardPage page = new WizardPage();
            page.Caption = Caption;
            page.Description = Description;

            ListView list = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable,
            };
            list.Columns.Add("Art", 80);
            list.Columns.Add("Aktion", 200);
            list.Columns.Add("Beschreibung", 400);

            foreach (LogItem item in m_log)
            {
                // Null entries and Hidden ones get no row, so GetTypeText never receives Hidden.
                if (item == null || item.LogItemType == LogItemTypes.Hidden)
                    continue;
                ListViewItem lvi = new ListViewItem(GetTypeText(item.LogItemType));
                lvi.SubItems.Add(item.Action ?? string.Empty);
                lvi.SubItems.Add(item.Description ?? string.Empty);
                lvi.Tag = item;
                list.Items.Add(lvi);
            }

            list.ItemActivate += (s, e) =>
            {
                // Activation runs the handler of every selected row, not just the clicked one.
                // Rows whose item has no handler are passed over.
                foreach (ListViewItem lvi in list.SelectedItems)
                {
                    LogItem item = lvi.Tag as LogItem;
                    item?.FurtherProcessing?.Invoke(item, EventArgs.Empty);
                }
            };

            page.Controls.Add(list);
            AddPage(page);
            SetShowCloseOnly();
        }

        /// <summary>
        /// Error and Warning have their own text, and every other type shows as Information.
        /// </summary>
        private static string GetTypeText(LogItemTypes type)
        {
            switch (type)
            {
                case LogItemTypes.Error:
                    return "Fehler";
                case LogItemTypes.Warning:
                    return "Warnung";
                default:
                    return "Information";
            }
        }
    }
}
