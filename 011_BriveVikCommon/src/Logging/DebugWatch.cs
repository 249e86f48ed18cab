using System;

namespace BriveVik.Common.Logging
{
	/// <summary>
	/// Misst die Zeit zwischen Erstellung und Zerstörung mit optionaler Message
	/// bis zum Ende des Scopes.
	/// </summary>
	public sealed class DebugWatch : IDisposable
	{
		public DebugWatch()
		{
			_Message = "DebugWatch";
			// TickCount is in milliseconds and wraps; subtraction in Dispose still gives the right
			// elapsed time across one wrap.
			_Time = Environment.TickCount;
		}

    /// <summary>
    /// Erzeugt eine DebugWatch mit einem MessageText.
    /// </summary>
    /// <param name="message"></param>
		public DebugWatch(string message)
			: this()
		{
			_Message = message;
		}

    private string _Message;
    private int _Time;

    /// <summary>
    /// Der Schwellwert für die Anzeige der Dauer.
    /// </summary>
    public static int ReportAbove { get; set; } = 1;

    /// <summary>
    /// Beendet die Zeitmessung.
    /// </summary>
    public void Dispose()
    {
      // The elapsed time is computed but not reported anywhere.
      int time = Environment.TickCount - _Time;
    }

    /// <summary>
    /// Die zentrale Methode, den Debugwatch zu starten. Die Verwendung ist nur nötig wenn ein logging für die Entwicklung
    /// und Diagnose benötigt wird.
    /// </summary>
    /// <param name="message">Eine Diagnosemessage (für die Diagnoseausgabe eines Performanceproblems.)</param>
    public static DebugWatch StartPerformanceWatch(string message)
    {
      // Always returns null, so callers must cope with a null watch, for example in a using block.
      return null;
    }

    /// <summary>
    /// Die zentrale Methode, den Debugwatch zu beenden. Die Verwendung ist nur nötig wenn ein logging für die Entwicklung
    /// und Diagnose benötigt wird.
    /// </summary>
    public static void EndPerformanceWatch(DebugWatch w)
    {
    }
  }
}
