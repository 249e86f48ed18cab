namespace BriveVik.Common.ComponentModel.ReadyStatePattern
{
	public static class ReadyStateHelper
	{
		/// <summary>
		/// Gibt true wenn das Objekt IReadyState implementiert und meldet dass es bereit ist, oder wenn das übergebene
		/// Objekt kein IReadyState ist, liefert false wenn obj == null.
		/// </summary>
		public static bool IsReady(this object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Objects that do not implement IReadyState always count as ready.
			if (obj is IReadyState rs)
			{
				return rs.Ready;
			}
			return true;
		}

		/// <summary>
		/// Diese Methode ist besonders praktisch um schnell im Entscheidungsflow von UI auf Ready prüfen zu können:
		/// Fragt bei allen übergebenen Objekten, die IReadyState implementieren, ab, ob sie bereit sind.
		/// Wenn ja, liefert die Methode true, wenn auch nur eines nicht bereit ist Rückgabe false
		/// 
		/// Wenn gar keine Parameter übergeben werden, ist das Ergebnis ebenfalls "bereit"
		/// </summary>
		public static bool AreReady(params object[] requiredOtherObjects)
		{
			// Null entries count as not ready. Passing a null array itself throws.
			foreach (var item in requiredOtherObjects)
			{
				if (!item.IsReady())
				{
					return false;
				}
			}
			return true;
		}

	}
}
