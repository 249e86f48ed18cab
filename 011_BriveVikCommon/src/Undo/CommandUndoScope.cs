using System;

namespace BriveVik.Common.Undo
{
    /// <summary>
    /// Ermöglicht das Rückgängig-Machen von Kommandos
    /// </summary>
    public class CommandUndoScope : IDisposable
    {
        /// <summary>
        /// The provider may be null. In that case BeginTransaction finds no IUndoTarget.
        /// </summary>
        public CommandUndoScope(IServiceProvider serviceProvider)
        {
            this.ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        /// <summary>
        /// Erzwingt einen Fehler, wenn auf eine wirkungslose Service-Suche ausgelöst wird.
        /// </summary>
        public bool FailIfServiceMissing { get; set; }

        private BriveVik.Undo.IUndoTarget UndoTarget { get; set; }

        public void BeginTransaction(string name)
        {
            // The target is looked up once and then cached. A failed lookup is retried on the next
            // call.
            if (UndoTarget == null)
                UndoTarget = ServiceProvider?.GetService<BriveVik.Undo.IUndoTarget>();

            if (UndoTarget == null)
            {
                // When no target is found and FailIfServiceMissing is false, the transaction is
                // silently skipped.
                if (this.FailIfServiceMissing)
                    throw new InvalidOperationException("65295792: IUndoTarget-Service nicht verfügbar.");
                else
                    return;
            }
            // Every BeginContainer needs a matching EndTransaction call.
            UndoTarget.BeginContainer(name, null);
            m_transactionOpen = true;
        }
        public void EndTransaction()
        {
            // A missing target makes this a no-op, mirroring the skipped begin.
            if (UndoTarget != null)
                UndoTarget.EndContainer();
            m_transactionOpen = false;
        }

        private bool m_transactionOpen;

        /// <summary>
        /// Ends the scope: a transaction that is still open is closed here.
        /// </summary>
        public void Dispose()
        {
            if (m_transactionOpen)
                EndTransaction();
        }
    }
}
