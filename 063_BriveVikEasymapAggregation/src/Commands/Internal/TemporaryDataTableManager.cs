/*
 * Extension methods on the document that add or delete data sources and check whether one is still
 * used. Each add or delete runs between BeginContainer and CancelContainer. The cancel sits in a
 * finally block, so it runs even when the call inside throws.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.ControlUI;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    internal static class TemporaryDataTableManager
    {
        public static DataSource CreateTemporaryDataSource(this EMDocument doc)
        {
            return CreateTemporaryDataSource(doc, doc.MainForm);
        }

        public static DataSource CreateTemporaryDataSource(this EMDocument doc, System.Windows.Forms.IWin32Window wndCalling)
        {
            var args = new DocumentHelper.ShowImportWizardArgs(wndCalling, doc, false);
            // If the import wizard returns false, null comes back before any undo container is
            // opened; otherwise the data source held in the wizard args is added and returned.
            if (!DocumentHelper.ShowImportWizard(args))
                return null;
            doc.UndoManager.BeginContainer("[TemporaryDataTableManager.CreateTemporaryDataSource]", null);
            try
            {
                DocumentHelper.CreateNewDataSource(doc, args.DataSource, false);
            }
            finally
            {
                doc.UndoManager.CancelContainer();
            }
            return args.DataSource;
        }

        public static DataSource CreateTemporaryClipboardDataSource(this EMDocument doc, System.Windows.Forms.IWin32Window wndCalling)
        {
            // No wizard is shown here: the clipboard's default data source is added only when one
            // exists, and a null result is passed on to the caller unchanged.
            var ds = DocumentHelper.GetClipboardDefaultDataSource(doc);
            if (ds != null)
            {
                doc.UndoManager.BeginContainer("[TemporaryDataTableManager.CreateTemporaryDataSource]", null);
                try
                {
                    DocumentHelper.CreateNewDataSource(doc, ds, false);
                }
                finally
                {
                    doc.UndoManager.CancelContainer();
                }
            }
            return ds;
        }

        public static DataSource CreateTemporaryDataSourceSilent(this EMDocument doc)
        {
            var ds = new EMDataSource();
            doc.UndoManager.BeginContainer("[TemporaryDataTableManager.CreateTemporaryDataSourceSilent]", null);
            try
            {
                DocumentHelper.CreateNewDataSource(doc, ds, false);
            }
            finally
            {
                doc.UndoManager.CancelContainer();
            }
            return ds;
        }

        public static void DeleteTemporaryDataSource(this EMDocument doc, string dsName)
        {
            // An unknown name does nothing and opens no undo container.
            var ds = doc.FindNamedObject(dsName);
            if (ds == null) return;
            doc.UndoManager.BeginContainer("[TemporaryDataTableManager.DeleteTemporaryDataSource]", null);
            try
            {
                DocumentHelper.DeleteComponent(doc, ds);
            }
            finally
            {
                doc.UndoManager.CancelContainer();
            }
        }

        public static bool IsDataSourceUsed(this EMDocument doc, string dsName)
        {
            var ds = doc.FindNamedObject(dsName);
            if (ds == null) return false;

            // The dependency tree may list the data source itself. That entry, data bindings and
            // control UIs are not counted as uses, and any other dependent returns true at once.
            // For example, a tree holding {ds, a binding} gives false, while adding one further
            // function to it gives true.
            var functions = doc.RunningObjectTable.GetDependencyTree(ds, null);

            foreach (var functor in functions)
            {
                if (functor == ds) continue;
                if (functor is IDataBinding) continue;
                if (functor is IControlUI) continue;
                return true;
            }

            return false;
        }
    }
}
