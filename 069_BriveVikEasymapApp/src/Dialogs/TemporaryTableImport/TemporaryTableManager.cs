/*
 * Connects the two drop-down items of an InsertTempDataTableButton to adding a data source to
 * Document, either through the import wizard or from the clipboard. Both click paths end in Add,
 * which creates the data source inside an undo container and raises DataSourceAdded only if
 * creation succeeded. The button property moves the click handlers from the old button to the new
 * one, and Dispose clears it so the handlers are removed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Dialogs.TemporaryTableImport
{
    /// <summary>
    /// Adds tables to the document from a page (through its InsertTempDataTableButton): by the
    /// import wizard or from the clipboard. The addition is no undo step (the undo container is
    /// cancelled). DataSourceAdded tells the page which table was added.
    /// </summary>
    public class TemporaryTableManager : Component
    {
        private InsertTempDataTableButton m_Button;

        public TemporaryTableManager()
        {
        }

        public TemporaryTableManager(IContainer container)
            : this()
        {
            // When container is null, the component is simply not registered with any container.
            container?.Add(this);
        }

        /// <summary>
        /// The tables are added to this document.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EMDocument Document { get; set; }

        public InsertTempDataTableButton InsertTempDataTableButton
        {
            get { return m_Button; }
            set
            {
                // Handlers are removed from the previous button first, so its clicks stop reaching
                // this manager; assigning null only removes them.
                if (m_Button != null)
                {
                    m_Button.ImportItem.Click -= ImportItem_Click;
                    m_Button.ClipboardItem.Click -= ClipboardItem_Click;
                }
                m_Button = value;
                if (m_Button != null)
                {
                    m_Button.ImportItem.Click += ImportItem_Click;
                    m_Button.ClipboardItem.Click += ClipboardItem_Click;
                }
            }
        }

        public class DataSourceAddedEventArgs : EventArgs
        {
            public DataSourceAddedEventArgs(DataSource dataSource)
            {
                DataSource = dataSource;
            }

            public DataSource DataSource { get; private set; }
        }

        public event EventHandler<DataSourceAddedEventArgs> DataSourceAdded;

        private IWin32Window Owner
        {
            // Dialogs are owned by the form that holds the button's strip, or else by the
            // document's form if that is an IWin32Window; otherwise the owner is null.
            get { return m_Button?.Owner?.FindForm() ?? (Document?.Form as IWin32Window); }
        }

        private void ImportItem_Click(object sender, EventArgs e)
        {
            // Without a document, both menu items do nothing.
            if (Document == null)
                return;
            var args = new DocumentHelper.ShowImportWizardArgs(Owner, Document, false);
            // A false result (for example a cancelled wizard) adds nothing; otherwise the chosen
            // source is in args.DataSource.
            if (!DocumentHelper.ShowImportWizard(args))
                return;
            Add(args.DataSource);
        }

        private void ClipboardItem_Click(object sender, EventArgs e)
        {
            if (Document == null)
                return;
            Add(DocumentHelper.GetClipboardDefaultDataSource(Document));
        }

        private void Add(DataSource dataSource)
        {
            // A null source, such as clipboard text that gives no data source, is ignored without
            // a message.
            if (dataSource == null)
                return;
            Document.UndoManager.BeginContainer("[TemporaryTableManager.Add]", null);
            try
            {
                DocumentHelper.CreateNewDataSource(Document, dataSource, false);
            }
            catch (Exception ex)
            {
                // The error is shown, and the return skips DataSourceAdded; the finally block
                // still cancels the container first.
                TraceHelper.DisplayError(Owner.ToIWindow(), ex, true);
                return;
            }
            finally
            {
                // Runs after both success and failure, so no container is left open.
                Document.UndoManager.CancelContainer();
            }
            DataSourceAdded?.Invoke(this, new DataSourceAddedEventArgs(dataSource));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Assigning null through the property removes the click handlers from the button.
                InsertTempDataTableButton = null;
            }
            base.Dispose(disposing);
        }
    }
}
