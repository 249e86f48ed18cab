using System;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Der Befehl erscheint nicht im Hauptmenü (nur in Kontextmenüs und Werkzeugleisten).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class HideInMainMenuAttribute : Attribute
    {
    }

    /// <summary>
    /// In der Auswahl des Hauptmenüs wird der Befehl mit dem Namen der Zuordnung statt dem der Struktur beschriftet.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ZeigeZuordnungCaptionInMainMenuAuswahl : Attribute
    {
    }
}
