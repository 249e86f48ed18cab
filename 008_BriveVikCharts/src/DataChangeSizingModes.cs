namespace BriveVik.Charts
{
    /// <summary>
    /// Chooses how the chart scale reacts when the data change. Either the proportional factor is
    /// kept, or the largest part keeps its size.
    /// </summary>
    public enum DataChangeSizingModes
    {
        /// <summary>
        /// Die Einheit ist unklar, manchmal wird mit Quadratmeter
        /// und auch mit Einheiten gerechnet.
        /// </summary>
        MaintainProportionalFactor = 0,
        /// <summary>
        /// Das Maximum wird so eingestellt, daß die ursprüngliche größte Größe 
        /// der Chartteile beibehalten wird. Ziel der Aktion ist es, daß Charts
        /// nicht mehr als nötig skaliert werden müssen, sichtbare Verluste ergeben
        /// an den Beschriftungen.
        /// </summary>
        MaintainMaximumSizeFactor,

        /// <summary>
        /// Bei Datenänderungen wird die Größe nicht angepasst.
        /// </summary>
        DoNothing,

        // Name the callers use: the average chart size sets the proportional factor.
        KeepAverageSize = MaintainProportionalFactor,

        // Names the diagram property pages show for charts without a sizing mode of their own.
        Change = MaintainProportionalFactor,
        Wide = MaintainProportionalFactor,
    }
}
