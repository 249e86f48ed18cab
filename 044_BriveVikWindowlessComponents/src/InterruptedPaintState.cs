using System;

namespace BriveVik.WindowlessComponents
{

    /// <summary>
    /// Informationen werden von der gecancellten Zeichenroutine übergeben an diese
    /// - wenn sie sich selber als verarbeitet meldet.
    /// - sowohl gecancellte Zeichenvorgänge wie auch die versorgende Routine dürfen dieses Object verwenden.
    /// </summary>
    public class InterruptedPaintState
    {
        /// <summary>
        /// Initialisiert die Instanz.
        /// </summary>
        /// <param name="breakAt">Object das direkt vor dem unterbrochenen Zeichenvorgang ermittelt wurde.</param>
        /// <param name="privateData">Private Daten, muessen serialisierbar sein.</param>
        public InterruptedPaintState(WindowlessComponent breakAt, object privateData)
        {
            BreakAt = breakAt;
            PrivateData = privateData;
        }


        /// <summary>
        /// Object direkt vor dem unterbrochenen Zeichenvorgang.
        /// </summary>
        public WindowlessComponent BreakAt { get; private set; }

        /// <summary>
        /// Private Daten, muessen serialisierbar sein.
        /// </summary>
        public object PrivateData { get; private set; }
    }

	/// <summary>
	/// Hilfsklasse für die Unterstützung von großen ParallelogramCoordinatesStack-Komponenten:
	/// - Die teilweise unterbrechende Zeichenroutine
	/// - die versorgende Klasse.
	/// </summary>
	public class PartialPaintSupport
	{
		/// <summary>
		/// Wie ist das Verhalten bei einer unterbrochenen Zeichenroutine.
		/// </summary>
		public InterruptedPaintModes InterruptedPaintMode
		{
            // Once Interrupted, a change back is still applied but also reported through a trace
            // assertion.
            get
            {
                return _interruptedPaintMode;
            }
            set
            {
                if (_interruptedPaintMode == value)
                    return;

                if(_interruptedPaintMode == InterruptedPaintModes.Interrupted)
                {
                    BriveVik.Common.Logging.TraceHelper.Assert(false, "Wenn das Zeichnen einmal gecancellet wurde, muss es gecancellet bleiben!",false);
                }

                _interruptedPaintMode = value;
            }
		}
        InterruptedPaintModes _interruptedPaintMode;

        /// <summary>
        /// Zustand des unterbrochenen Zeichenvorgangs.
        /// </summary>
		public InterruptedPaintState InterruptedPaintState { get; set; }

        /// <summary>
        /// Datum, wann das letzte Zeichnen gestartet wurde.
        /// </summary>
		public int StartedPaint { get; set; } = Int32.MinValue;

        /// <summary>
        /// Wartezeit in Ticks für überprüfungen
        /// </summary>
        public int PartialPaintEventInterval { get; set; } = 1000;

        /// <summary>
        /// Zeitpunkt des letzten Teilzeichnen-Ereignisses.
        /// </summary>
        public int LastPartialPaintEvent { get; set; } = Int32.MinValue;

        /// <summary>
        /// Zeitpunkt des letzten Teilzeichnens.
        /// </summary>
        public int LastPartialPaint { get; set; } = Int32.MinValue;
	}
}
