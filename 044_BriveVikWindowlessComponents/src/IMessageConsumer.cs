namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Interface für ein Consumer Objekt, das Messages empfängt.
    /// 
    /// <para>Alle Objekte, die sich derartigen Messages verfügbar machen wollen, müssen dieses Interface implementieren.
    /// Dabei ist es gleich, ob ein Objekt eine Consumer oder "Aussteller" von Messages ist.</para>
    /// </summary>
    public interface IMessageConsumer
    {
		void DispatchMessage( MessageTypes msgType, WindowlessComponentEventArgs e);
    }
}
