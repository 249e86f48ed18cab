namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Schnittstelle für Sheets oder Pages, die Änderungen explizit verwerfen können.
    /// </summary>
    public interface IDiscardablePage
    {
        /// <summary>
        /// Wird diese Methode aufgerufen, dann werden alle Änderungen, die bisher gemacht wurden, verworfen.
        /// </summary>
        void Discard();

        /// <summary>
        /// Sagt aus, ob Änderungen verworfen werden können.
        /// </summary>
        bool HasRollbacks();
    }
}
