using System;
using BriveVik.Maps.Providers;
using BriveVik.Common.Logging;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>Klasse für DrawArgs welche Interruptable DrawArgs unterstützen.</summary>
    internal class InterruptableDrawArgs : DrawArgs, IInterruptableDraw
    {
        /// <summary>Konstruktor.</summary>
        /// <param name="pa">Hauptargument derOperation.</param>
        /// <param name="displayContext">Der Darstellungskontext.</param>
        /// <param name="performPaintPartialCallback">Der Callback der aufgerufen werden soll wenn teilweise gezeichnet werden soll.</param>
        /// <param name="brokenPaintData">Die Daten der letzten Unterbrechung.</param>
        public InterruptableDrawArgs(PaintArgs pa, IStylingContext displayContext, PerformPaintPartialDelegate performPaintPartialCallback, object brokenPaintData)
            : base(pa.Graphics, GetDrawingQuality(pa), displayContext)
        {
            // The same PaintArgs instance is handed to the callback on every QueryContinueDraw
            // call.
            this.PaintArgs = pa;
            this.PerformPaintPartialCallback = performPaintPartialCallback;
            this.BrokenPaintData = brokenPaintData;
        }

        /// <summary>Ruft das Aktuelle Paintargs ab.</summary>
        public PaintArgs PaintArgs
        {
            get;
            private set;
        }

        /// <summary>Ruft die Unterbrechungsdaten ab.</summary>
        public object BrokenPaintData
        {
            get;
            private set;
        }

        /// <summary>Ruft den Delegate zum richtigen Zeichnen ab.</summary>
        public PerformPaintPartialDelegate PerformPaintPartialCallback
        {
            get;
            set;
        }

        /// <summary>Ruft ab, ob im Draw vorher eine Unterbrechung ausgelöst wurde.</summary>
        public bool Interrupted
        {
            get;
            private set;
        }

      
        /// <summary>Determines the Drawing Quality of the PaintArgs</summary>
        /// <param name="paintArgs">PaintArgs-Objekt</param>
        /// <returns>DrawingQuality</returns>
        private static DrawingQualities GetDrawingQuality(PaintArgs paintArgs)
        {
            // Every action other than printing draws fast; only printing gets full quality.
            if (paintArgs.DrawAction != DrawAction.Print)
            {
                return DrawingQualities.Fast;
            }
            else
            {
                return DrawingQualities.Quality;
            }
        }

        #region IInterruptableDraw Members

        /// <summary>Liefert die Unterbrechungsdaten.</summary>
        public object GetBrokenPaintData()
        {
            return this.BrokenPaintData;
        }

        /// <summary>Hier wird geprüft ob eine Unterbrechung des Zeichnens nötig ist.</summary>
        /// <returns>true - es läuft alles normal weiter, false - das Zeichnen wird unterbrochen.</returns>
        public bool QueryContinueDraw()
        {
            // Nullprüfung
            if (this.PerformPaintPartialCallback == null)
            {
                // Without a callback drawing can never be interrupted, and Interrupted stays
                // false.
                return true;
            }

            PaintPartialResults result = this.PerformPaintPartialCallback(this.PaintArgs);

            // Interrupted is set only here and is never reset, so once an interrupt happens it
            // stays recorded for the life of this object.
            if (result == PaintPartialResults.Interrupt)
            {
                this.Interrupted = true;
            }

            // Any result other than Ok stops drawing. Only Interrupt also marks the draw as
            // interrupted, so other results stop it without an interruption being recorded.
            return result == PaintPartialResults.Ok;
        }

        /// <summary>Setzt die Unterbrechungsdaten.</summary>
        /// <param name="value">Die Unterbrechungsdaten.</param>
        public void SetBrokenPaintData(object value)
        {
            // Resume data is expected only after an interruption. The assertion reports a misuse
            // but does not prevent the value from being stored.
            TraceHelper.Assert(this.Interrupted, "BrokenPaintData werden gesetzt, obwohl es keine Unterbrechung gab.", false);
            this.BrokenPaintData = value;
        }

        #endregion
    }
}
