using System;


namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// Flags that control when a masked element is shown.
    /// </summary>
    [Flags]
    public enum MaskedElementVisibilityOptions
    {
        /// <summary>
        /// Legt fest, dass das GEO-Objekt auf jeden Fall anzuzeigen ist.
        /// </summary>
        None = 0,

        /// <summary>
        /// Legt fest, dass das GEO-Objekt anzuzeigen ist, wenn der MidPoint sichtbar ist.
        /// Das Erscheinen der graphischen Repräsentation wird also nicht vorherberechnet,
        /// sondern setzt die nachträgliche Bereichsfilterung der Zeichenroutine voraus.
        /// </summary>
        ShowIfOriginalMidpointVisible = 1,

        /// <summary>
        /// Legt fest, dass das GEO-Objekt anzuzeigen ist, wenn der (berechnete, neue)
        /// MidPoint sichtbar ist. Anders als bei ShowIfOriginalMidpointVisible
        /// müssen die GEO-Objekte vorher um die Form der Zeichenfläche entsprechend abgeschnitten werden.
        /// </summary>
        ShowIfCurrentMidpointVisible = 2,

        /// <summary>
        /// Bestimmt, dass leere Punkte auch ein Fehlen der Masken-Überlappung bedeutet.
        /// </summary>
        NeverShowIfEmptyPoint = 0x00000100,

        /// <summary>
        /// Festlegung nach Rangordnung der Ableitung.
        /// </summary>
        Default = ShowIfOriginalMidpointVisible | ShowIfCurrentMidpointVisible | NeverShowIfEmptyPoint,

        // Names of the newer callers for the single checks above; the three together are Default.
        /// <summary>Der (neue) Punkt muss in der Maske liegen (= ShowIfCurrentMidpointVisible).</summary>
        RequirePointsAcuteAngledToWindowAxisVisible = ShowIfCurrentMidpointVisible,
        /// <summary>Der ursprüngliche Punkt muss in der Maske liegen (= ShowIfOriginalMidpointVisible).</summary>
        RequirePointsObtuseAngledToWindowAxisVisible = ShowIfOriginalMidpointVisible,
        /// <summary>Leere Punkte zählen nicht als sichtbar (= NeverShowIfEmptyPoint).</summary>
        RequirePointsSideToWindowAxisVisible = NeverShowIfEmptyPoint,
        /// <summary>Der ursprüngliche Punkt entscheidet, eine geänderte Projektion bleibt unbeachtet (= ShowIfOriginalMidpointVisible).</summary>
        ChangedProjectionIgnored = ShowIfOriginalMidpointVisible,
        /// <summary>Der (neue) Mittelpunkt entscheidet, auch wenn die Fläche sichtbar ist (= ShowIfCurrentMidpointVisible).</summary>
        CenterPointIsRelevantForVisibilityEvenIfAreaIsVisible = ShowIfCurrentMidpointVisible,
        /// <summary>Ein nicht projizierbarer (leerer) Punkt gilt als unsichtbar (= NeverShowIfEmptyPoint).</summary>
        CanBeSeperatedProjection = NeverShowIfEmptyPoint,
    }
}
