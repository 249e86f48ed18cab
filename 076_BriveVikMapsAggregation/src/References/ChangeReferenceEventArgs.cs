using System;

namespace BriveVik.Maps.Aggregation.References
{
    /// <summary>
    /// Eine Zuordnung Basisschlüssel -> Aggregatschlüssel wird gesetzt, ergänzt oder gelöscht. Bei
    /// Ergänzungen steht auf der alten, bei Löschungen auf der neuen Seite DBNull.
    /// </summary>
    public class ChangeReferenceEventArgs : EventArgs
    {
        public ChangeReferenceEventArgs(object oldBaseKey, object newBaseKey, object oldKey, object newKey,
            bool referenceIsLocked, bool isForPretestOnly, bool invokedByKeyChange)
        {
            OldBaseKey = oldBaseKey;
            NewBaseKey = newBaseKey;
            OldKey = oldKey;
            NewKey = newKey;
            ReferenceIsLocked = referenceIsLocked;
            IsForPretestOnly = isForPretestOnly;
            InvokedByKeyChange = invokedByKeyChange;
        }

        public object OldBaseKey { get; private set; }

        public object NewBaseKey { get; private set; }

        public object OldKey { get; private set; }

        public object NewKey { get; private set; }

        /// <summary>
        /// Die betroffene Zuordnung ist gesperrt.
        /// </summary>
        public bool ReferenceIsLocked { get; private set; }

        /// <summary>
        /// Nur Vorabprüfung: es wird nichts geändert.
        /// </summary>
        public bool IsForPretestOnly { get; private set; }

        /// <summary>
        /// Die Änderung folgt aus einer Umschlüsselung.
        /// </summary>
        public bool InvokedByKeyChange { get; private set; }

        public bool Cancel { get; set; }

        public string ReasonForCancellation { get; set; }
    }
}
