using System;
using System.Collections.Generic;
using System.Web;
using BriveVik.WindowlessComponents;

namespace BriveVik.ImportExport.Export.DocumentFormat
{
    /// <summary>
    /// Fügt einer Liste von Blättern weitere Blätter hinzu oder speichert die Seiten in eine Datei.
    /// </summary>
    public abstract class BasePaperBasedDocumentFormat
    {
        /// <summary>
        /// Shared mutable list for all instances; it is not synchronised, so registering from
        /// several threads needs outside locking.
        /// </summary>
        public static List<Type> RegisteredDocumentExport = new List<Type>();

        /// <summary>
        /// Fügt der Liste von Blättern ein weiteres hinzu.
        /// </summary>
        public abstract void AddPage(WindowlessContainer p);

        /// <summary>
        /// Speichert die Liste von <see cref="WindowlessContainer"/>s in einer bestimmten Datei.
        /// </summary>
        /// <param name="filename">Der Name der zu erstellenden Datei.</param>
        public abstract void Save(string filename);

        /// <summary>
        /// Der Filter, der in den Dateidialogen (<see cref="System.Windows.Forms.SaveFileDialog"/>) verwendet werden soll.
        /// </summary>
        public abstract string Filter { get; }

        /// <summary>
        /// Die Standarddateierweiterung (z.B. "pdf").
        /// </summary>
        public abstract string DefaultExtension { get; }

        /// <summary>
        /// Die Beschreibung des Datenformats.
        /// </summary>
        public abstract string FormatDescription { get; }

        /// <summary>
        /// Gibt an, ob dieses Format verfügbar ist.
        /// </summary>
        public virtual bool Available => true;

        /// <summary>
        /// True, wenn der Hintergrund immer exportiert werden soll (nicht durch einen gesonderten Dialog verhinderbar).
        /// </summary>
        protected virtual bool ExportBackground => false;
    }
}
