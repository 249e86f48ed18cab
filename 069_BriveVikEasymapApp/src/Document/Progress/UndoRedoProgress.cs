/*
 * Reports percentage progress while an undo or redo batch runs on a document. The caller first
 * passes the batch to AddUndos, which counts every nested step. The constructor subscribes to the
 * undo manager's BeforeExecute event, and each execution advances the count and forwards a
 * progress event to the document. Dispose sends a final finished event at 100 percent and
 * unsubscribes, so it must be called once the batch completes.
 */
using System;
using System.Collections.Generic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;
using BriveVik.Common.Interfaces;

namespace BriveVik.Easymap.App.Document.Progress
{
    /// <summary>
    /// For restoring document progress status
    /// Add undos to this instance and call Document.RestoreXmlDocument
    /// Only works for Undo and Redo but not initial Load operation
    /// </summary>
    internal class UndoRedoProgress : IDisposable
    {
		int progressCount = 0;
        int curProgress = 0;
        EMDocument m_doc;
        object m_sender;
        ProgressEventArgs m_pea = new ProgressEventArgs(null, null);

        string m_msgText;
        bool m_bIsRedo;
        /// <summary>
        /// Starts at -100 so the first executed step always passes the 2-percent threshold and is
        /// reported.
        /// </summary>
        float m_lastMsgPercent = -100;
        UndoContainer m_ucCurrent = null;

        public UndoRedoProgress(EMDocument doc, object sender, string msgText, bool bIsRedo)
        {
            m_doc = doc;
            m_sender = sender;
            m_msgText = msgText;
            m_bIsRedo = bIsRedo;

            m_doc.UndoManager.BeforeExecute += UndoContainer_BeforeExecute;
        }

        public void AddUndos(IEnumerable<IUndo> undos)
        {
			foreach (IUndo u in undos)
			{
				if (u is UndoContainer uc)
				{
					// Entries in the top-level list that are not containers add nothing to the
					// total.
					progressCount += CountRecursive(uc, m_bIsRedo);
				}
			}
		}


        public void BeforeExecUndo(IUndo u)
        {
            if (u is UndoContainer uc)
            {
                m_ucCurrent = uc; // used to determine actual object

                // The text is stored on the shared event args and is only sent with the next
                // progress report.
                m_pea.Text = string.Format("{0}\n{1}", m_msgText, uc.Name);
            }
        }

        public void AfterExecUndo(IUndo u)
        {
            if (u is UndoContainer uc)
            {
                m_ucCurrent = null;
            }
        }

        static int CountRecursive(UndoContainer uc, bool countRedos)
        {
            int count = 1; // add one because the initial container is not counted above
            // Counts the container itself, each leaf and, recursively, each nested container. For
            // example, a container holding two leaves and a container with one leaf gives 1 + 2 +
            // (1 + 1) = 5.
            Stack<IUndo> stack = countRedos ? uc.RedoStack : uc.UndoStack;
			foreach (var item in stack)
			{
				if (item is UndoContainer)
				{
					count += CountRecursive((UndoContainer)item, countRedos);
				}
				else
				{
					count++;
				}
			}
			return count;
		}

        void UndoContainer_BeforeExecute(object sender, ExecuteUndoArgs e)
        {
            if (this.progressCount == 0) return; //prevent divide by zero

            curProgress++;
            curProgress = Math.Min(curProgress, this.progressCount); // prevent greater 100

            float percent = ((float)curProgress * 100) / (float)progressCount;
            float curMsgStep = ((float)percent - m_lastMsgPercent);

            // Throttles events to steps of at least 2 percent. With 200 counted steps, each step
            // adds 0.5 percent, so after the first report only every fourth step is forwarded.
            if (curMsgStep < 2) return;

            m_pea.OriginalSender = m_sender;
            m_pea.Percent = percent;

            m_doc.SomeProgressChanged(m_sender, m_pea);

            m_lastMsgPercent = percent;
        }


        public bool Cancel
        {
            // Reflects the Cancel flag on the event args shared with progress listeners.
            get
            { return m_pea.Cancel; }
        }



        public void Dispose()
        {
            m_pea.OriginalSender = m_sender;
            m_pea.Percent = 100;
            m_pea.Finished = true;

            m_doc.SomeProgressChanged(m_sender, m_pea);

            // Required so that the undo manager drops its reference to this instance and the
            // handler stops running for later undo operations.
            m_doc.UndoManager.BeforeExecute -= UndoContainer_BeforeExecute;
            m_doc = null;
            m_sender = null;
        }
    }
}
