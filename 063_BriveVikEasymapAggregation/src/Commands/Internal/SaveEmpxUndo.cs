/*
 * Records a snapshot of a document as an undo step. The constructor saves the document to a
 * registered temporary file. Undo opens that file as a new document and hides the original
 * document's form. Redo closes the restored document and shows the original form again. Both
 * actions are posted to the main window with BeginInvoke, so they run later on its message loop
 * rather than inside the caller's call.
 */
using System.IO;

using BriveVik.Common;
using BriveVik.Common.AppHelper;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.ControlUI;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    public class SaveEmpxUndo : IUndo
    {
        EMDocument m_doc;
        EMDocument m_restoredDoc;
        string m_tmpFileName;
        string m_name;

        public SaveEmpxUndo(EMDocument doc, string name)
        {
            Name = name;
            m_tmpFileName = FileCopyManager.GenerateAndRegisterTempFile(null, false);
            var stm = new FileStream(m_tmpFileName, FileMode.Create);
            var dsw = RawXMLDocumentStreamWriter.Create(stm);

            // Saving can change the Modified flag, so it is put back in the finally block, even if
            // Save throws; taking a snapshot then leaves the document's modified state as it was.
            bool m = doc.Modified;
            try
            {
                doc.Save(dsw);
            }
            finally
            {
                doc.Modified = m;
                dsw.Close();
            }

            m_doc = doc;
            m_restoredDoc = null;
        }

        void DoUndo2()
        {
            m_restoredDoc = EMApplication.Current.CreateDoc(
                new CreateEMDocumentArgs(EMDocumentFileMoniker.Create(Name, m_tmpFileName), true), true);

            m_doc.Form.Hide();

            // This step is pushed onto a redo container in the restored document's own undo
            // manager, so redo is reached from the new document and then closes it again.
            var uc = new UndoContainer(m_restoredDoc.UndoManager, null, this.Name);
            uc.RedoStack.Push(this);

            m_restoredDoc.UndoManager.RedoContainers.Push(uc);
        }

        void DoRedo2()
        {
            EMApplication.Current.CloseDocument(m_restoredDoc, false);
            m_restoredDoc = null;

            m_doc.Form.Show();
        }

        public void DoUndo()
        {
            Control ctl = ApplicationMainWnd.MainWnd as Control;
            ctl.BeginInvoke(new MethodInvoker(() => { DoUndo2(); }));
        }

        public void DoRedo()
        {
            Control ctl = ApplicationMainWnd.MainWnd as Control;
            ctl.BeginInvoke(new MethodInvoker(() => { DoRedo2(); }));
        }

        public string Name { get => m_name; set => m_name = value; }

        public void Dispose()
        {
            m_doc = null;
            m_restoredDoc = null;
        }
    }
}
