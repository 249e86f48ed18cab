namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Mix-In Schnittstelle, um Validation-Support anzubieten.
    /// Wird die Routine ValidatePage aufgerufen und sie liefert true, so ist die Prüfung
    /// ok, andernfalls wird der Vorgang abgebrochen.
    /// </summary>
    public interface IValidationSupport
    {
        /// <summary>
        /// Liefert die Validierung per true=ok oder false=nok.
        /// </summary>
        bool ValidatePage(bool allowMessage);
    }
}
