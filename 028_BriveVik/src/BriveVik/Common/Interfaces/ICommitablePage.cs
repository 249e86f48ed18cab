using System;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Schnittstelle für Sheets oder Pages, die Änderungen explizit committen können.
    /// </summary>
    public interface ICommitablePage
    {

        /// <summary>
        /// Wird bei Änderungen an der modified-Eigenschaft gefeuert.
        /// </summary>
        event EventHandler HasModificationsChanged;

        /// <summary>
        /// Führt ein Commit aus.
        /// </summary>
        bool Commit();
        /// <summary>
        /// Sagt aus, ob es Änderungen gibt.
        /// </summary>
        bool HasModifications();
    }
}
