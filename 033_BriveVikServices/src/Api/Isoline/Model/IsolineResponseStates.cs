using System.Runtime.Serialization;

namespace BriveVik.Services.Api.Isoline.Model;

/// <summary>
/// Same names and numbers as GeocoderStatus. NoResult is 0, the default value.
/// </summary>
[DataContract]
public enum IsolineResponseStates
{
    /// <summary>
    /// Anfrage konnte verarbeitet, aber es gab keine Ergebnisse zum Zurückgeben.
    /// </summary>
    NoResult = 0,


    /// <summary>
    /// Anfrage wurde verarbeitet und Ergebnisse sind in der Antwort enthalten.
    /// </summary>
    Result = 1,


    /// <summary>
    /// Bei der Verarbeitung ist ein Fehler aufgetreten.
    /// </summary>
    Error = 2,


    /// <summary>
    /// Bei der Anfrage handelt es sich um einen asynchronen Service. Das Ergebnis von asynchronen Anfragen wird in der Antwort zurückgegeben.
    /// </summary>
    Pending = 3
}
